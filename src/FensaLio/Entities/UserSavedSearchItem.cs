/*
 * Maps rows of the "SavedSearchItems" table, each holding a search word, a stop-word flag and a
 * result count; ParentId is indexed so items can be looked up by an integer parent key.
 */
using SQLite;

namespace FensaLio.Entities;

[Table("SavedSearchItems")]
public class UserSavedSearchItem
{
    [PrimaryKey, AutoIncrement, Column("uid")]
    public int Id { get; set; }

    [Indexed, Column("ParentId")]
    public int ParentId { get; set; }

    [Column("SearchWord")]
    public string SearchWord { get; set; }

    [Column("IsStopWord")]
    public bool IsStopWord { get; set; }

    [Column("ResultCount")]
    public int ResultCount { get; set; }
}
