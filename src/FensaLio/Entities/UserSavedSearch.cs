/*
 * Maps rows of the "SavedSearches" table holding a language, a search string and its results as
 * text; no constructor fills Language, so callers must set it.
 */
using FensaLio.Services;
using SQLite;

namespace FensaLio.Entities;

[Table("SavedSearches")]
public class UserSavedSearch
{
    [PrimaryKey, AutoIncrement, Column("uid")]
    public int Id { get; set; }

    [Column("Language")]
    public string Language { get; set; }

    [Column("SearchString")]
    public string SearchString { get; set; }

    [Column("Results")]
    public string Results { get; set; }
}
