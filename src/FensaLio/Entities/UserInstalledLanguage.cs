/*
 * Maps rows of the "InstalledLanguages" table, one per installed language. It keeps what is
 * installed (version, proclamation and themebook counts, install date) beside data about an
 * update: its version, file size, date and a percentage held as a string.
 */
using SQLite;

namespace FensaLio.Entities;

[Table("InstalledLanguages")]
public class UserInstalledLanguage
{
    [PrimaryKey, AutoIncrement, Column("uid")]
    public int Id { get; set; }

    [Column("LanguageId")]
    public string LanguageId { get; set; }

    [Column("LanguageName")]
    public string LanguageName { get; set; }

    [Column("LanguageFlag")]
    public string LanguageFlag { get; set; }

    [Column("VersionInstalled")]
    public int VersionInstalled { get; set; }

    [Column("ProclamationCount")]
    public int ProclamationCount { get; set; }

    [Column("ThemebookCount")]
    public int ThemebookCount { get; set; }
        
    [Column("InstallDate")]
    public DateTime InstallDate { get; set; }

    [Column("UpdateFileSize")]
    public long UpdateFileSize { get; set; }

    [Column("UpdateDate")]
    public DateTime UpdateDate { get; set; }

    [Column("UpdateVersion")]
    public int UpdateVersion { get; set; }

    [Column("UpdatePercentage")]
    public string UpdatePercentage { get; set; }
}
