/*
 * Assembles a message definition as one ordered list of parameters. The list starts with one
 * parameter per input, then adds an Id/Value pair for each entry of the four operator lists, in
 * the order the arguments are given. Input parameters come from GetParameterValue, so its rules on
 * units and signal types apply here too.
 */
using System.Collections.Generic;
using System.Linq;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Ixrano.Message;
using Ixrano.Units.Repository;

namespace Obvavia.Snapshot
{
    /// <summary>
    /// Only a private constructor exists, so the class is used solely through the static FromItems.
    /// </summary>
    internal class MessageDefinitionGenerator
    {
        private MessageDefinitionGenerator()
        {
        }

        public static MessageDefinition FromItems(
            IEnumerable<IInput> inputs, 
            IEnumerable<byte> digitalOperatorsWithStateIds, 
            IEnumerable<byte> digitalOperatorsWithPersistentStateIds,
            IEnumerable<byte> analogueOperatorsWithState,
            IEnumerable<byte> analogueOperatorsWithPersistentState)
        {
            MessageDefinition messageDefinition = new MessageDefinition(null);

            // Cast<Input> throws InvalidCastException for any IInput that is not an Input. Because
            // Select is lazy, such errors surface inside this loop, in input order.
            foreach (ParameterValue parameterValue in 
                inputs.Cast<Input>().Select(i => i.GetParameterValue()))
            {
                messageDefinition.Parameters.Add(parameterValue);
            }

            // Each entry adds a pair whatever its byte value, and the id itself is not stored in
            // the definition, so only the number of entries shapes the layout. Digital pairs are
            // an 8-bit Id plus an 8-bit Value, 16 bits in all.
            foreach (byte digitalOperatorWithState in digitalOperatorsWithStateIds)
            {
                messageDefinition.Parameters.Add(
                    new ParameterValue(
                        "Id", 
                        new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, null, null, null, null, null), 
                        new StandardLength(8), 
                        null));

                messageDefinition.Parameters.Add(
                    new ParameterValue(
                        "Value", 
                        new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, null, null, null, null, null), 
                        new StandardLength(8), 
                        null));
            }

            // Persistent digital entries use the same 16-bit pair and come after all
            // non-persistent ones.
            foreach (byte digitalOperatorWithState in digitalOperatorsWithPersistentStateIds)
            {
                messageDefinition.Parameters.Add(
                    new ParameterValue(
                        "Id", 
                        new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, null, null, null, null, null), 
                        new StandardLength(8), 
                        null));

                messageDefinition.Parameters.Add(
                    new ParameterValue(
                        "Value", 
                        new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, null, null, null, null, null), 
                        new StandardLength(8), 
                        null));
            }

            // Analogue pairs widen the Value to 32 bits, giving 40 bits per entry. For example,
            // two inputs, one digital entry and one analogue entry yield 6 parameters.
            foreach (byte analogueOperatorWithPersistentState in analogueOperatorsWithState)
            {
                messageDefinition.Parameters.Add(
                    new ParameterValue(
                        "Id", 
                        new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, null, null, null, null, null), 
                        new StandardLength(8), 
                        null));

                messageDefinition.Parameters.Add(
                    new ParameterValue(
                        "Value", 
                        new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, null, null, null, null, null), 
                        new StandardLength(32), 
                        null));
            }

            // Persistent analogue entries come last, with the same 8-bit Id and 32-bit Value.
            foreach (byte analogueOperatorWithPersistentState in analogueOperatorsWithPersistentState)
            {
                messageDefinition.Parameters.Add(
                    new ParameterValue(
                        "Id", 
                        new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, null, null, null, null, null), 
                        new StandardLength(8), 
                        null));

                messageDefinition.Parameters.Add(
                    new ParameterValue(
                        "Value", 
                        new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, null, null, null, null, null), 
                        new StandardLength(32), 
                        null));
            }

            // Every pair reuses the names Id and Value, so readers of this definition can tell the
            // pairs apart only by position.
            return messageDefinition;
        }
    }
}
