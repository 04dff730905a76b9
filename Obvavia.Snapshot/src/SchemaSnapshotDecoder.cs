/*
 * Turns a versioned snapshot byte array into values keyed by the unique ids of a schema's inputs
 * and stateful operators. Decode reads a small header of counts and gathers candidate items from
 * the schema and its nested function-object schemas. It then builds a message definition from the
 * first items of each group, decodes the payload, and walks the decoded values in the same group
 * order to assign them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Operators;
using Ixrano.Message;
using Ixrano.Message.Coding;

namespace Obvavia.Snapshot
{
    public class SchemaSnapshotDecoder : ISchemaSnapshotDecoder
    {
        /// <summary>
        /// Operator types whose state is digital; they are matched by exact runtime type with
        /// GetType, so a subclass of one of these is not counted.
        /// </summary>
        private static readonly IReadOnlyList<Type> OperatorsWithDigitalStateTypes = new List<Type>()
        {
            typeof(ToggleOperator),
            typeof(ToggleWithPersistentOperator),
            typeof(SetResetOperator),
            typeof(SetResetWithPersistentOperator)
        };

        /// <summary>
        /// Operator types whose state is analogue, matched by exact type like the digital list.
        /// </summary>
        private static readonly IReadOnlyList<Type> OperatorsWithAnalogueStateTypes = new List<Type>()
        {
            typeof(TimerOperator),
            typeof(OnDelayTimerOperator),
            typeof(OffDelayTimerOperator),
            typeof(SampleAndHoldWithPersistentOperator),
            typeof(PulseGeneratorOperator)
        };

        public IReadOnlyDictionary<Guid, PhysicalValue> Decode(byte[] data, ISchema schema)
        {
            // The first byte selects the header layout; an empty array throws
            // IndexOutOfRangeException here.
            var version = data[0];
            int numberOfInputs, numberOfDigitalStates, numberOfAnalogueStates;
            // Version 0 headers carry no persistent counts, so these stay zero and the persistent
            // groups are then neither defined nor read.
            int numberOfPersistentDigitalStates = 0, numberOfPersistentAnalogueStates = 0;
            switch (version)
            {
                case 0:
                    numberOfInputs = data[1];
                    numberOfDigitalStates = data[2];
                    numberOfAnalogueStates = data[3];
                    // Drops the header so only the payload reaches Coding.Decode.
                    data = data.Skip(4).ToArray();
                    break;
                // Version 1 header, e.g. [1, 2, 1, 0, 3, 0], means two inputs, one non-persistent
                // digital, no persistent digital, three non-persistent analogue and no persistent
                // analogue states, with the payload from index 6.
                case 1:
                    numberOfInputs = data[1];
                    numberOfDigitalStates = data[2];
                    numberOfPersistentDigitalStates = data[3];
                    numberOfAnalogueStates = data[4];
                    numberOfPersistentAnalogueStates = data[5];
                    data = data.Skip(6).ToArray();
                    break;
                default:
                    throw new NotSupportedException($"Snapshot version {version} not supported.");
            }

            var inputs = new List<IInput>();
            AccumulateAllItemsWithStateFromSchema(schema, inputs, s => s.Inputs);
            var nonPersistentDigitalStates = new List<IOperatorWithState>();
            // Operators not implementing IPersistentOperator fall in the non-persistent groups,
            // since the null-conditional yields null and null != true.
            AccumulateAllItemsWithStateFromSchema(schema, nonPersistentDigitalStates, s => s.Operators.OfType<IOperatorWithState>(), op => OperatorsWithDigitalStateTypes.Contains(op.GetType()) && ((op as IPersistentOperator)?.IsPersistent != true));
            var persistentDigitalStates = new List<IOperatorWithState>();
            // Only operators reporting IsPersistent true land here; a missing interface gives
            // null, which is coalesced to false.
            AccumulateAllItemsWithStateFromSchema(schema, persistentDigitalStates, s => s.Operators.OfType<IOperatorWithState>(), op => OperatorsWithDigitalStateTypes.Contains(op.GetType()) && ((op as IPersistentOperator)?.IsPersistent ?? false));
            var nonPersistentAnalogueStates = new List<IOperatorWithState>();
            AccumulateAllItemsWithStateFromSchema(schema, nonPersistentAnalogueStates, s => s.Operators.OfType<IOperatorWithState>(), op => OperatorsWithAnalogueStateTypes.Contains(op.GetType()) && ((op as IPersistentOperator)?.IsPersistent != true));
            var persistentAnalogueStates = new List<IOperatorWithState>();
            AccumulateAllItemsWithStateFromSchema(schema, persistentAnalogueStates, s => s.Operators.OfType<IOperatorWithState>(), op => OperatorsWithAnalogueStateTypes.Contains(op.GetType()) && ((op as IPersistentOperator)?.IsPersistent  ?? false));

            // Inputs are de-duplicated by name, keeping the first met in schema order, before the
            // header count is taken; operators are reduced to their Id. The argument order fixes
            // the group order that the loops below dequeue in.
            var messageDefinition = MessageDefinitionGenerator.FromItems(
                inputs.GroupBy(i => i.Name).Select(i => i.First()).Take(numberOfInputs),
                nonPersistentDigitalStates.Take(numberOfDigitalStates).Select(op => op.Id),
                persistentDigitalStates.Take(numberOfPersistentDigitalStates).Select(op => op.Id),
                nonPersistentAnalogueStates.Take(numberOfAnalogueStates).Select(op => op.Id),
                persistentAnalogueStates.Take(numberOfPersistentAnalogueStates).Select(op => op.Id));
            // The queue lets each loop consume values strictly in order; a Dequeue past the end
            // throws InvalidOperationException.
            var physicalValues = new Queue<PhysicalValue>(Coding.Decode(data, messageDefinition));

            var stateValues = new Dictionary<Guid, PhysicalValue>();
            for (int i = 0; i < numberOfInputs; i++)
            {
                var tWhenMeasured = physicalValues.Dequeue();

                var inputName = tWhenMeasured.Name;
                // Every input sharing the decoded name receives the same value, so one encoded
                // value can fill several inputs across nested schemas.
                foreach (var input in inputs.Where(input => input.Name == inputName))
                {
                    // Dictionary.Add throws ArgumentException if a UniqueId is already present.
                    stateValues.Add(input.UniqueId, tWhenMeasured);
                }
            }

            // Each state occupies two values: its operator Id, then its state value. With the
            // example header the queue holds 2 + 2×1 + 2×3 = 10 values.
            for (int i = 0; i < numberOfDigitalStates; i++)
            {
                int id = physicalValues.Dequeue().TypedValue.AsInt32().Value;
                var value = physicalValues.Dequeue();

                // All operators in this group sharing the Id get the value; an Id matching none is
                // read and discarded.
                foreach (var state in nonPersistentDigitalStates.Where(op => op.Id == id))
                {
                    stateValues.Add(state.UniqueId, value);
                }
            }
            for (int i = 0; i < numberOfPersistentDigitalStates; i++)
            {
                int id = physicalValues.Dequeue().TypedValue.AsInt32().Value;
                var value = physicalValues.Dequeue();

                foreach (var state in persistentDigitalStates.Where(op => op.Id == id))
                {
                    stateValues.Add(state.UniqueId, value);
                }
            }
            for (int i = 0; i < numberOfAnalogueStates; i++)
            {
                int id = physicalValues.Dequeue().TypedValue.AsInt32().Value;
                var value = physicalValues.Dequeue();
                foreach (var state in nonPersistentAnalogueStates.Where(op => op.Id == id))
                {
                    stateValues.Add(state.UniqueId, value);
                }
            }
            for (int i = 0; i < numberOfPersistentAnalogueStates; i++)
            {
                int id = physicalValues.Dequeue().TypedValue.AsInt32().Value;
                var value = physicalValues.Dequeue();
                foreach (var state in persistentAnalogueStates.Where(op => op.Id == id))
                {
                    stateValues.Add(state.UniqueId, value);
                }
            }

            return stateValues;
        }

        /// <summary>
        /// Collects matching items depth-first: a schema's own items come before those of each
        /// nested function-object schema, and all are appended to the shared list in visit order.
        /// </summary>
        private static void AccumulateAllItemsWithStateFromSchema<T>(ISchema schema, IList<T> items, Func<ISchema, IEnumerable<T>> itemSelector, Func<T, bool> predicate = null) where T : ILanguageItem
        {
            if (predicate == null)
            {
                // A missing predicate accepts every item.
                predicate = _ => true;
            }
            foreach (var item in itemSelector(schema).Where(predicate))
            {
                items.Add(item);
            }
            foreach (var s in schema.FunctionObjects.Select(fo => fo.Schema))
            {
                // The same selector and predicate apply at every nesting level.
                AccumulateAllItemsWithStateFromSchema(s, items, itemSelector, predicate);
            }
        }
    }
}
