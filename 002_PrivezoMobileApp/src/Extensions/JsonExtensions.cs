using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Privezo.Mobile.App.Extensions;

internal static class JsonExtensions
{
    /// <summary>
    /// Gets JObject child as specified type.
    /// It is safe to call this function even if the expected attribute is not present.
    /// </summary>
    /// <typeparam name="T">Type of the expected data</typeparam>
    /// <param name="jObject">JsonObject from which the attribute is read</param>
    /// <param name="key">Key of the attribute - optional. If not give, it will try type convert the whole JSON object</param>
    /// <param name="defValue">Default value in case reading fails or the desired attribute is not present</param>
    /// <returns>Returns value of the attribute converted to the specified type or the default value if that fails</returns>
    public static T? GetAs<T>(this JsonObject jObject, string? key = null, T? defValue = default)
    {
        if (jObject == null)
        {
            return defValue;
        }
        // Lets numeric fields sent as JSON strings, such as "5", still deserialize.
        JsonSerializerOptions serializerOptions = new()
        {
            NumberHandling = JsonNumberHandling.AllowReadingFromString
        };

        T? convValue;
        // With no key, the whole object is converted to T.
        if (string.IsNullOrEmpty(key))
        {
            try
            {
                convValue = JsonSerializer.Deserialize<T>(jObject!, serializerOptions);
            }
            catch
            {
                convValue = defValue;
            }
        }
        else
        {
            // A missing key returns defValue without trying to deserialize.
            if (!jObject.ContainsKey(key))
            {
                return defValue;
            }

            try
            {
                convValue = JsonSerializer.Deserialize<T>(jObject[key]!, serializerOptions);
            }
            catch
            {
                convValue = defValue;
            }
        }

        return convValue;
    }

    /// <summary>
    /// Returns defValue instead of throwing on malformed JSON or a type mismatch.
    /// </summary>
    public static T? ParseJson<T>(this string jsonStr, T? defValue = default)
    {
        try
        {
            return JsonSerializer.Deserialize<T>(jsonStr);
        }
        catch
        {
            return defValue;
        }
    }
    public static T? ParseJson<T>(this string jsonStr, string key, T? defValue = default)
    {
        try
        {
            // The cast throws if the root is not a JSON object; the catch returns defValue.
            return ((JsonObject)JsonNode.Parse(jsonStr)!).GetAs<T>(key, defValue);
        }
        catch
        {
            return defValue;
        }
    }
}
