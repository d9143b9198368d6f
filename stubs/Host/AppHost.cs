// Stand-in for the platform that runs a .NET MAUI app (no Android, iOS or Windows head can be
// built here). It does the platform's part and no more: installs the device services, the UI
// thread's dispatcher, handlers with a MauiContext for the Application and its Window, creates
// the window and the Shell's first page, answers DisplayAlert, and shows the current page as text.
using System.Collections;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace FensaLio.Host;

public sealed class AppHost
{
    const string DisplayAlertKey = "Microsoft.Maui.Controls.DisplayAlert";

    readonly HostSynchronizationContext context = new();
    readonly List<(string Label, Action<string?> Act)> targets = new();
    TaskCompletionSource<bool>? pendingAlert;
    Page? shown;

    public MauiApp MauiApp { get; private set; } = null!;

    /// <summary>The alert waiting for an answer, if any.</summary>
    public AlertArguments? Alert { get; private set; }

    /// <summary>Errors that the app's work raised on the UI thread.</summary>
    public List<Exception> Errors { get; } = new();

    public Page CurrentPage => Shell.Current.CurrentPage;

    /// <summary>Starts the app the way a platform does, with its data in dataFolder.</summary>
    public static AppHost Start(string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        SetDeviceService(typeof(Preferences), "SetDefault", new FilePreferences(dataFolder));
        SetDeviceService(typeof(FileSystem), "SetCurrent", new HostFileSystem(dataFolder));
        SetDeviceService(typeof(Connectivity), "SetCurrent", new HostConnectivity());
        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new HostFontNamedSizes());

        var host = new AppHost();
        DispatcherProvider.SetCurrent(new HostDispatcher(host.context));
        host.Run(() =>
        {
            host.MauiApp = MauiProgram.CreateMauiApp();
            var mauiContext = new MauiContext(new HostServices(host.MauiApp.Services, host.OnAlert));
            var application = host.MauiApp.Services.GetRequiredService<IApplication>();
            ((Element)application).Handler = new HostHandler(mauiContext);
            var window = (Window)application.CreateWindow(new ActivationState(mauiContext));
            window.Handler = new HostHandler(mauiContext);
            ((IWindow)window).Created();
            ((IWindow)window).Activated();
            var shell = (Shell)window.Page!;
            shell.Handler = new HostViewHandler(mauiContext);
            shell.Navigated += (_, _) => host.OnNavigated();
            host.shown = (Page)((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        });
        return host;
    }

    /// <summary>
    /// As on a device, a page that another covers leaves the screen (Unloaded) and is loaded again
    /// when it comes back.
    /// </summary>
    void OnNavigated()
    {
        var current = CurrentPage;
        if (shown != null && shown != current && shown.IsLoaded)
        {
            Invoke(shown, "SendUnloaded");
        }
        if (!current.IsLoaded)
        {
            Invoke(current, "SendLoaded");
        }
        shown = current;
    }

    static void Invoke(VisualElement element, string method) =>
        typeof(VisualElement).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, [typeof(bool)])!.Invoke(element, [false]);

    /// <summary>Essentials has no implementation on plain net10.0: install ours as a platform does.</summary>
    static void SetDeviceService(Type type, string method, object implementation) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
            .Invoke(null, [implementation]);

    /// <summary>Runs action on the UI thread and returns once the work it started has finished or waits for an alert.</summary>
    public void Run(Action action)
    {
        context.Post(_ => action(), null);
        var quiet = 0;
        context.Pump(() =>
        {
            if (Alert != null)
            {
                return true;
            }
            ReportProgress();
            quiet = context.IsIdle ? quiet + 1 : 0;
            if (quiet == 1)
            {
                Thread.Sleep(30);
            }
            return quiet > 1;
        }, Errors);
    }

    /// <summary>Told of the progress of running work, such as a download, while it runs.</summary>
    public Action<string>? Progress { get; set; }

    string? lastProgress;

    /// <summary>A progress bar shown only while work runs (it or its layout has IsVisible set) is reported as it moves.</summary>
    void ReportProgress()
    {
        if (Progress == null || Shell.Current?.CurrentPage is not Page page)
        {
            return;
        }
        var bar = Descendants(page).OfType<ProgressBar>().FirstOrDefault(b =>
            IsShown(b, page) && (b.IsSet(VisualElement.IsVisibleProperty) || b.Parent?.IsSet(VisualElement.IsVisibleProperty) == true));
        var label = bar?.Parent is Layout layout ? layout.OfType<Label>().FirstOrDefault()?.Text : null;
        var text = bar == null ? null : $"{label} {bar.Progress:P0}".Trim();
        if (text != null && text != lastProgress)
        {
            Progress(text);
        }
        lastProgress = text;
    }

    /// <summary>Answers the alert that is waiting, then runs until the work has finished.</summary>
    public void Answer(bool accept)
    {
        var alert = pendingAlert!;
        Alert = null;
        pendingAlert = null;
        Run(() => alert.SetResult(accept));
    }

