// Stand-in for UltimateJson's JsonObject (parsed JSON value with string indexer), over Newtonsoft.Json; own code written from the game's calls.
using Newtonsoft.Json.Linq;

namespace UltimateJson
{
    /// <summary>
    /// A JSON value. this[key] gives the member (a JsonObject wrapping null when missing); ToString() gives a string
    /// value's text, a number's or bool's text, or the JSON text of an object/array; TryGetValue&lt;T&gt;() converts.
    /// </summary>
    public class JsonObject
    {
        private readonly JToken m_token;

        private JsonObject(JToken token)
        {
            m_token = token ?? JValue.CreateNull();
        }

        public static JsonObject Deserialise(string json)
        {
            return new JsonObject(JToken.Parse(json));
        }

        public JsonObject this[string key]
        {
            get { return new JsonObject(m_token is JObject obj ? obj[key] : null); }
        }

        public T TryGetValue<T>()
        {
            return m_token.Type == JTokenType.Null ? default(T) : m_token.ToObject<T>();
        }

        public override string ToString()
        {
            if (m_token is JValue value)
            {
                return value.Type == JTokenType.Null ? string.Empty : System.Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
            return m_token.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
