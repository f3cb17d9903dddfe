/*
 * Converts between JSON values and text: ToJsonString serializes any IJsonType through a
 * JsonWriter, and ToJsonObject parses a string into a JsonObject.
 */
using System.IO;
using NetServ.Net.Json;

namespace Ria.Web.Controls
{
    public static class JsonExtensions
    {
        public static string ToJsonString(this IJsonType type)
        {
            using (JsonWriter writer = new JsonWriter())
            {
                type.Write(writer);
                // The writer's text is read before the using block disposes it.
                return writer.ToString();
            }
        }

        public static JsonObject ToJsonObject(string json)
        {
            using (StringReader reader = new StringReader(json))
            {
                return new JsonParser(reader, true).ParseObject();
            }
        }
    }
}
