/*
 * SQLite table mappings for theme booklets and their elements. Each ThemeBook row holds a booklet
 * number, a title and a subtitle, and each ThemeBookItem row stores one typed value.
 */
using SQLite;

namespace FensaLio_Database_Creator.Entities
{
    [Table("themebooks")]
    public class ThemeBook
    {
        [PrimaryKey, AutoIncrement, Column("uid")]
        public int Id { get; set; }

        [Column("HeftNr"), Indexed]
        public string HeftNr { get; set; }

        [Column("Titel")]
        public string Titel { get; set; }

        [Column("Subtitle")]
        public string Subtitle { get; set; }
    }

    [Table("themebook_elements")]
    public class ThemeBookItem
    {
        [PrimaryKey, AutoIncrement, Column("uid")]
        public int Id { get; set; }

        /// <summary>
        /// Holds the uid of the owning themebooks row. The index serves fetching all elements of
        /// one booklet by this column.
        /// </summary>
        [Column("tid"), Indexed]
        public int ThemebookId { get; set; }

        [Column("type")]
        public ElementType Type { get; set; }

        [Column("value")]
        public string Value { get; set; }
    }
}
