// Part of the phone platform stand-in: the device services the app reads through Essentials.
using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.Devices;

namespace MauiHost;

/// <summary>
/// Preferences kept in a JSON file, as text.
/// </summary>
public sealed class FilePreferences(string path) : IPreferences
{
    private readonly object _lock = new();

    private Dictionary<string, string> Read() =>
        File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new() : new();

    private void Change(Action<Dictionary<string, string>> change)
    {
        lock (_lock)
        {
            var values = Read();
            change(values);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>
    /// sharedName is ignored throughout, so every value shares one file, whereas MAUI's Preferences
    /// keeps a separate store for each shared name.
    /// </summary>
    public bool ContainsKey(string key, string? sharedName = null) => Read().ContainsKey(key);

    public void Remove(string key, string? sharedName = null) => Change(v => v.Remove(key));

    public void Clear(string? sharedName = null) => Change(v => v.Clear());

    public void Set<T>(string key, T value, string? sharedName = null) => Change(v =>
    {
        if (value == null) v.Remove(key);
        else v[key] = Convert.ToString(value, CultureInfo.InvariantCulture)!;
    });

    public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
        Read().TryGetValue(key, out var text)
            ? (T)Convert.ChangeType(text, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture)
            : defaultValue;
}

/// <summary>
/// Network access the host switches with "network off" and "network on".
/// </summary>
public sealed class HostConnectivity : IConnectivity
{
    private NetworkAccess _networkAccess = NetworkAccess.Internet;

    public NetworkAccess NetworkAccess
    {
        get => _networkAccess;
        set
        {
            _networkAccess = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
        }
    }

    public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];

    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
}

/// <summary>
/// The system browser: records and prints what it is asked to open.
/// </summary>
public sealed class HostBrowser : IBrowser
{
    public List<Uri> Opened { get; } = new();

    /// <summary>
    /// Nothing opens and true is always returned, unlike Browser.OpenAsync on a device.
    /// </summary>
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        Opened.Add(uri);
        Console.WriteLine("[browser] " + uri);
        return Task.FromResult(true);
    }
}

/// <summary>
/// Fixed values describing a virtual Android phone, unlike DeviceInfo on a device.
/// </summary>
public sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "MauiHost";
    public string Manufacturer => "MauiHost";
    public string Name => "MauiHost";
    public string VersionString => "1.0";
    public Version Version => new(1, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}
