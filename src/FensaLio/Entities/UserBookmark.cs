/*
 * Stores a user bookmark in the "Bookmarks" table and can navigate to it through Shell routing. A
 * new instance takes the current language from UserPreferences and the current local time.
 * DocumentType decides which page route NavigateTo builds, with DocumentId and Position passed as
 * query values.
 */
using FensaLio.Services;
using SQLite;

namespace FensaLio.Entities;

[Table("Bookmarks")]
public class UserBookmark
{
    [PrimaryKey, AutoIncrement, Column("uid")]
    public int Id { get; set; }

    [Column("Language")]
    public string Language { get; set; }

    [Column("DocumentType")]
    public EDocumentType DocumentType { get; set; }

    [Column("DocumentId")]
    public string DocumentId { get; set; }

    [Column("Position")]
    public string Position { get; set; }

    [Column("Created")]
    public DateTime Created { get; set; }

    public UserBookmark()
    {
        Language = UserPreferences.Language;
        Created = DateTime.Now;
    }

    /// <summary>
    /// Book leads to ProclamationPage with key "b", and Themebook leads to
    /// ThemebookProclamationPage with key "t". Any other value, such as an out-of-range integer
    /// read back from the table, throws before any navigation.
    /// </summary>
    public async Task NavigateTo()
    {
        string url;
        if ( DocumentType == EDocumentType.Themebook )
        {
            url = $"ThemebookProclamationPage?t={DocumentId}&bdnr={Position}";
        }
        else if ( DocumentType == EDocumentType.Book )
        {
            url = $"ProclamationPage?b={DocumentId}&bdnr={Position}";
        }
        else
        {
            throw new ArgumentException("A bookmark needs a DocumentType of either Book or Themebook");
        }
        await Shell.Current.GoToAsync(url);
    }
}

/// <summary>
/// SQLite-net stores this enum as its integer value (Book = 0, Themebook = 1), so reordering the
/// members changes the meaning of rows already saved.
/// </summary>
public enum EDocumentType
{
    Book,
    Themebook
}
