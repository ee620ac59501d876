// Stand-in for the phone platform: it plugs in the device services, gives the window and shell
// handlers that carry the MauiContext, creates the shell's pages as the renderer would, answers
// alerts, and shows the app as text. It taps, types and goes back on request.
using System.Diagnostics.Metrics;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Privezo.Mobile.App;
using PrivezoApi;

namespace MauiHost;

public sealed class PhoneHost : IDisposable
{
    private const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";

    /// <summary>
    /// One UI thread for the process, as on a phone.
    /// </summary>
    public static UiThread Ui { get; } = new();

    private static int s_httpActive;
    private static long s_httpEnded;
    private static readonly MeterListener s_httpListener = ListenToHttp();

    private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new();
    private readonly ConditionalWeakTable<WebView, WebPage> _webPages = new();
    private readonly HttpClient _web = new();
    private MauiContext _context = null!;
    private VisualElement? _focused;

    public WebApplication? Api { get; private set; }
    public HostConnectivity Connectivity { get; } = new();
    public HostBrowser Browser { get; } = new();
    public List<string> Alerts { get; } = new();
    public Window Window { get; private set; } = null!;
    public Shell Shell => (Shell)Window.Page!;

    /// <summary>
    /// Starts the app as the phone would, with the API stand-in on a free loopback port unless
    /// the base URL of a running one is given.
    /// </summary>
    public static PhoneHost Start(string preferencesFile, string? apiUrl = null)
    {
        var host = new PhoneHost();
        if (apiUrl == null)
        {
            host.Api = PrivezoApiServer.Create("http://127.0.0.1:0");
            host.Api.StartAsync().GetAwaiter().GetResult();
            apiUrl = host.Api.Urls.First();
        }
        App.ApiUrl = apiUrl.TrimEnd('/') + "/api";

        SetDefault(typeof(Preferences), "SetDefault", new FilePreferences(preferencesFile));
        SetDefault(typeof(Microsoft.Maui.Networking.Connectivity), "SetCurrent", host.Connectivity);
        SetDefault(typeof(Microsoft.Maui.ApplicationModel.Browser), "SetDefault", host.Browser);
        SetDefault(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        DispatcherProvider.SetCurrent(Ui);

        // The phone's own language.
        var device = new CultureInfo("en-US");
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = device;
        Ui.Invoke(() =>
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = device;
            host.Launch();
        });
        host.Settle();
        return host;
    }

