/*
 * Writes a Unit as the single value UnitRepository.EncodeUnit returns, or as JSON null. Reads it
 * back by base64-decoding the string and handing the bytes to UnitRepository.DecodeUnit.
 */
using Ixrano.Units;
using Ixrano.Units.Repository;
using Newtonsoft.Json;
using System;

namespace Ixrano.Message.Serialization.Json
{
    public class UnitConverter : JsonConverter<Unit>
    {
        public override void WriteJson(JsonWriter writer, Unit value, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            var encodedUnit = UnitRepository.EncodeUnit(value);
            writer.WriteValue(encodedUnit);
        }

        public override Unit ReadJson(JsonReader reader, Type objectType, Unit existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            var base64Val = (string)reader.Value;
            // Skip leaves a string or null token in place, which is where the serializer expects
            // the reader after this method. Null or empty text gives a null Unit.
            reader.Skip();

            if (string.IsNullOrEmpty(base64Val))
            { 
                return null;
            }

            var encoded = Convert.FromBase64String(base64Val);
            return UnitRepository.DecodeUnit(encoded);
        }
    }
}
