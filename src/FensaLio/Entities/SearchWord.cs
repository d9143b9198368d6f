/*
 * Maps rows of the "searchwords" table: an indexed word plus its Bdnrs string; the empty
 * constructor lets SQLite-net create instances.
 */
using SQLite;

namespace FensaLio.Entities;

[Table("searchwords")]
public class SearchWord
{
    [PrimaryKey, AutoIncrement, Column("uid")]
    public int Id { get; set; }

    [Indexed, Column("Word")]
    public string Word { get; set; }

    [Column("Bdnrs")]
    public string Bdnrs { get; set; }

    public SearchWord()
    {

    }
}
