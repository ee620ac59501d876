using System.Globalization;

namespace Privezo.Mobile.App.ViewModels.Converters;

/// <summary>
/// True for a string with at least one character.
/// </summary>
public class HasLengthConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        !string.IsNullOrEmpty(value as string);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
