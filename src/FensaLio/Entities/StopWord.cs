/*
 * Maps rows of the "stopwords" table, each holding one indexed word and an auto-increment key.
 */
using SQLite;

namespace FensaLio.Entities;

[Table("stopwords")]
public class StopWord
{
    [PrimaryKey, AutoIncrement, Column("uid")]
    public int Id { get; set; }

    [Indexed, Column("Word")]
    public string Word { get; set; }

    public StopWord()
    {

    }
}
