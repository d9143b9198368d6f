/*
 * Two entry kinds, numbered 0 and 1, matching the members of ElementType in name and order.
 */
namespace lorbetro.lib
{
    public enum TTbEntry
    {
        tbSubtitleType,
        tbProclamationType
    }
}
