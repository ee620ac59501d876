using System.Globalization;

namespace LocalizationResourceManager.Maui;

/// <summary>
/// Gives the app's localized strings in the current culture.
/// </summary>
public interface ILocalizationResourceManager
{
    /// <summary>
    /// Setting it switches every string given from now on, and every Translate binding, to that
    /// culture.
    /// </summary>
    CultureInfo CurrentCulture { get; set; }

    string GetValue(string text);

    /// <summary>
    /// The value is a format string filled with the arguments.
    /// </summary>
    string GetValue(string text, params object[] arguments);
}
