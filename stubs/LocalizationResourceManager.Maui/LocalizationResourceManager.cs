// Stand-in for the LocalizationResourceManager.Maui package, which no registry here serves.
// Only what the app calls: the manager over one ResourceManager, {loc:Translate Key} in XAML,
// and the builder extension that registers the manager.
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace LocalizationResourceManager.Maui;

public interface ILocalizationResourceManager
{
    CultureInfo CurrentCulture { get; set; }

    string GetValue(string text);

    string GetValue(string text, params object[] args);
}

/// <summary>
/// Looks texts up for CurrentCulture. The indexer raises a change for every text when the culture
/// changes, so bindings made by TranslateExtension follow it.
/// </summary>
public class LocalizationResourceManager : ILocalizationResourceManager, INotifyPropertyChanged
{
    readonly ResourceManager resourceManager;
    CultureInfo currentCulture = CultureInfo.CurrentUICulture;

    internal static LocalizationResourceManager? Current { get; private set; }

    public LocalizationResourceManager(ResourceManager resourceManager)
    {
        this.resourceManager = resourceManager;
        Current = this;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public CultureInfo CurrentCulture
    {
        get => currentCulture;
        set
        {
            currentCulture = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }

    public string this[string text] => GetValue(text);

    public string GetValue(string text) => resourceManager.GetString(text, currentCulture) ?? text;

    public string GetValue(string text, params object[] args) => string.Format(currentCulture, GetValue(text), args);
}

/// <summary>{loc:Translate Key}: a binding to the manager's text for Key.</summary>
[ContentProperty(nameof(Text)), AcceptEmptyServiceProvider]
public class TranslateExtension : IMarkupExtension<BindingBase>
{
    public string Text { get; set; } = string.Empty;

    public BindingBase ProvideValue(IServiceProvider serviceProvider) =>
        new Binding($"[{Text}]", BindingMode.OneWay, source: LocalizationResourceManager.Current);

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}

public static class MauiAppBuilderExtensions
{
    public static MauiAppBuilder UseLocalizationResourceManager(this MauiAppBuilder builder, ResourceManager resourceManager)
    {
        builder.Services.AddSingleton<ILocalizationResourceManager>(new LocalizationResourceManager(resourceManager));
        return builder;
    }
}
