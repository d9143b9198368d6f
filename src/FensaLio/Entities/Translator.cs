/*
 * Maps rows of the "translator" table, linking an indexed string translator id to a display name.
 */
using SQLite;

namespace FensaLio.Entities;

[Table("translator")]
public class Translator
{
    [PrimaryKey, AutoIncrement, Column("uid")]
    public int Id { get; set; }

    [Indexed, Column("translator_id")]
    public string TranslatorId { get; set; }

    [Column("translator_name")]
    public string TranslatorName { get; set; }
}
