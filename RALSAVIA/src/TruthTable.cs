/*
 * Builds the truth table of a schema from its scenario simulation: one column per free digital
 * input, unpaired internal variable get and stateful gate (the variables the simulation
 * enumerates), one column per digital output, and one row per combination the simulator ran.
 */
namespace Ixrano.RALSAVIA.Application
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Ixrano.RALSAVIA.Logic;
    using Ralsavia.Model;
    using Ralsavia.Model.Schematics;
    using Ralsavia.Model.Schematics.Simulation;
    using Ralsavia.Model.Simulation;
    using Connection = Ralsavia.Model.Schematics.Simulation.Connection;

    internal static class TruthTable
    {
        public static DataTable Create(ScenarioSimulation simulation)
        {
            var table = new DataTable("TruthTable");
            var signalColumns = new List<(Connection Connection, DataColumn Column)>();
            var stateColumns = new List<(ISchematic Gate, DataColumn Column)>();

            // Inputs and gets come first, and OfType drops any entry that is not a Connection.
            // Each column is named after the connection's source node, so an input named A gives
            // column A. Columns are added in this order, inputs and gets, then states, then
            // outputs, and that is the column order of the table.
            foreach (Connection connection in simulation.UniqueVariableInputs.Concat(simulation.UniqueVariableGets).OfType<Connection>())
            {
                signalColumns.Add((connection, AddColumn(table, NameOf(connection.SourceNode))));
            }

            foreach (ISchematic gate in simulation.VariableStates)
            {
                stateColumns.Add((gate, AddColumn(table, NameOf(gate))));
            }

            // Outputs are found by walking every nested schematic of the schema for digital
            // connections whose target is an output. Each such connection gets its own column,
            // named after its target.
            foreach (var connection in simulation.Schema.GetDeepSchematics<Connection<DigitalSignal>>().Where(c => c.TargetNode is IOutput))
            {
                signalColumns.Add((connection, AddColumn(table, NameOf(connection.TargetNode))));
            }

            foreach (Scenario scenario in simulation.GetScenarios())
            {
                DataRow row = table.NewRow();
                // A cell is filled only when the scenario holds a digital signal under the
                // connection's UniqueId; otherwise it stays DBNull.
                foreach (var (connection, column) in signalColumns)
                {
                    if (scenario.Signals.TryGetValue(connection.UniqueId, out ISignal signal) && signal is DigitalSignal digital)
                    {
                        row[column] = digital.Value;
                    }
                }

                foreach (var (gate, column) in stateColumns)
                {
                    if (scenario.States.TryGetValue(gate.UniqueId, out ISignal state) && state is DigitalSignal digital)
                    {
                        row[column] = digital.Value;
                    }
                }

                table.Rows.Add(row);
            }

            return table;
        }

        /// <summary>
        /// The get case comes first, so a get signal is named by PresentationName even where a
        /// later case would also match. Anything else, such as a gate, is named by its type name.
        /// </summary>
        private static string NameOf(object node)
        {
            switch (node)
            {
                case InternalVariableGetSignal get:
                    return get.PresentationName;
                case IInput input:
                    return input.Name;
                case IOutput output:
                    return output.Name;
                default:
                    return node.GetType().Name;
            }
        }

        private static DataColumn AddColumn(DataTable table, string name)
        {
            string columnName = name;
            // Duplicate names get a counter starting at 2: three columns named X become X, X (2)
            // and X (3).
            for (int n = 2; table.Columns.Contains(columnName); n++)
            {
                columnName = name + " (" + n + ")";
            }

            return table.Columns.Add(columnName, typeof(bool));
        }
    }
}
