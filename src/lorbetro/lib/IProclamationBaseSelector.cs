namespace lorbetro.lib
{
    /// <summary>
    /// Decides which message numbers are loaded and how many to expect.
    /// </summary>
    public interface IProclamationBaseSelector
    {
        bool Include(string bdnr);
        int ProclamationsToLoad();
    }
}
