/*
 * Two element kinds with the same members, in the same order, as lorbetro.lib.TTbEntry.
 */
namespace FensaLio_Database_Creator.Entities
{
    public enum ElementType
    {
        tbSubtitleType,
        tbProclamationType
    }

}
