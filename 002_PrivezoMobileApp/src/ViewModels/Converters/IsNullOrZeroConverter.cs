using System.Globalization;

namespace Privezo.Mobile.App.ViewModels.Converters;

/// <summary>
/// True for null or a number equal to zero.
/// </summary>
public class IsNullOrZeroConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value == null || System.Convert.ToDouble(value, culture) == 0;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
