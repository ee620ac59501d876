/*
 * Parses strings into typed values. A null input, or any conversion that throws, returns the
 * caller's default.
 */
namespace Privezo.Mobile.App.Extensions;
internal static class StringExtensions
{
    public static T ConvertTo<T>(this string str, T defValue = default)
    {
        try
        {
            if (str == null) return defValue;
            var nullableType = Nullable.GetUnderlyingType(typeof(T));
            var type = nullableType ?? typeof(T);
            // Enums convert through their numeric underlying type, so numeric text is expected and
            // other text falls back to the default.
            if (type.IsEnum)
            {
                type = type.GetEnumUnderlyingType();
                return (T)Convert.ChangeType(str, type);
            }
            return (T)Convert.ChangeType(str, type);
        }
        catch
        {
            return defValue;
        }
    }
}
