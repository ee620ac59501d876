// Stand-in for the .NET MAUI Community Toolkit (not served here): the converters the app's XAML
// names, under the toolkit's XAML namespace.
using System.Globalization;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]

namespace CommunityToolkit.Maui.Converters;

public class InvertedBoolConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => value is not true;
}

/// <summary>
/// Gives TrueObject for true and FalseObject for anything else.
/// </summary>
public class BoolToObjectConverter<TObject> : IValueConverter
{
    public TObject? TrueObject { get; set; }

    public TObject? FalseObject { get; set; }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is true ? TrueObject : FalseObject;

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        Equals(value, TrueObject);
}

public class BoolToObjectConverter : BoolToObjectConverter<object>
{
}
