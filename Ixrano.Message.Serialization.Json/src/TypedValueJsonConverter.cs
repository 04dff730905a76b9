/*
 * Converts a TypedValue to and from a JSON object with two properties, DataType and Value, and
 * DataType decides how Value is written and read. Writing pulls the matching typed payload through
 * TypedValueCasts. Reading loads the whole object, parses DataType and rebuilds the value with the
 * matching TypedValue factory. Data types outside the seven handled ones throw
 * NotImplementedException in both directions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Ixrano.Message.Serialization.Json
{
    public class TypedValueJsonConverter : JsonConverter<TypedValue>
    {
        public override void WriteJson(JsonWriter writer, TypedValue value, Newtonsoft.Json.JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("DataType");
            // DataType is written before Value, but the read side loads the whole object, so
            // property order doesn't matter when reading.
            writer.WriteValue(value.DataType);

            writer.WritePropertyName("Value");
            switch (value.DataType)
            {
                case DataType.AsciiString:
                    // A null from the cast, or a null string payload, stops the write with
                    // ArgumentException instead of writing a null Value.
                    writer.WriteValue(TypedValueCasts.AsAsciiString(value)?.Value ?? throw new ArgumentException());
                    break;
                case DataType.Boolean:
                    writer.WriteValue(TypedValueCasts.AsBoolean(value)?.Value ?? throw new ArgumentException());
                    break;
                case DataType.ByteField:
                    writer.WriteValue(TypedValueCasts.AsByteField(value)?.Value?.ToArray() ?? throw new ArgumentException());
                    break;
                case DataType.Float32:
                    writer.WriteValue(TypedValueCasts.AsFloat32(value)?.Value ?? throw new ArgumentException());
                    break;
                case DataType.Float64:
                    writer.WriteValue(TypedValueCasts.AsFloat64(value)?.Value ?? throw new ArgumentException());
                    break;
                case DataType.Int32:
                    writer.WriteValue(TypedValueCasts.AsInt32(value)?.Value ?? throw new ArgumentException());
                    break;
                case DataType.UInt32:
                    writer.WriteValue(TypedValueCasts.AsUInt32(value)?.Value ?? throw new ArgumentException());
                    break;
                default:
                    throw new NotImplementedException($"Serialization of DataType {value.DataType} has not been implemented.");
            }

            writer.WriteEndObject();
        }

        public override TypedValue ReadJson(JsonReader reader, Type objectType, TypedValue existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;

            // JObject.Load consumes the whole object and leaves the reader at its end, which is
            // where the serializer expects it.
            var jObject = JObject.Load(reader);
            var dataTypeStr = jObject["DataType"].ToString();
            // Enum.Parse accepts either the member name or its numeric text, so DataType written
            // in either form parses back. A missing DataType property or an unknown name throws,
            // and JsonSerializer.Deserialize wraps that exception.
            var dataType = Enum.Parse(typeof(DataType), dataTypeStr);

            switch ((DataType)dataType)
            {
                case DataType.AsciiString:
                    return TypedValue.CreateAsciiString(jObject["Value"].Value<string>());
                case DataType.Boolean:
                    return TypedValue.CreateBoolean(jObject["Value"].Value<bool>());
                case DataType.ByteField:
                    // The Value token is converted to a byte array and then copied into a list for
                    // the factory.
                    return TypedValue.CreateByteField(jObject["Value"].ToObject<byte[]>().ToList());
                case DataType.Float32:
                    return TypedValue.CreateFloat32(jObject["Value"].Value<float>());
                case DataType.Float64:
                    return TypedValue.CreateFloat64(jObject["Value"].Value<double>());
                case DataType.Int32:
                    return TypedValue.CreateInt32(jObject["Value"].Value<int>());
                case DataType.UInt32:
                    return TypedValue.CreateUInt32(jObject["Value"].Value<uint>());
                default:
                    throw new NotImplementedException($"Deserialization of DataType {dataType} has not been implemented.");
            }
        }
    }
}
