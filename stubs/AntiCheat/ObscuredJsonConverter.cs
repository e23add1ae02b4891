// Stand-in helper: makes the AntiCheat Obscured* types serialize (Newtonsoft.Json, Save Game Pro stand-in) as their plain value.
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public sealed class ObscuredJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ObscuredInt) || objectType == typeof(ObscuredFloat)
                || objectType == typeof(ObscuredBool) || objectType == typeof(ObscuredString);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            switch (value)
            {
                case ObscuredInt i: writer.WriteValue((int)i); break;
                case ObscuredFloat f: writer.WriteValue((float)f); break;
                case ObscuredBool b: writer.WriteValue((bool)b); break;
                case ObscuredString s: writer.WriteValue((string)s); break;
                default: writer.WriteNull(); break;
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type type = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (reader.TokenType == JsonToken.Null)
            {
                return type == objectType && type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(ObscuredInt))
            {
                return (ObscuredInt)Convert.ToInt32(reader.Value);
            }
            if (type == typeof(ObscuredFloat))
            {
                return (ObscuredFloat)Convert.ToSingle(reader.Value);
            }
            if (type == typeof(ObscuredBool))
            {
                return (ObscuredBool)Convert.ToBoolean(reader.Value);
            }
            return (ObscuredString)Convert.ToString(reader.Value);
        }
    }
}
