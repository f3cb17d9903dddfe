// Stand-in for NetServ.Net.Json, which no registry serves: only what Ria.Web.Controls calls.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;

namespace NetServ.Net.Json
{
    public interface IJsonType { void Write(JsonWriter writer); }

    public class JsonWriter : StringWriter { }

    public class JsonObject : IJsonType, IEnumerable
    {
        // A nested object is held as its dictionary, which the serializer writes as an object.
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        /// <summary>
        /// Accepts only a JsonObject here, while the library takes any IJsonType.
        /// </summary>
        public void Add(string key, IJsonType value) { Values.Add(key, ((JsonObject)value).Values); }

        public void Add(string key, string value) { Values.Add(key, value); }

        public bool ContainsKey(string key) { return Values.ContainsKey(key); }

        public IEnumerator GetEnumerator() { return Values.GetEnumerator(); }

        public void Write(JsonWriter writer) { writer.Write(new JavaScriptSerializer().Serialize(Values)); }
    }

    public class JsonParser
    {
        readonly TextReader _reader;

        public JsonParser(TextReader reader, bool strict) { _reader = reader; }

        public JsonObject ParseObject()
        {
            JsonObject result = new JsonObject();
            foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(_reader.ReadToEnd()))
                result.Values.Add(pair.Key, pair.Value);
            return result;
        }
    }
}