    private static void SetDefault(Type facade, string method, object implementation) =>
        facade.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, [implementation]);

    private void Launch()
    {
        var mauiApp = MauiProgram.CreateMauiApp();
        _context = new MauiContext(new HostServices(mauiApp.Services, ShowAlert));
        var app = mauiApp.Services.GetRequiredService<IApplication>();
        Window = (Window)app.CreateWindow(null);
        var handler = new StandInElementHandler();
        handler.SetMauiContext(_context);
        Window.Handler = handler;
        Window.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(Window.Page))
                AttachShell();
        };
        AttachShell();
    }

    /// <summary>
    /// A new shell (at start, and when the app restarts) gets a handler and its first page.
    /// </summary>
    private void AttachShell()
    {
        var shell = Shell;
        if (shell.Handler != null)
            return;
        shell.Handler = NewViewHandler();
        shell.PropertyChanged += (s, e) =>
        {
            if (shell.CurrentPage == null)
                Ui.Dispatch(() => CreatePage(shell));
        };
        CreatePage(shell);
    }

    private void CreatePage(Shell shell)
    {
        if (shell == Window.Page && shell.CurrentPage == null && shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content)
            content.GetOrCreateContent();
    }

    /// <summary>
    /// Every alert is recorded, printed and answered at once with false, as if cancelled, so a
    /// confirmation here never accepts, whereas on a device DisplayAlertAsync waits for the user's
    /// choice.
    /// </summary>
    private Task<bool> ShowAlert(Page page, AlertArguments arguments)
    {
        var text = $"{arguments.Title}: {arguments.Message}";
        Alerts.Add(text);
        Console.WriteLine($"[alert] {text} [{arguments.Cancel}]");
        arguments.SetResult(false);
        return Task.FromResult(false);
    }

    private IViewHandler NewViewHandler()
    {
        // Focus only flips IsFocused and tracks one focused view, with no native focus or keyboard
        // behind it, unlike the platform handlers.
        var commands = new CommandMapper<IView, IViewHandler>
        {
            [nameof(IView.Focus)] = (h, view, request) =>
            {
                if (_focused != null && _focused != view)
                    ((IView)_focused).IsFocused = false;
                _focused = (VisualElement)view;
                view.IsFocused = true;
                (request as FocusRequest)?.TrySetResult(true);
            },
            [nameof(IView.Unfocus)] = (h, view, request) =>
            {
                view.IsFocused = false;
                if (_focused == view)
                    _focused = null;
            }
        };
        var handler = new StandInViewHandler(commands);
        handler.SetMauiContext(_context);
        return handler;
    }

    public void Dispose()
    {
        Api?.StopAsync().GetAwaiter().GetResult();
        (Api as IDisposable)?.Dispose();
    }

    /// <summary>
    /// Counts the process's HTTP requests under way, as the network stack reports them.
    /// </summary>
    private static MeterListener ListenToHttp()
    {
        var listener = new MeterListener
        {
            InstrumentPublished = (instrument, l) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                    l.EnableMeasurementEvents(instrument);
            }
        };
        listener.SetMeasurementEventCallback<long>((instrument, change, tags, state) =>
        {
            Interlocked.Add(ref s_httpActive, (int)change);
            s_httpEnded = Environment.TickCount64;
        });
        listener.Start();
        return listener;
    }

    private static bool HttpBusy() => s_httpActive > 0 || Environment.TickCount64 - s_httpEnded < 300;

    /// <summary>
    /// Waits until the app is idle, creating a page wherever the shell has none.
    /// </summary>
    public void Settle()
    {
        Ui.Settle(HttpBusy);
        Ui.Invoke(() =>
        {
            CreatePage(Shell);
            LoadWebViews();
            foreach (var input in Elements().OfType<InputView>().Where(i => i.Handler == null))
                input.Handler = NewViewHandler();
        });
        Ui.Settle(HttpBusy);
    }

    /// <summary>
    /// The visible elements of the page on screen, in tree order, list items made through their
    /// templates.
    /// </summary>
    public List<Element> Elements() => Ui.Invoke(() =>
    {
        var list = new List<Element>();
        if (Shell.CurrentPage is { } page)
            Walk(page, list);
        return list;
    });

    private void Walk(Element element, List<Element> list, bool hidden = false)
    {
        if (element is VisualElement { IsVisible: false } && !hidden)
            return;
        list.Add(element);
        var children = element is ItemsView items ? ItemViews(items) : ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>();
        foreach (var child in children.ToList())
            Walk(child, list, hidden);
    }

    /// <summary>
    /// The page a web view shows: its address and its links as (text, address).
    /// </summary>
    private sealed record WebPage(string Url, List<(string Text, string Href)> Links);

    /// <summary>
    /// Web views load their source as a browser engine would, asking the app before each
    /// navigation.
    /// </summary>
    private void LoadWebViews()
    {
        var all = new List<Element>();
        if (Shell.CurrentPage is { } page)
            Walk(page, all, true);
        foreach (var web in all.OfType<WebView>())
        {
            if (web.Source is UrlWebViewSource { Url: { } url } && !_webPages.TryGetValue(web, out _))
                Navigate(web, url);
        }
    }

    /// <summary>
    /// A web view here only downloads the page with HttpClient and takes its links by regex, for
    /// anchors written exactly as &lt;a href="..."&gt;text&lt;/a&gt;; no script runs and nothing is
    /// rendered, unlike a device's browser engine.
    /// </summary>
    private void Navigate(WebView web, string url)
    {
        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, url);
        ((IWebViewController)web).SendNavigating(navigating);
        if (navigating.Cancel)
            return;
        var html = _web.GetStringAsync(url).GetAwaiter().GetResult();
        var links = Regex.Matches(html, "<a href=\"([^\"]+)\">([^<]+)</a>").Select(m => (m.Groups[2].Value, m.Groups[1].Value)).ToList();
        _webPages.AddOrUpdate(web, new WebPage(url, links));
        ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, WebNavigationResult.Success));
    }

    private IEnumerable<View> ItemViews(ItemsView itemsView)
    {
        var views = _itemViews.GetOrCreateValue(itemsView);
        var items = itemsView.ItemsSource?.Cast<object>().ToList() ?? [];
        foreach (var stale in views.Keys.Except(items).ToList())
            views.Remove(stale);
        foreach (var item in items)
        {
            if (!views.TryGetValue(item, out var view))
            {
                var template = itemsView.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, itemsView) : itemsView.ItemTemplate;
                view = (View)template.CreateContent();
                view.BindingContext = item;
                view.Parent = itemsView;
                views[item] = view;
            }
            yield return view;
        }
    }

    /// <summary>
    /// The route, the tabs when shown, then a line for each text on the page.
    /// </summary>
    public string Screen() => Ui.Invoke(() =>
    {
        var screen = new StringBuilder($"[{Shell.CurrentState?.Location}]\n");
        if (Shell.CurrentPage is { } page && Shell.GetTabBarIsVisible(page) && Shell.CurrentItem is TabBar tabs)
            screen.AppendLine("Tabs: " + string.Join(" | ", tabs.Items.Select(t => t.Title)));
        foreach (var element in Elements())
        {
            var line = element switch
            {
                Label label => Text(label) is { Length: > 0 } text ? "Label: " + text : null,
                Button button => "Button: " + button.Text,
                InputView input => $"Entry [{Description(input)}]: {input.Text}",
                ImageButton image => "ImageButton: " + Description(image),
                ActivityIndicator { IsRunning: true } => "(busy)",
                WebView web => _webPages.TryGetValue(web, out var shown)
                    ? "WebView: " + shown.Url + string.Concat(shown.Links.Select(l => "\nLink: " + l.Text)) : null,
                MediaElement media => $"Media: {media.CurrentState}, volume {media.Volume}",
                View view when view.GestureRecognizers.Count > 0 && Description(view) is { Length: > 0 } description => "Tap: " + description,
                _ => null
            };
            if (line != null)
                screen.AppendLine(line);
        }
        return screen.ToString();
    });

    private static string? Text(Label label) => label.Text ?? label.FormattedText?.ToString();

    private static string? Description(VisualElement element) =>
        SemanticProperties.GetDescription(element) ?? (element as InputView)?.Placeholder ?? ((element as ImageButton)?.Source as FileImageSource)?.File;

    private static bool Matches(Element element, string text) =>
        new[] { (element as Label) is { } l ? Text(l) : null, (element as Button)?.Text, element.StyleId,
                element is VisualElement v ? Description(v) : null }
            .Any(t => string.Equals(t?.Trim(), text, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Taps the first element whose text, description or name is the given text, else the tab of
    /// that title, waiting a few seconds for it to show.
    /// </summary>
    public void Tap(string text)
    {
        for (var tries = 10; !Ui.Invoke(() => TryTap(text)); tries--)
        {
            if (tries == 0)
                throw new InvalidOperationException($"nothing to tap: {text} on {Ui.Invoke(() => Shell.CurrentState?.Location)}");
            Thread.Sleep(300);
            Settle();
        }
        Settle();
    }

    private bool TryTap(string text)
    {
        var elements = Elements();
        var target = elements.FirstOrDefault(e => Matches(e, text) && (e is Button or ImageButton or InputView || Tappable(e) != null));
        var link = elements.OfType<WebView>().Select(w => (Web: w, Page: _webPages.TryGetValue(w, out var p) ? p : null))
            .SelectMany(w => w.Page?.Links.Select(l => (w.Web, l.Text, l.Href)) ?? []).FirstOrDefault(l => l.Text == text);
        if (target == null && link.Web != null)
        {
            Navigate(link.Web, link.Href);
            return true;
        }
        if (target == null)
        {
            var tab = (Shell.CurrentItem as TabBar)?.Items.FirstOrDefault(t => string.Equals(t.Title, text, StringComparison.OrdinalIgnoreCase));
            if (tab == null)
                return false;
            _ = Shell.GoToAsync("//" + tab.CurrentItem.Route);
            return true;
        }
        switch (target)
        {
            case Button button: button.SendClicked(); break;
            case ImageButton image: image.SendClicked(); break;
            case InputView input: input.Focus(); break;
            default: SendTapped(target); break;
        }
        return true;
    }

    /// <summary>
    /// The element itself or the nearest element above it that takes taps.
    /// </summary>
    private static View? Tappable(Element target)
    {
        for (var element = target; element != null; element = element.Parent)
        {
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                return view;
        }
        return null;
    }

    private static void SendTapped(Element target)
    {
        var view = Tappable(target)!;
        var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!;
        send.Invoke(view.GestureRecognizers.OfType<TapGestureRecognizer>().First(), send.GetParameters().Select((p, i) => i == 0 ? view : null).ToArray());
    }

    /// <summary>
    /// Types the text a character at a time into the focused entry, as a keyboard would.
    /// </summary>
    public void Type(string text)
    {
        foreach (var character in text)
        {
            Ui.Invoke(() =>
            {
                var entry = _focused as InputView ?? throw new InvalidOperationException("no entry has the focus");
                entry.Text += character;
            });
        }
        Settle();
    }

    /// <summary>
    /// The keyboard's return key on the focused entry.
    /// </summary>
    public void Return()
    {
        Ui.Invoke(() => (_focused as Entry)?.SendCompleted());
        Settle();
    }

    public void Back()
    {
        Ui.Invoke(() => Shell.Navigation.NavigationStack.Count > 1 ? Shell.GoToAsync("..") : Task.CompletedTask);
        Settle();
    }

    /// <summary>
    /// The media on screen plays to its end.
    /// </summary>
    public void EndMedia()
    {
        Ui.Invoke(() => ((IMediaElement)Elements().OfType<MediaElement>().First()).MediaEnded());
        Settle();
    }

    /// <summary>
    /// Runs one line of input; false for quit.
    /// </summary>
    public bool Execute(string line)
    {
        var verb = line.Split(' ', 2)[0].ToLowerInvariant();
        var rest = line.Length > verb.Length ? line[(verb.Length + 1)..].Trim() : "";
        switch (verb)
        {
            case "tap": Tap(rest); break;
            case "type": Type(rest); break;
            case "return": Return(); break;
            case "back": Back(); break;
            case "end": EndMedia(); break;
            case "network": Connectivity.NetworkAccess = rest == "off" ? NetworkAccess.None : NetworkAccess.Internet; break;
            case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture))); Settle(); break;
            case "quit": return false;
            default: Console.WriteLine("commands: tap TEXT | type TEXT | return | back | end | network on|off | wait SECONDS | quit"); break;
        }
        return true;
    }

    /// <summary>
    /// The platform element is a bare object and the property mapper is empty, so no property
    /// reaches a native control, unlike MAUI's Android handlers, which create and update native
    /// views.
    /// </summary>
    private sealed class StandInElementHandler() : ElementHandler<IElement, object>(new PropertyMapper<IElement, IElementHandler>())
    {
        protected override object CreatePlatformElement() => new();
    }

    /// <summary>
    /// Same as the element handler: a bare object as platform view and an empty property mapper;
    /// only the commands passed in act.
    /// </summary>
    private sealed class StandInViewHandler(CommandMapper commands) : ViewHandler<IView, object>(new PropertyMapper<IView, IViewHandler>(), commands)
    {
        protected override object CreatePlatformView() => new();
    }

    /// <summary>
    /// The app's services, and the platform's answer to alerts.
    /// </summary>
    private sealed class HostServices(IServiceProvider services, Func<Page, AlertArguments, Task<bool>> alert) : IServiceProvider, IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) => services.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            Equals(serviceKey, AlertKey) && serviceType == alert.GetType() ? alert : (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException("no service " + serviceType);
    }
}
