/*
 * Reads and writes MessageDefinition objects as indented JSON through one statically configured
 * Newtonsoft serializer that carries the TypedValue and Unit converters. Deserialize first scans
 * the raw text for every $type entry. It requires each named type to be built only from model
 * types, primitives and a few system types, and only then runs the real read. Any failure on that
 * path surfaces as MessageDefinitionSerializationException.
 */
using Ixrano.Units;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace Ixrano.Message.Serialization.Json
{
    public class JsonSerializer
    {
        /// <summary>
        /// Shared by every call, so the type-name check binds names with the same binder that the
        /// real read uses.
        /// </summary>
        private static readonly global::Newtonsoft.Json.JsonSerializer Serializer;

        static JsonSerializer()
        {
            Serializer = new global::Newtonsoft.Json.JsonSerializer();
            Serializer.Converters.Add(new TypedValueJsonConverter());
            Serializer.Converters.Add(new UnitConverter());

            Serializer.Formatting = Formatting.Indented;
            // Auto writes $type only where the runtime type differs from the declared one, and
            // Simple leaves assembly version details out of those names.
            Serializer.TypeNameHandling = TypeNameHandling.Auto;
            Serializer.TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple;
            Serializer.NullValueHandling = NullValueHandling.Include;
            Serializer.DefaultValueHandling = DefaultValueHandling.Include;
        }


        public static string Serialize(MessageDefinition msgDef)
        {
            var stringBuilder = new StringBuilder();

            using (var stringWriter = new StringWriter(stringBuilder))
            {
                Serializer.Serialize(stringWriter, msgDef);
            }

            return stringBuilder.ToString();
        }

        public static MessageDefinition Deserialize(string json)
        {
            try
            {
                // Runs first so that a disallowed $type ends the call before deserialization
                // starts.
                CheckTypeNames(json);

                MessageDefinition retVal;
                using (var stringReader = new StringReader(json))
                using (var jsonReader = new JsonTextReader(stringReader))
                {
                    retVal = Serializer.Deserialize<MessageDefinition>(jsonReader);
                }

                return retVal;
            }
            catch (Exception ex)
            {
                // Every failure, including null input, a rejected type name or a converter error,
                // is wrapped here with the original kept as the inner exception.
                throw new MessageDefinitionSerializationException("Failed to deserialized JSON content", ex);
            }
        }

        private static void CheckTypeNames(string json)
        {
            using (var stringReader = new StringReader(json))
            using (var jsonReader = new JsonTextReader(stringReader))
            {
                while (jsonReader.Read())
                {
                    // The extra Read moves from the property name onto its value, which is the
                    // type name.
                    if (jsonReader.TokenType == JsonToken.PropertyName && (string)jsonReader.Value == "$type" && jsonReader.Read())
                    {
                        if (jsonReader.Value is string typeName && !IsAllowedTypeName(typeName))
                        {
                            throw new JsonSerializationException($"Type '{typeName}' is not allowed in message definitions.");
                        }
                    }

                    // Once the reader is back at depth 0 on a token that opens nothing, the root
                    // value has ended, so scanning stops.
                    if (jsonReader.Depth == 0 &&
                        jsonReader.TokenType != JsonToken.StartObject &&
                        jsonReader.TokenType != JsonToken.StartArray &&
                        jsonReader.TokenType != JsonToken.StartConstructor &&
                        jsonReader.TokenType != JsonToken.Comment)
                    {
                        break;
                    }
                }
            }
        }

        private static bool IsAllowedTypeName(string fullTypeName)
        {
            // Splits at the first comma outside square brackets. In
            // "System.Collections.Generic.List`1[[System.Int32, mscorlib]], mscorlib" the inner
            // comma sits at depth 2 and is skipped, so the split gives assembly "mscorlib". With
            // no such comma, the assembly name passed to the binder is null.
            var depth = 0;
            var commaIndex = -1;
            for (var i = 0; i < fullTypeName.Length && commaIndex < 0; i++)
            {
                switch (fullTypeName[i])
                {
                    case '[': depth++; break;
                    case ']': depth--; break;
                    case ',': if (depth == 0) commaIndex = i; break;
                }
            }

            var typeName = commaIndex < 0 ? fullTypeName.Trim() : fullTypeName.Substring(0, commaIndex).Trim();
            var assemblyName = commaIndex < 0 ? null : fullTypeName.Substring(commaIndex + 1).Trim();

            var type = Serializer.SerializationBinder.BindToType(assemblyName, typeName);
            return type != null && IsAllowedType(type);
        }

        /// <summary>
        /// Recurses through array elements and generic arguments. Dictionary&lt;string, Unit[]&gt;
        /// passes because Dictionary is in System.Collections.Generic and both string and Unit
        /// pass. Enums pass only when they come from a model assembly.
        /// </summary>
        private static bool IsAllowedType(Type type)
        {
            if (type.IsArray)
            {
                return IsAllowedType(type.GetElementType());
            }

            if (type.IsGenericType)
            {
                var definition = type.GetGenericTypeDefinition();
                if (!IsModelType(definition) && definition != typeof(Nullable<>) && definition.Namespace != "System.Collections.Generic")
                {
                    return false;
                }

                foreach (var argument in type.GetGenericArguments())
                {
                    if (!IsAllowedType(argument))
                    {
                        return false;
                    }
                }

                return true;
            }

            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) ||
                   type == typeof(DateTime) || type == typeof(Guid) || IsModelType(type);
        }

        private static bool IsModelType(Type type)
        {
            return type.Assembly == typeof(MessageDefinition).Assembly ||
                   type.Assembly == typeof(TypedValue).Assembly ||
                   type.Assembly == typeof(Unit).Assembly;
        }
    }
}
