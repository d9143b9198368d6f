/*
 * Maps rows of the SQLite "books" table: each row pairs an indexed book identifier with a from/to
 * pair of bd-number strings and a from/to pair of dates.
 */
using SQLite;
using System.ComponentModel.DataAnnotations;

namespace FensaLio.Entities;

[Table("books")]
public class Book
{
    [PrimaryKey, AutoIncrement, Column("uid")]
    public int Id { get; set; }

    [Indexed, Column("bookid")]
    public string BookId { get; set; }

    [Column("bdfrom")]
    public string BdnrFrom { get; set; }

    [Column("bdto")]
    public string BdnrTo { get; set; }

    [Column("bddatefrom")]
    public DateTime BdDateFrom { get; set; }

    [Column("bddateto")]
    public DateTime BdDateTo { get; set; }
}