    Task<bool> OnAlert(Page page, AlertArguments arguments)
    {
        Alert = arguments;
        pendingAlert = new TaskCompletionSource<bool>();
        return pendingAlert.Task;
    }

    /// <summary>Taps the numbered target of the last screen; text goes into an entry.</summary>
    public void Tap(int number, string? text = null) => Run(() => targets[number - 1].Act(text));

    /// <summary>Taps the first target of a fresh screen whose label contains the label.</summary>
    public void Tap(string label, string? text = null)
    {
        Screen();
        var index = targets.FindIndex(t => t.Label.Contains(label, StringComparison.Ordinal));
        if (index < 0)
        {
            throw new InvalidOperationException($"Nothing to tap labelled '{label}' on:\n{Screen()}");
        }
        Tap(index + 1, text);
    }

    /// <summary>A swipe over the page: left shows the next message, right the previous.</summary>
    public void Swipe(SwipeDirection direction) => Run(() =>
    {
        foreach (var view in Descendants(CurrentPage).OfType<View>())
        {
            foreach (var swipe in view.GestureRecognizers.OfType<SwipeGestureRecognizer>().Where(s => s.Direction == direction))
            {
                swipe.SendSwiped(view, direction);
            }
        }
    });

    public void Back() => Run(async () => await Shell.Current.GoToAsync(".."));

    static IEnumerable<Element> Descendants(Element element)
    {
        yield return element;
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
        {
            foreach (var descendant in Descendants(child))
            {
                yield return descendant;
            }
        }
    }

    /// <summary>The current page as text; what can be tapped is numbered.</summary>
    public string Screen()
    {
        targets.Clear();
        var lines = new List<string> { $"== {CurrentPage.Title} ==" };
        Render(CurrentPage, lines);
        if (Alert != null)
        {
            lines.Add($"ALERT {Alert.Title}: {Alert.Message}  [y] {Alert.Accept}  [n] {Alert.Cancel}");
        }
        return string.Join(Environment.NewLine, lines);
    }

    int Target(string label, Action<string?> act)
    {
        targets.Add((label, act));
        return targets.Count;
    }

