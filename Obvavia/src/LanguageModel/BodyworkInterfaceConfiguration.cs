/*
 * Holds the schemas of a BIC program and checks the program as a whole. CreateAndAddSchema builds
 * a schema bound to this configuration, and RemoveSchema clears and detaches a schema it holds.
 * Verify runs the database check, then each schema's own check, then rules that span schemas:
 * output names used twice, physical IOs sharing one group, resistance pins with clashing ranges,
 * and internal-variable items without a partner. Errors are kept in this object's own list through
 * AddError or attached to the offending items, and HasErrors combines this list with every
 * schema's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Outputs;

namespace Obvavia.LanguageModel
{
    using Errors.Exceptions;

    internal class BodyworkInterfaceConfiguration : IBodyworkInterfaceConfiguration
    {
        /// <summary>
        /// Copies the schema list on each read, so callers get a snapshot and cannot change the
        /// configuration through it.
        /// </summary>
        ISchema[] IBodyworkInterfaceConfiguration.Schemas => Schemas.Cast<ISchema>().ToArray();

        ISchema IBodyworkInterfaceConfiguration.CreateAndAddSchema()
        {
            return CreateAndAddSchema();
        }

        bool IBodyworkInterfaceConfiguration.RemoveSchema(ISchema schema)
        {
            // The cast throws InvalidCastException for any other ISchema implementation, so
            // callers must pass a Schema instance.
            return RemoveSchema((Schema)schema);
        }

        public void ClearAll()
        {
            // Schemas returns a copy, so removing from _schemas inside this loop does not disturb
            // the enumeration.
            foreach (var schema in Schemas)
            {
                RemoveSchema(schema);
            }
        }

        private readonly List<BicLanguageError> _errors = new List<BicLanguageError>();
        private readonly List<Schema> _schemas = new List<Schema>();

        /// <summary>
        /// True if this object's own list or any schema reports an error; Verify's result is taken
        /// from here.
        /// </summary>
        public bool HasErrors => _errors.Count > 0 || _schemas.Any(schema => schema.HasErrors);
        IBicLanguageError[] IErrorInformation.Errors => Errors.Cast<IBicLanguageError>().ToArray();

        public bool DecompilationMode { get; set; }

        public Schema[] Schemas => _schemas.ToArray();

        public Schema CreateAndAddSchema()
        {
            var schema = new Schema(this);
            _schemas.Add(schema);
            return schema;
        }

        public bool RemoveSchema(Schema schema)
        {
            // A schema not held here is left untouched and yields false; an owned schema is
            // cleared and detached only after it has left the list.
            if (!_schemas.Remove(schema))
            {
                return false;
            }
            schema.ClearAll();
            schema.Detach();
            return true;
        }

        public BicLanguageError[] Errors => _errors.ToArray();

        public bool Verify(Database.Database database, bool offlineUsage)
        {
            // Checks against the database run before any schema is inspected.
            database.Verify(this);

            // Shared by all schemas, so a single-use output name seen in one schema is reported
            // again if it appears in another.
            var foundOutputs = new Dictionary<string, Output>();
            foreach (var schema in _schemas)
            {
                schema.Verify(database, offlineUsage);
                CheckOutputUsage(schema, foundOutputs);
            }

            // These rules look across all schemas and run after the per-schema loop; none stops
            // the others, so every finding is collected in one pass.
            ReportErrorForMultipleGroupIOUsage(_schemas);
            ReportErrorForResistanceInputs(_schemas);
            ReportErrorForInternalVariables(_schemas);
            CheckAllGetConnections(_schemas);

            // This method does not empty _errors itself; ClearErrors does that.
            return !HasErrors;
        }

        private void ReportErrorForResistanceInputs(IEnumerable<Schema> schemas)
        {
            var allItems = schemas.SelectMany(s => s.Items).ToList();
            var allResistanceInputPins = allItems.Where(item => item is IResistanceInputPin).ToList();
            var allResistanceSignals = new List<IResistanceInputPin>();

            if (allResistanceInputPins.Count > 0)
            {
                allResistanceSignals = allResistanceInputPins.ConvertAll(x => (IResistanceInputPin)x);
                var firstResistor = allResistanceSignals.First();

                foreach (var item in allResistanceInputPins)
                {
                    var pin = (IResistanceInputPin)item;
                    // Flags a pin when any pin with the same name has a different range, so both
                    // sides of a clash are marked. Example: pins named R1 with ranges A and B are
                    // both flagged, and a third R1 with range A is also flagged because of B.
                    if (allResistanceSignals.Any(x => x.ResistanceRange != pin.ResistanceRange && x.Name == pin.Name))
                    {
                        item.AddCommonLanguageError(CommonBicLanguageErrorCodes.DifferentResistanceMeasurement, "Identical resistance input pins use different resistance range");
                    }
                }
            }
        }

        private void ReportErrorForInternalVariables(IEnumerable<Schema> schemas)
        {
            // Items are matched by SignalIdentifier: an input needs an output with the same
            // identifier, and any other item needs an input.
            var internalVariableItems = schemas.SelectMany(s => s.Items.Where(i => i is IInternalVariableGetSet)).ToList();
            if (internalVariableItems.Count > 0)
            {
                foreach (var item in internalVariableItems)
                {
                    if (item is IInput)
                    {
                        if (!internalVariableItems.Any(x => ((IInternalVariableGetSet)x).SignalIdentifier == ((IInternalVariableGetSet)item).SignalIdentifier && x is IOutput))
                        {
                            item.AddCommonLanguageError(CommonBicLanguageErrorCodes.InternalVariableSetItemMissingError, "Internal varible set-object is missing in the BIC program");
                        }
                    }
                    else
                    {
                        if (!internalVariableItems.Any(x => ((IInternalVariableGetSet)x).SignalIdentifier == ((IInternalVariableGetSet)item).SignalIdentifier && x is IInput))
                        {
                            item.AddCommonLanguageError(CommonBicLanguageErrorCodes.InternalVariableSetItemMissingError, "Internal variable get-object is missing in the BIC program");
                        }
                    }                   
                }
            }
        }

        private void CheckAllGetConnections(IEnumerable<Schema> schemas)
        {
            var internalVariableItems = schemas.SelectMany(s => s.Items.Where(i => i is IInternalVariableGetSet)).ToList();
            if (internalVariableItems.Count > 0)
            {
                foreach (var item in internalVariableItems)
                {
                    if (item is IInput)
                    {
                        // Each such input is expected to have at least one output connector, and
                        // only the first is checked.
                        var connector = item.OutputConnectors[0];
                        if (connector.IsConnected && !internalVariableItems.Any(x => ((IInternalVariableGetSet)x).SignalIdentifier == ((IInternalVariableGetSet)item).SignalIdentifier && x is IOutput))
                        {
                            // The error goes on the connection leaving the input rather than on
                            // the input itself.
                            connector.ConnectedTo.AddCommonLanguageError(CommonBicLanguageErrorCodes.InternalVariableGetConnectionError, "The input has no signal");
                        }
                    }
                }
            }
        }

        private static void ReportErrorForMultipleGroupIOUsage(IEnumerable<Schema> schemas)
        {
            // Adds the schemas of function objects that sit directly in the given schemas; this
            // query does not reach deeper nesting.
            var nestedSchemas = schemas.SelectMany(s => s.FunctionObjects).Select(fo => fo.Schema);
            var allSchemas = schemas.Concat(nestedSchemas);
            var allIOs = allSchemas.SelectMany(schema =>
                schema.Inputs.Concat<InputOutput>(schema.Outputs));
            // Keeps group ids shared by more than one IO that IoEqualityComparer treats as
            // distinct, so the same IO seen twice counts once. Example: two different inputs with
            // group 5 yield 5, while one input reached twice yields nothing.
            var groupedIOs = allIOs
                .Where(io => io.GroupId != null)
                .Distinct(new IoEqualityComparer())
                .GroupBy(io => io.GroupId)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key.Value);
            // allIOs is a lazy query and is enumerated again here; every IO whose group id is in
            // the duplicate set is flagged, including each repeated sighting of the same IO.
            var invalidIOs = allIOs.Where(io =>
                io.GroupId != null &&
                groupedIOs.Any(g => g.Equals(io.GroupId.Value)));
            foreach (var io in invalidIOs)
            {
                io.AddCommonLanguageError(
                    CommonBicLanguageErrorCodes.PhysicalIOUsedMoreThanOnce,
                    "Signals representing the same physical IO is used more than once in the BIC program.");
            }
        }

        private void CheckOutputUsage(Schema schema, Dictionary<string, Output> foundOutputs)
        {
            // Multiple-use outputs may appear once per schema, so they are tracked in a fresh
            // dictionary on every call, including each recursive call for a function object's
            // schema.
            var foundSchemaOutputs = new Dictionary<string, Output>();
            foreach (var o in schema.Outputs)
            {
                if (o.MultipleUseAllowed)
                {
                    if (foundSchemaOutputs.ContainsKey(o.Name))
                    {
                        // Both the earlier and the current output are marked; with three uses, the
                        // first one is marked again for each later duplicate.
                        foundSchemaOutputs[o.Name]?.AddCommonLanguageError(
                            CommonBicLanguageErrorCodes.MultipleUseOutputUsedMoreThanOnceInOneSchema,
                            "Multiple-use Output used more than once in one Schema");
                        o.AddCommonLanguageError(
                            CommonBicLanguageErrorCodes.MultipleUseOutputUsedMoreThanOnceInOneSchema,
                            "Multiple-use Output used more than once in one Schema");
                    }
                    else
                    {
                        foundSchemaOutputs.Add(o.Name, o);
                    }
                }
                else if (foundOutputs.ContainsKey(o.Name))
                {
                    // Ordinary outputs must be unique across the whole program: the first holder
                    // of a name stays in foundOutputs and is marked on every later clash, along
                    // with the newcomer.
                    foundOutputs[o.Name].AddCommonLanguageError(
                        CommonBicLanguageErrorCodes.OutputUsedMoreThanOnce,
                        "Output used more than once in the BIC");
                    o.AddCommonLanguageError(CommonBicLanguageErrorCodes.OutputUsedMoreThanOnce,
                        "Output used more than once in the BIC");
                }
                else
                {
                    foundOutputs.Add(o.Name, o);
                }
            }

            // Recursion walks function-object schemas to any depth and passes the same
            // program-wide dictionary down.
            foreach (var functionObject in schema.FunctionObjects)
            {
                CheckOutputUsage(functionObject.Schema, foundOutputs);
            }
        }

        /// <summary>
        /// Null is ignored, and an error already in the list (by Equals) is not added twice.
        /// </summary>
        public void AddError(BicLanguageError error)
        {
            if (error == null)
            {
                return;
            }

            if (!_errors.Contains(error))
            {
                _errors.Add(error);
            }
        }

        /// <summary>
        /// Empties this object's list and asks each schema to clear its own, so HasErrors then
        /// reflects only what later checks add.
        /// </summary>
        internal void ClearErrors()
        {
            _errors.Clear();
            foreach (var schema in _schemas)
            {
                schema.ClearErrors();
            }
        }
    }
}
