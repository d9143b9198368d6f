/*
 * Lets a caller receive progress updates as a double and as label text.
 */
namespace FensaLio.Services;

public interface IProgressCallback
{
    void OnProgress(double progress);

    void OnSetLabel(string label);
}
