using System.Text.Json;
using System.Text.Json.Serialization;

namespace Telriria.Programmer
{
    internal static class JsonSerializationExtensions
    {
        /// <summary>Convert a <see cref="JsonElement" /> to a .NET object</summary>
        /// <param name="element">
        ///   The <see cref="JsonElement" /> to convert. Must be an <see href="https://tools.ietf.org/html/rfc7159">RFC 7159</see>-compliant
        ///   JSON document.
        /// </param>
        /// <typeparam name="T">The .NET type to convert to.</typeparam>
        /// <returns>The deserialized .NET object.</returns>
        public static T ToObject<T>(this JsonElement element)
        {
            var json = element.GetRawText();
            // Enums may arrive as camelCase names or, because integer values are allowed, as
            // numbers.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions
            {
                Converters = {new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true)} // Added JsonStringEnumConverter
            });
        }

        /// <summary>Convert a <see cref="JsonDocument" /> to a .NET object</summary>
        /// <param name="document">
        ///   The <see cref="JsonDocument" /> to convert. Must be an <see href="https://tools.ietf.org/html/rfc7159">RFC 7159</see>-compliant
        ///   JSON document.
        /// </param>
        /// <typeparam name="T">The .NET type to convert to.</typeparam>
        /// <returns>The deserialized .NET object.</returns>
        public static T ToObject<T>(this JsonDocument document)
        {
            var json = document.RootElement.GetRawText();
            // No enum converter is passed here, so enum members must be numeric in the JSON.
            return JsonSerializer.Deserialize<T>(json);
        }

        public static JsonDocument JsonDocumentFromObject(object value, JsonSerializerOptions options = null)
        {
            // A string is first tried as raw JSON, so "{\"a\":1}" becomes an object rather than a
            // JSON string.
            if (value is string str)
            {
                try
                {
                    return JsonDocument.Parse(str);
                }
                catch
                {
                    // value was not in fact raw JSON, handled below
                }
            }

            // Strings that are not JSON fall through to here and are serialized as a JSON string
            // value.
            return JsonDocument.Parse(JsonSerializer.SerializeToUtf8Bytes(value, options));
        }

        public static JsonElement JsonElementFromObject(object value, JsonSerializerOptions options = null)
        {
            using var document = JsonDocumentFromObject(value, options);
            // Clone copies the element out of the document, so it stays valid after the using
            // block disposes the document.
            return document.RootElement.Clone();
        }
    }
}
