/*
 * Read-only theme values: three font sizes, an HTML font size, and HTML background and font colors
 * as strings.
 */
namespace FensaLio.Services;

public interface IAppTheme
{
    int FontSizeLarge { get; }

    int FontSizeMedium { get; }

    int FontSizeSmall { get; }

    int FontSizeHtml { get; }

    string BackgroundColorHtml { get; }

    string FontColorHtml { get; }

}
