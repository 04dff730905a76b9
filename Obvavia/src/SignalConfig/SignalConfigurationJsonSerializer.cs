/*
 * Turns a signal configuration database into a JSON project string that carries an integrity
 * checksum. The public Serialize writes everything through a JsonTextWriter into a StringBuilder,
 * hashes the finished text, then splices a Checksum property into the root object, so the checksum
 * covers exactly the JSON without it. The private writers nest: the root holds four arrays, one
 * per configuration kind; each entry holds a MsgDefinition; each parameter holds a Scaling; and
 * each scaling may hold computational methods. Several nested objects carry hand-written "$type"
 * entries in the "Type, Assembly" form that Json.NET uses to restore concrete types when reading.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Ixrano.Message;
using Ixrano.Message.Serialization.Json;
using Ixrano.SignalConfiguration;
using Ixrano.Units;
using Ixrano.Units.Repository;

namespace Obvavia.SignalConfig
{
    /// <summary>
    /// Has no fields, and each call builds its own writers, so one instance can serve any number of
    /// calls.
    /// </summary>
    public class SignalConfigurationJsonSerializer : ISignalConfigurationJsonSerializer
    {
        /// <inheritdoc cref="ISignalConfigurationJsonSerializer.Serialize"/>
        public string Serialize(IReadOnlySignalConfigurationDatabase db)
        {
            // A string builder is used because the JSON file as a string needs to be modified after serializing
            var stringBuilder = new StringBuilder();

            // The project string without checksum is created
            using (var sw = new StringWriter(stringBuilder))
            {
                // Leaving the using block disposes the JSON writer and the StringWriter, so all
                // output is in the builder before it is read for the checksum.
                Serialize(db, sw);
            }

            // Create checksum based on project string.
            string checksum = SignalConfigurationProjectChecksumCalculator.GetChecksum(stringBuilder.ToString());

            // The checksum is inserted into project string
            stringBuilder.Insert(stringBuilder.Length - 1, ",\"Checksum\":\"" + checksum + "\"");

            return stringBuilder.ToString();
        }

        /// <inheritdoc cref="Serialize(IReadOnlySignalConfigurationDatabase)"/>
        /// <param name="tw">The output json as a <see cref="TextWriter"/>.</param>
        private void Serialize(IReadOnlySignalConfigurationDatabase db, TextWriter tw)
        {
            using (JsonTextWriter json = new JsonTextWriter(tw))
            {
                Serialize(db, json);
            }
        }

        /// <inheritdoc cref="Serialize(IReadOnlySignalConfigurationDatabase)"/>
        /// <param name="json">The output json as a <see cref="JsonTextWriter"/>.</param>
        private void Serialize(IReadOnlySignalConfigurationDatabase db, JsonTextWriter json)
        {
            // Version is fixed at 1 and is written first. The four arrays follow in a fixed order,
            // and each is written even when empty, as [].
            json.WriteStartObject();
            json.WritePropertyName("Version");
            json.WriteValue(1);

            json.WritePropertyName("InputExternalCan");
            json.WriteStartArray();
            // OfType selects by runtime type, so a configuration that is none of the four kinds
            // written here does not appear in the output.
            foreach (var signalConfiguration in db.SignalConfigurations.OfType<InputCanSignalConfiguration>())
            {
                WriteInputCanSignalConfiguration(signalConfiguration, json);
            }

            json.WriteEndArray();

            json.WritePropertyName("OutputExternalCan");
            json.WriteStartArray();
            foreach (var signalConfiguration in db.SignalConfigurations.OfType<OutputCanSignalConfiguration>())
            {
                WriteOutputCanSignalConfiguration(signalConfiguration, json);
            }

            json.WriteEndArray();

            json.WritePropertyName("InputConnectedBodywork");
            json.WriteStartArray();
            foreach (var signalConfiguration in db.SignalConfigurations.OfType<InputConnectedSignalConfiguration>())
            {
                // Input and output connected entries share one writer and so have the same shape;
                // only the enclosing array name tells them apart.
                WriteConnectedBodyworkSignalConfiguration(signalConfiguration, json);
            }
            json.WriteEndArray();

            json.WritePropertyName("OutputConnectedBodywork");
            json.WriteStartArray();
            foreach (var signalConfiguration in db.SignalConfigurations.OfType<OutputConnectedSignalConfiguration>())
            {
                WriteConnectedBodyworkSignalConfiguration(signalConfiguration, json);
            }
            json.WriteEndArray();

            json.WriteEndObject();
        }

        /// <summary>
        /// An input CAN entry carries SourceAddress where an output entry carries TargetAddress.
        /// Otherwise the two shapes match: Name, address, Pgn, CycleTime, then MsgDefinition.
        /// </summary>
        private void WriteInputCanSignalConfiguration(InputCanSignalConfiguration signalConfiguration, JsonTextWriter json)
        {
            json.WriteStartObject();

            json.WritePropertyName("Name");
            json.WriteValue(signalConfiguration.Name);

            json.WritePropertyName("SourceAddress");
            json.WriteValue(signalConfiguration.SourceAddress);

            json.WritePropertyName("Pgn");
            json.WriteValue(signalConfiguration.Pgn);

            json.WritePropertyName("CycleTime");
            json.WriteValue(signalConfiguration.CycleTime);

            // WriteMessageDefinition writes its own property name, so it must be called while the
            // entry object is open and not right after a WritePropertyName.
            this.WriteMessageDefinition(signalConfiguration.MessageDefinition, json);

            json.WriteEndObject();
        }

        private void WriteOutputCanSignalConfiguration(OutputCanSignalConfiguration signalConfiguration, JsonTextWriter json)
        {
            json.WriteStartObject();

            json.WritePropertyName("Name");
            json.WriteValue(signalConfiguration.Name);

            json.WritePropertyName("TargetAddress");
            json.WriteValue(signalConfiguration.TargetAddress);

            json.WritePropertyName("Pgn");
            json.WriteValue(signalConfiguration.Pgn);

            json.WritePropertyName("CycleTime");
            json.WriteValue(signalConfiguration.CycleTime);

            this.WriteMessageDefinition(signalConfiguration.MessageDefinition, json);

            json.WriteEndObject();
        }

        private void WriteConnectedBodyworkSignalConfiguration(ConnectedSignalConfiguration signalConfiguration, JsonTextWriter json)
        {
            json.WriteStartObject();

            json.WritePropertyName("Name");
            json.WriteValue(signalConfiguration.Name);

            json.WritePropertyName("DefinitionId");
            // The configuration's Id is stored under the name DefinitionId.
            json.WriteValue(signalConfiguration.Id);

            this.WriteMessageDefinition(signalConfiguration.MessageDefinition, json);

            json.WriteEndObject();
        }

        /// <summary>
        /// Serializes a <see cref="MessageDefinition"/> as JSON.
        /// </summary>
        /// <param name="messageDefinition">The <see cref="MessageDefinition"/> that should be serialized.</param>
        /// <param name="json">The <see cref="JsonTextWriter"/> where output JSON string will be saved.</param>
        private void WriteMessageDefinition(MessageDefinition messageDefinition, JsonTextWriter json)
        {
            json.WritePropertyName("MsgDefinition");
            json.WriteStartObject();

            json.WritePropertyName("Parameters");
            json.WriteStartArray();
            // Cast, unlike OfType, throws InvalidCastException if any parameter is not a
            // ParameterValue, so every parameter must be one.
            foreach (var parameter in messageDefinition.Parameters.Cast<ParameterValue>())
            {
                this.WriteParameter(parameter, json);
            }

            json.WriteEndArray();

            json.WriteEndObject();
        }

        /// <summary>
        /// Serializes a <see cref="ParameterValue"/> as JSON.
        /// </summary>
        /// <param name="parameter">The <see cref="ParameterValue"/> that should be serialized.</param>
        /// <param name="json">The <see cref="JsonTextWriter"/> where output JSON string will be saved.</param>
        private void WriteParameter(ParameterValue parameter, JsonTextWriter json)
        {
            json.WriteStartObject();

            json.WritePropertyName("$type");
            // Type names are written as literal strings rather than read from the runtime type.
            json.WriteValue("Ixrano.Message.ParameterValue, Ixrano.Message");

            json.WritePropertyName("Name");
            json.WriteValue(parameter.Name);

            json.WritePropertyName("Length");

            json.WriteStartObject();

            json.WritePropertyName("$type");
            json.WriteValue("Ixrano.Message.StandardLength, Ixrano.Message");

            json.WritePropertyName("BitLength");
            // Assumes the length is a StandardLength; for any other length type the as-cast yields
            // null, and reading BitLength then throws.
            json.WriteValue((parameter.Length as StandardLength).BitLength);

            json.WriteEndObject();

            // Position gets no $type entry, unlike Length and the parameter itself.
            json.WritePropertyName("Position");

            json.WriteStartObject();

            json.WritePropertyName("BitPosition");
            json.WriteValue(parameter.Position.BitPosition);

            json.WritePropertyName("BytePosition");
            json.WriteValue(parameter.Position.BytePosition);

            json.WriteEndObject();

            json.WritePropertyName("Scaling");
            // Unlike WriteMessageDefinition, WriteScaling writes only the value, so the property
            // name is written here first.
            this.WriteScaling(parameter.Scaling, json);

            json.WriteEndObject();
        }

        /// <summary>
        /// Serializes a <see cref="Scaling"/> as JSON.
        /// </summary>
        /// <param name="scaling">The <see cref="Scaling"/> that should be serialized.</param>
        /// <param name="json">The <see cref="JsonTextWriter"/> where output JSON string will be saved.</param>
        private void WriteScaling(Scaling scaling, JsonTextWriter json)
        {
            json.WriteStartObject();

            json.WritePropertyName("ByteOrder");
            // Enums are written as their integer values, so renumbering ByteOrder or DataType
            // members changes the meaning of stored files.
            json.WriteValue((int) scaling.ByteOrder);

            json.WritePropertyName("InternalDataType");
            json.WriteValue((int) scaling.InternalDataType);

            json.WritePropertyName("PhysicalDataType");
            json.WriteValue((int) scaling.PhysicalDataType);

            // Encoding will always be standard, which can be encoded as 0
            json.WritePropertyName("Encoding");
            json.WriteValue(0);

            json.WritePropertyName("Unit");
            if (scaling.Unit != null)
            {
                // The unit is stored as the Base64 form of the same byte encoding that the binary
                // serializer appends.
                json.WriteValue(Convert.ToBase64String(UnitRepository.EncodeUnit(scaling.Unit)));
            }
            else
            {
                json.WriteNull();
            }

            json.WritePropertyName("InternalToPhysicalComputationalMethod");
            if (scaling.InternalToPhysicalComputationalMethod != null)
            {
                this.WriteComputationalMethod(scaling.InternalToPhysicalComputationalMethod, json);
            }
            else
            {
                json.WriteNull();
            }

            json.WritePropertyName("PhysicalToInternalComputationalMethod");

            // PhysicalToInternalComputationalMethod is written as null whatever the scaling holds;
            // the call goes through WriteComputationalMethod's own null branch.
            this.WriteComputationalMethod(null, json);

            json.WritePropertyName("InternalConstraints");
            // Only whether InternalConstraints exists is kept. When it exists, its content is
            // replaced by a null ValidRange and an empty Constraints list.
            if (scaling.InternalConstraints != null)
            {
                json.WriteStartObject();

                // For now ValidRange is assumed to be null.
                json.WritePropertyName("ValidRange");
                json.WriteNull();

                // For now Constraints is assumed to be an empty list.
                json.WritePropertyName("Constraints");
                json.WriteStartArray();
                json.WriteEndArray();

                json.WriteEndObject();
            }
            else
            {
                json.WriteNull();
            }

            json.WritePropertyName("PhysicalConstraints");
            json.WriteNull();

            json.WriteEndObject();
        }

        /// <summary>
        /// Serializes a <see cref="ComputationalMethod"/> as JSON.
        /// </summary>
        /// <param name="computationalMethod">The <see cref="ComputationalMethod"/> that should be serialized.</param>
        /// <param name="json">The <see cref="JsonTextWriter"/> where output JSON string will be saved.</param>
        private void WriteComputationalMethod(ComputationalMethod computationalMethod, JsonTextWriter json)
        {
            // A null method becomes a JSON null value for the property the caller has already
            // written.
            if (computationalMethod == null)
            {
                json.WriteNull();
                return;
            }

            // A LinearFormula is written by hand: a Numerator with Coefficient and Constant, and a
            // Denominator with Constant only, each cast to int.
            if (computationalMethod is LinearFormula linearMethod)
            {
                json.WriteStartObject();

                json.WritePropertyName("$type");
                json.WriteValue("Ixrano.Message.LinearFormula, Ixrano.Message");

                json.WritePropertyName("Numerator");
                json.WriteStartObject();

                json.WritePropertyName("Coefficient");
                json.WriteValue((int) linearMethod.Numerator.Coefficient);

                json.WritePropertyName("Constant");
                json.WriteValue((int) linearMethod.Numerator.Constant);

                json.WriteEndObject();

                json.WritePropertyName("Denominator");
                json.WriteStartObject();

                json.WritePropertyName("Constant");
                json.WriteValue((int) linearMethod.Denominator.Constant);

                json.WriteEndObject();

                json.WriteEndObject();
            }
            else
            {
                // Other methods (boolean tables of digital signals) in the form the message serializer reads back.
                var serializer = new Newtonsoft.Json.JsonSerializer
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple
                };
                serializer.Converters.Add(new TypedValueJsonConverter());
                // Passing ComputationalMethod as the declared type makes TypeNameHandling.Auto
                // emit a $type for the concrete subclass, with the assembly name in simple form.
                // The output goes into the same writer as the value of the property already open.
                serializer.Serialize(json, computationalMethod, typeof(ComputationalMethod));
            }
        }
    }
}
