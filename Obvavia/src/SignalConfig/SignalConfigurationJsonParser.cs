/*
 * Loads a signal configuration project from JSON into a new database. The Version property must be
 * 1. Four required top-level arrays are parsed, and each entry's MsgDefinition is deserialized
 * with that entry's serialization version before a type-specific parser builds the configuration.
 * Unless skipped, the stored Checksum is compared with one computed over the remaining compact
 * JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixrano.Message;
using Ixrano.Message.Serialization;
using Ixrano.SignalConfiguration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Obvavia.SignalConfig
{
    public static class SignalConfigurationJsonParser
    {
        /// <summary>
        /// Runs the version check, then the four arrays, then the checksum. A mismatch is found
        /// only after the database is fully built, and that database is then discarded.
        /// </summary>
        public static IReadOnlySignalConfigurationDatabase ParseJsonFile(JsonTextReader jsonReader, bool skipChecksumValidation)
        {
            try
            {
                var jObject = JObject.Load(jsonReader);

                // Check version
                var version = GetPropertyFromJObject<int>(jObject, "Version");

                // The VersionErrorException thrown here falls to the general catch below, so
                // callers receive it wrapped in ObvaviaJsonParserException.
                if (version != 1)
                {
                    throw new VersionErrorException(1, version);
                }

                var db = new SignalConfigurationDatabase(new SignalIdentifierFactory());

                // Each key names a JSON array whose entries go to the paired parser, and a missing
                // key raises PropertyNotFoundException.
                var signalConfigurationTypes = new Dictionary<string, Func<JObject, MessageDefinition, Ixrano.SignalConfiguration.SignalConfiguration>>
                {
                    { "InputExternalCan", ParseInputCanSignalConfiguration },
                    { "OutputExternalCan", ParseOutputCanSignalConfiguration },
                    { "InputConnectedBodywork", ParseInputConnectedSignalConfiguration },
                    { "OutputConnectedBodywork", ParseOutputConnectedSignalConfiguration }
                };

                foreach (var signalConfigurationType in signalConfigurationTypes)
                {
                    ParseAndAddSignalConfigurationsToDatabase(GetPropertyFromJObject<JToken>(jObject, signalConfigurationType.Key), signalConfigurationType.Value, db);
                }

                if (!skipChecksumValidation)
                {
                    string checksum = null;
                    string calculatedChecksum = null;

                    // Get checksum property from file and remove it
                    checksum = GetPropertyFromJObject<string>(jObject, "Checksum");
                    // Removal must come before serializing, because the stored checksum covers
                    // every other property and cannot include itself.
                    jObject.Remove("Checksum");

                    // Calculate checksum based on project data
                    calculatedChecksum = SignalConfigurationProjectChecksumCalculator.GetChecksum(jObject.ToString(Newtonsoft.Json.Formatting.None));

                    // Compare
                    if (checksum != calculatedChecksum)
                    {
                        throw new SignalConfigurationTamperedWithException();
                    }
                }

                return db;
            }
            catch (PropertyNotFoundException)
            {
                // Missing properties and checksum failures keep their own types, and every other
                // failure, such as number format or overflow errors, is wrapped.
                throw;
            }
            catch (SignalConfigurationTamperedWithException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ObvaviaJsonParserException("Unexpected parsing error", ex);
            }
        }

        /// <summary>
        /// The existence check runs outside the parser's try block, so a missing path raises an
        /// unwrapped FileNotFoundException naming it.
        /// </summary>
        public static IReadOnlySignalConfigurationDatabase ParseJsonFile(string path, bool skipChecksumValidation)
        {
            ThrowIfFilePathNotExists(path);

            using (var file = File.OpenText(path))
            {
                using (var jsonReader = new JsonTextReader(file))
                {
                    return ParseJsonFile(jsonReader, skipChecksumValidation);
                }
            }
        }

        private static void ParseAndAddSignalConfigurationsToDatabase(JToken signalConfigurations, Func<JObject, MessageDefinition, Ixrano.SignalConfiguration.SignalConfiguration> parseFunc, SignalConfigurationDatabase db)
        {
            var jObjectSignalConfigurations = signalConfigurations.AsEnumerable().Select(x => x.ToObject<JObject>());
            foreach (var signalConfig in jObjectSignalConfigurations)
            {
                // An entry without SerializationVersion is read as version 1. The value is stored
                // as a string and parsed, so a non-numeric one throws FormatException.
                int currentlyInSerializationVersion = 1;

                // Backwards compatability for scontainer projects b/4 v.3006_241030
                if (signalConfig.TryGetValue("SerializationVersion", out var serializationVersion))
                {
                    currentlyInSerializationVersion = int.Parse(serializationVersion.Value<string>());
                }

                var msgDef = Serializer.Deserialize(signalConfig["MsgDefinition"].ToString(), currentlyInSerializationVersion);
                var parsedSignalConfig = parseFunc(signalConfig, msgDef);
                // Unlike the binary deserializer, no CID list is passed and no CID properties are
                // set.
                db.AddSignalConfiguration(parsedSignalConfig);
            }
        }

        /// <summary>
        /// Connected entries need Name and a DefinitionId string that Guid.Parse accepts.
        /// </summary>
        private static InputConnectedSignalConfiguration ParseInputConnectedSignalConfiguration(JObject obj, MessageDefinition msgDef)
        {
            var name = GetPropertyFromJObject<string>(obj, "Name");
            var definitionId = Guid.Parse(GetPropertyFromJObject<string>(obj, "DefinitionId"));

            return new InputConnectedSignalConfiguration(name, msgDef, definitionId);
        }

        private static OutputConnectedSignalConfiguration ParseOutputConnectedSignalConfiguration(JObject obj, MessageDefinition msgDef)
        {
            var name = GetPropertyFromJObject<string>(obj, "Name");
            var definitionId = Guid.Parse(GetPropertyFromJObject<string>(obj, "DefinitionId"));

            return new OutputConnectedSignalConfiguration(name, msgDef, definitionId);
        }

        /// <summary>
        /// Pgn, CycleTime and SourceAddress are JSON strings parsed as numbers, so a source address
        /// above 255 throws OverflowException.
        /// </summary>
        private static InputCanSignalConfiguration ParseInputCanSignalConfiguration(JObject obj, MessageDefinition msgDef)
        {
            var name = GetPropertyFromJObject<string>(obj, "Name");
            var pgn = uint.Parse(GetPropertyFromJObject<string>(obj, "Pgn"));
            var cycleTime = uint.Parse(GetPropertyFromJObject<string>(obj, "CycleTime"));
            var sourceAddress = byte.Parse(GetPropertyFromJObject<string>(obj, "SourceAddress"));

            return new InputCanSignalConfiguration(name, msgDef, pgn, cycleTime, sourceAddress);
        }

        private static OutputCanSignalConfiguration ParseOutputCanSignalConfiguration(JObject obj, MessageDefinition msgDef)
        {
            var name = GetPropertyFromJObject<string>(obj, "Name");
            var pgn = uint.Parse(GetPropertyFromJObject<string>(obj, "Pgn"));
            var cycleTime = uint.Parse(GetPropertyFromJObject<string>(obj, "CycleTime"));

            return new OutputCanSignalConfiguration(name, msgDef, pgn, cycleTime);
        }

        /// <summary>
        /// Retrieves a property value from a JObject using a key
        /// </summary>
        /// <exception cref="PropertyNotFoundException">Thrown when the property could not be found</exception>
        private static T GetPropertyFromJObject<T>(JObject obj, string propertyName)
        {
            JToken value;

            // A missing key throws here rather than yielding a default value.
            if(!obj.TryGetValue(propertyName, out value))
            {
                throw new PropertyNotFoundException(propertyName);
            }

            return value.Value<T>();
        }

        private static void ThrowIfFilePathNotExists(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("File path \"" + path + "\" does not exist.");
            }
        }
    }
    #region Exceptions
    /// <summary>
    /// Raised for an unsupported Version, e.g. the two-argument form gives "Expected version 1, was
    /// 2.".
    /// </summary>
    public class VersionErrorException : Exception
    {
        public VersionErrorException(string message) : base(message)
        {
        }

        public VersionErrorException(int expectedVersion, int actualVersion) : this($"Expected version {expectedVersion}, was {actualVersion}.")
        {
        }
    }

    /// <summary>
    /// Raised when the stored checksum differs from the computed one, and it carries no message.
    /// </summary>
    public class SignalConfigurationTamperedWithException : Exception
    {
        public SignalConfigurationTamperedWithException()
        { }
    }

    public class PropertyNotFoundException : Exception
    {
        public PropertyNotFoundException(string propertyName) : base($"Property '{propertyName}' expected, but not found.")
        {
        }
    }
    #endregion
}
