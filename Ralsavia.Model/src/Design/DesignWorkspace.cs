using System;
using Obvavia;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Ralsavia.Model.Design;
using BD = Ralsavia.Model.Schematics.Design;
using Ixrano.Units;
using Schematics = Ralsavia.Model.Schematics.BIC;
using System.Linq;
using Ralsavia.Model.Schematics.BIC;

namespace Ralsavia.Model.Design
{
    /// <summary>Denotes a workspace that allows design of BIC structures</summary>
    public class DesignWorkspace : BicWorkspace
    {
        private static readonly Lazy<LanguageManagerFactory> Factory = new Lazy<LanguageManagerFactory>(() => new LanguageManagerFactory());

        /// <summary>Creates a new workspace object with the supplied information</summary>
        /// <param name="ecuName">Name of the ECU</param>
        /// <param name="ecuVersion">Version of the ECU</param>
        /// <param name="availableSignals">Serialized XML-string of signals normally fetched from ECU software source</param>
        /// <param name="unitSystem">System of units that should be used when denoting physical properties on schematics</param>
        /// <returns></returns>
        public static DesignWorkspace Create(string ecuName, string ecuVersion, string availableSignals, UnitSystem unitSystem)
        {
            var manager = Factory.Value.CreateInstance(ecuName, ecuVersion, availableSignals);

            return new DesignWorkspace(manager, unitSystem);
        }

        /// <summary>Creates a new workspace object with the supplied information</summary>
        /// <param name="ecuName">Name of the ECU</param>
        /// <param name="ecuVersion">Version of the ECU</param>
        /// <param name="availableSignals">Serialized XML-string of signals normally fetched from ECU software source</param>
        /// <param name="availableOperators">Names of the operators the ECU has, comma separated</param>
        /// <param name="unitSystem">System of units that should be used when denoting physical properties on schematics</param>
        /// <returns></returns>
        public static DesignWorkspace Create(string ecuName, string ecuVersion, string availableSignals, string availableOperators, UnitSystem unitSystem)
        {
            var manager = Factory.Value.CreateInstance(ecuName, ecuVersion, availableSignals, availableOperators);

            return new DesignWorkspace(manager, unitSystem);
        }

        /// <summary>Creates a new offline workspace object</summary>
        /// <param name="ecuName">Name of the ECU</param>
        /// <param name="ecuVersion">Version of the ECU</param>
        /// <param name="unitSystem">System of units that should be used when denoting physical properties on schematics</param>
        /// <returns></returns>
        public static DesignWorkspace CreateOffline(string ecuName, string ecuVersion, UnitSystem unitSystem)
        {
            var manager = Factory.Value.CreateOfflineInstance(ecuName, ecuVersion);

            return new DesignWorkspace(manager, unitSystem);
        }

        private DesignWorkspace(ILanguageManager manager, UnitSystem unitSystem) : base(manager, unitSystem)
        {
        }

        internal BicNode CreateNode(IItem item, BD.Node.Definition template)
        {
            switch (item)
            {
                case IInput inp:
                    return AddSchematic(new BD.Input(inp, this, (BD.Input.Definition)template));
                case IOutput opt:
                    return AddSchematic(new BD.Output(opt, this, (BD.Output.Definition)template));
                case IOperator opr:
                    return AddSchematic(new BD.Gate(opr, this, (BD.Gate.Definition)template));
            }

            throw new Exception("Unknown interface");
        }

        internal BD.Connector CreateConnector(IConnector connector) => AddSchematic(new BD.Connector(connector, this));

        internal BD.Connection CreateConnection(IConnection connection) => AddSchematic(new BD.Connection(connection, this));

        /// <summary>Performs the conversion from another workspace to this one</summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public override ISchemaConverter GetSchemaConverter(Workspace source)
        {
            switch (source)
            {
                case BicWorkspace ws:
                    return new Converter(ws, this);
                default:
                    throw new NotSupportedException("Only bic workspaces are supported");
            }
        }

        /// <summary>Clears the underlying BIC structure (removes all schemas and content)</summary>
        public void Clear()
        {
            BicManager.Bic.ClearAll();
        }

        /// <summary>Creates a new schema by adding it to the underlying BIC structure</summary>
        /// <returns></returns>
        public BD.Schema CreateSchema()
        {
            var schema = BicManager.Bic.CreateAndAddSchema();
            return base.AddSchematic(new BD.Schema(schema, this, BD.Schema.Definition.Root));
        }

        /// <summary>Removes a schema from the underlying BIC structure</summary>
        /// <param name="schema">Schema to be removed</param>
        /// <returns></returns>
        public bool RemoveSchema(BD.Schema schema)
        {
            if (!BicManager.Bic.RemoveSchema(schema.BicInterface))
                return false;

            schema.Clear();

            return RemoveSchematic(schema);
        }

        /// <summary>Gets whether the workspace was started in offline mode</summary>
        public bool OfflineUsage => BicManager.OfflineUsage;

        /// <summary>Verifies the underlying BIC structure</summary>
        /// <returns></returns>
        public bool VerifyBic()
        {
            return BicManager.VerifyBic();
        }

        //********************** Input/output terminology here follows the ECU-projects input/output terminology for clarity ********************//
        //********************** Hence, the inputs are actually the module outputs and the outputs are the module inputs              ********************//
        /// <summary>Gets all inputs, regardless of whether they are available in the current ECU project or not</summary>
        public System.Collections.Generic.IEnumerable<BD.Input.Definition> AllInputs => BicManager.Database.GetAllInputs().Select((x) => new BD.Input.Definition(x));

        /// <summary>Gets all outputs, regardless of whether they are available in the current ECU project, or not</summary>
        public System.Collections.Generic.IEnumerable<BD.Output.Definition> AllOutputs => BicManager.Database.GetAllOutputs().Select((x) => new BD.Output.Definition(x));

        /// <summary>Gets all gates, regardless of whether they are available in the current ECU project, or not</summary>
        public System.Collections.Generic.IEnumerable<BD.Gate.Definition> AllGates => BicManager.Database.GetAllOperators().Select((x) => new BD.Gate.Definition(x));

        /// <summary>Gets all inputs that are available in the current ECU project</summary>
        public System.Collections.Generic.IEnumerable<BD.Input.Definition> AvailableInputs => BicManager.Database.GetAvailableInputs().Select((x) => new BD.Input.Definition(x));

        /// <summary>Gets all outputs that are available in the current ECU project</summary>
        public System.Collections.Generic.IEnumerable<BD.Output.Definition> AvailableOutputs => BicManager.Database.GetAvailableOutputs().Select((x) => new BD.Output.Definition(x));

        /// <summary>Gets all gates that are available in the current ECU project</summary>
        public System.Collections.Generic.IEnumerable<BD.Gate.Definition> AvailableGates => BicManager.Database.GetAvailableOperators().Select((x) => new BD.Gate.Definition(x));
    }
}
