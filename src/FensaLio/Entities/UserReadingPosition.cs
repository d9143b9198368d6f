/*
 * Maps rows of the "ReadingPositions" table, which records a position in a book or themebook; the
 * constructor stamps each new instance with the current UserPreferences language.
 */
using FensaLio.Services;
using SQLite;

namespace FensaLio.Entities;

[Table("ReadingPositions")]
public class UserReadingPosition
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

    public UserReadingPosition()
    {
        Language = UserPreferences.Language;
    }
}
