using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace LocalizationResourceManager.Maui;

/// <summary>
/// Reads the strings from one resource, such as a generated resx class's ResourceManager.
/// </summary>
public class LocalizationResourceManager : ILocalizationResourceManager, INotifyPropertyChanged
{
    private readonly ResourceManager _resourceManager;
    private CultureInfo _currentCulture = CultureInfo.CurrentUICulture;

    public LocalizationResourceManager(ResourceManager resourceManager)
    {
        _resourceManager = resourceManager;
    }

    /// <summary>
    /// The instance that Translate bindings read; the last one registered.
    /// </summary>
    public static LocalizationResourceManager Current { get; internal set; }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Binding path of a Translate extension.
    /// </summary>
    public string this[string text] => GetValue(text);

    public CultureInfo CurrentCulture
    {
        get => _currentCulture;
        set
        {
            _currentCulture = value;
            // Code that reads a resx class directly follows the same culture.
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }

    /// <summary>
    /// A key with no value gives the key itself, so a missing string shows where it belongs.
    /// </summary>
    public string GetValue(string text) => _resourceManager.GetString(text, _currentCulture) ?? text;

    public string GetValue(string text, params object[] arguments) =>
        string.Format(_currentCulture, GetValue(text), arguments);
}