    void Render(Element element, List<string> lines)
    {
        if (element is VisualElement { IsVisible: false })
        {
            return;
        }
        var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
        switch (element)
        {
            case ItemsView items:
                RenderItems(items, lines);
                return;
            case SwipeView swipe:
                RenderTemplated(swipe, lines);
                return;
            case Label label when tap != null:
                lines.Add($"[{Target(label.Text, _ => Execute(tap))}] {label.Text}");
                return;
            case Label label:
                if (!string.IsNullOrEmpty(label.Text)) lines.Add(label.Text);
                return;
            case Button button:
                var state = button.IsEnabled ? "" : " (disabled)";
                lines.Add($"[{Target(button.Text, _ => ((IButtonController)button).SendClicked())}] <{button.Text}>{state}");
                return;
            case Entry entry:
                lines.Add($"[{Target("entry", text => entry.Text = text)}] entry: {entry.Text ?? entry.Placeholder}");
                return;
            case Switch toggle:
                lines.Add($"[{Target("switch", _ => toggle.IsToggled = !toggle.IsToggled)}] switch: {(toggle.IsToggled ? "on" : "off")}");
                return;
            case ProgressBar progress:
                lines.Add($"progress: {progress.Progress:P0}");
                return;
            case ActivityIndicator indicator:
                if (indicator.IsRunning) lines.Add("(working...)");
                return;
            case WebView web:
                lines.Add(HtmlAsText((web.Source as HtmlWebViewSource)?.Html ?? ""));
                return;
            case Image image when tap != null:
                var name = ImageName(image);
                lines.Add($"[{Target(name, _ => Execute(tap))}] [{name}]");
                return;
            case Image image:
                lines.Add($"[{ImageName(image)}]");
                return;
        }
        if ((tap != null || element is Border or Frame && ColorName(((View)element).BackgroundColor) != null) && element is View view)
        {
            RenderTemplated(view, lines);
            return;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
        {
            Render(child, lines);
        }
    }

    void RenderItems(ItemsView items, List<string> lines)
    {
        if (items is StructuredItemsView { Header: Element header })
        {
            // As a platform does, the header view is placed under the list and takes its context.
            header.Parent ??= items;
            Render(header, lines);
        }
        if (items.ItemsSource == null)
        {
            return;
        }
        var grouped = items is GroupableItemsView { IsGrouped: true } groupable ? groupable : null;
        foreach (var item in items.ItemsSource)
        {
            if (grouped != null)
            {
                RenderTemplated(Materialize(grouped.GroupHeaderTemplate, item, items), lines);
                foreach (var child in (IEnumerable)item)
                {
                    RenderTemplated(Materialize(items.ItemTemplate, child, items), lines);
                }
            }
            else
            {
                RenderTemplated(Materialize(items.ItemTemplate, item, items), lines);
            }
        }
    }

    /// <summary>An item made from its template, bound to the item and placed under the list, as a platform does.</summary>
    static View Materialize(DataTemplate template, object item, Element parent)
    {
        if (template is DataTemplateSelector selector)
        {
            template = selector.SelectTemplate(item, parent);
        }
        var view = (View)template.CreateContent();
        view.BindingContext = item;
        view.Parent = parent;
        return view;
    }

    /// <summary>One line for a composed view: its texts and images, numbered when it can be tapped.</summary>
    void RenderTemplated(View view, List<string> lines)
    {
        if (!view.IsVisible)
        {
            return;
        }
        var parts = new List<string>();
        TapGestureRecognizer? tap = null;
        foreach (var element in Descendants(view).OfType<VisualElement>())
        {
            if (!IsShown(element, view))
            {
                continue;
            }
            tap ??= (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            switch (element)
            {
                case Label { Text.Length: > 0 } label:
                    parts.Add(label.Text);
                    break;
                case Image image:
                    parts.Add($"[{ImageName(image)}]");
                    break;
                case Border or Frame when ColorName(element.BackgroundColor) is string color:
                    parts.Add($"{{{color}}}");
                    break;
            }
        }
        if (parts.Count == 0)
        {
            return;
        }
        var text = (view.BindingContext?.GetType().GetProperty("IsHighlighted")?.GetValue(view.BindingContext) is true ? "» " : "")
            + string.Join(" | ", parts);
        lines.Add(tap == null ? text : $"[{Target(text, _ => Execute(tap))}] {text}");
        if (view is SwipeView swipe)
        {
            foreach (var item in swipe.RightItems.Concat(swipe.LeftItems).OfType<SwipeItem>().Where(i => i.IsVisible))
            {
                lines.Add($"    [{Target("swipe " + item.Text, _ => ((Microsoft.Maui.ISwipeItem)item).OnInvoked())}] swipe: {item.Text}");
            }
        }
    }

    static bool IsShown(VisualElement element, VisualElement root)
    {
        for (Element? e = element; e != null && e != root.Parent; e = e.Parent)
        {
            if (e is VisualElement { IsVisible: false })
            {
                return false;
            }
        }
        return true;
    }

    static void Execute(TapGestureRecognizer tap)
    {
        if (tap.Command?.CanExecute(tap.CommandParameter) == true)
        {
            tap.Command.Execute(tap.CommandParameter);
        }
    }

    static string ImageName(Image image) => (image.Source as FileImageSource)?.File ?? "image";

    /// <summary>The name of a named colour, such as a search tag's Red or Yellow; null for any other.</summary>
    static string? ColorName(Color? color) =>
        typeof(Colors).GetFields(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(f => color != null && f.GetValue(null) is Color c && c.ToArgbHex() == color.ToArgbHex())?.Name;

    /// <summary>The WebView's page as text: its font size, paragraphs, bold as *…*, searched words as [...].</summary>
    static string HtmlAsText(string html)
    {
        var size = Regex.Match(html, @"font-size:\s*(\d+)px").Groups[1].Value;
        var body = Regex.Match(html, "<body>(.*)</body>", RegexOptions.Singleline).Groups[1].Value;
        body = Regex.Replace(body, "<span class=\"searchword\">(.*?)</span>", "[$1]");
        body = Regex.Replace(body, "</?b>", "*");
        body = Regex.Replace(body, "<p class=\"proclamation_right\">", "\n    ");
        body = Regex.Replace(body, "</?(p|h3)[^>]*>", "\n");
        body = Regex.Replace(body, "<[^>]+>", "");
        var text = string.Join("\n", WebUtility.HtmlDecode(body).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
        return $"(text, font size {size})\n{text}";
    }

    /// <summary>The app's services, and the alert answer that the platform provides.</summary>
    sealed class HostServices(IServiceProvider services, Func<Page, AlertArguments, Task<bool>> alert) : IServiceProvider, IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) => services.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            DisplayAlertKey.Equals(serviceKey) && serviceType == typeof(Func<Page, AlertArguments, Task<bool>>)
                ? alert
                : ((IKeyedServiceProvider)services).GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} for {serviceKey}");
    }

    /// <summary>A handler with no native view: it carries the MauiContext, as a platform's does.</summary>
    sealed class HostHandler : ElementHandler<IElement, object>
    {
        public HostHandler(IMauiContext mauiContext) : base(new PropertyMapper<IElement, HostHandler>())
        {
            SetMauiContext(mauiContext);
        }

        protected override object CreatePlatformElement() => new();
    }

    /// <summary>The same for the window's page, whose handler lets the window answer alerts.</summary>
    sealed class HostViewHandler : ViewHandler<IView, object>
    {
        public HostViewHandler(IMauiContext mauiContext) : base(new PropertyMapper<IView, HostViewHandler>())
        {
            SetMauiContext(mauiContext);
        }

        protected override object CreatePlatformView() => new();
    }
}
