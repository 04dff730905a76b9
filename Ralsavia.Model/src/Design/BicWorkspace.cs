/*
 * Builds a workspace of schematics that mirrors the BIC model held by a language manager. Create
 * walks every schema the manager exposes, and AddSchema adds schematics for it in a fixed order:
 * the schema itself, then the connectors of its items, then one schematic per item chosen by
 * interface, then its connections. Function objects recurse into their internal schema through
 * AddFunctionObject. AddConnector reads which schematics already exist, so the order in which
 * connectors are added decides their kind.
 */
using System;
using System.Linq;

using Obvavia;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Operators;

using Ixrano.Units;

namespace Ralsavia.Model.Design
{
    /// <summary>Denotes a workspace using BIC as model basis</summary>
    public class BicWorkspace : Workspace
    {
        /// <summary>The manager object controlling BIC interactions</summary>
        protected readonly ILanguageManager BicManager;

        /// <summary>
        /// The ECU version info comes from the manager itself, so the base workspace always
        /// describes the same ECU as the manager's model.
        /// </summary>
        protected BicWorkspace(ILanguageManager manager, UnitSystem unitSystem) : base(manager.GetEcuVersionInfo(), unitSystem)
        {
            BicManager = manager;
        }

        /// <summary>Conversion into a BIC workspace is not supported</summary>
        public override ISchemaConverter GetSchemaConverter(Workspace source) => throw new NotSupportedException("Conversion to BICWorkspace not supported");

        /// <summary>Creates a new workspace from an existing ILanguageManager instance</summary>
        /// <param name="manager">The manager to be used</param>
        /// <param name="unitSystem">The units to be used to denote physical properties</param>
        /// <returns></returns>
        public static BicWorkspace Create(ILanguageManager manager, UnitSystem unitSystem)
        {
            var ws = new BicWorkspace(manager, unitSystem);

            // Only the manager's top-level schemas are listed here. Schemas nested in function
            // objects are reached through the recursion in AddFunctionObject.
            foreach (var sch in manager.Bic.Schemas)
                AddSchema(sch, ws);

            return ws;
        }

        /// <summary>Creates a new workspace using an existing Bic Program</summary>
        /// <param name="languageManager">The manager to be used</param>
        /// <param name="unitSystem">The units to be used to denote physical properties</param>
        /// <param name="bicProgram">The filename of the existing BIC program</param>
        /// <returns></returns>
        public static BicWorkspace CreateFromBicProgram(ILanguageManager languageManager, UnitSystem unitSystem, string bicProgram)
        {
            var prog = new BicProgramFactory().CreateInstance(bicProgram);

            // The manager must receive the program before Create reads manager.Bic.Schemas, so
            // these two steps keep this order.
            languageManager.DecompileBicProgram(prog);

            return BicWorkspace.Create(languageManager, unitSystem);
        }

        private static void AddSchema(Obvavia.LanguageModel.ISchema schema, BicWorkspace workspace)
        {
            // The schema schematic is added before anything it contains.
            workspace.AddSchematic(new Schematics.BIC.BicSchema(schema, workspace));

            // Every input and output connector of every item is registered before any item or
            // connection schematic is built.
            foreach (var con in schema.Items.SelectMany(item => item.InputConnectors.Concat(item.OutputConnectors)))
                AddConnector(con, workspace);

            foreach (var item in schema.Items)
            {
                // Cases are tested top to bottom and the first match wins. An item that is both
                // IOperatorWithState and IOperator becomes a BicStatefulGate, not a BicGate. Items
                // matching no case get no schematic.
                switch (item)
                {
                    case IInternalVariableGetSet ivgs:
                        workspace.AddSchematic(new Schematics.BIC.BicInternalVariableGetSet(ivgs, workspace));
                        break;
                    case IInput inp:
                        workspace.AddSchematic(new Schematics.BIC.BicInput(inp, workspace));
                        break;
                    case IOutput oup:
                        workspace.AddSchematic(new Schematics.BIC.BicOutput(oup, workspace));
                        break;
                    case IPersistentOperator per:
                        workspace.AddSchematic(new Schematics.BIC.BicPersistent(per, workspace));
                        break;
                    case IOperatorWithState ows:
                        workspace.AddSchematic(new Schematics.BIC.BicStatefulGate(ows, workspace));
                        break;
                    case IConstant con:
                        workspace.AddSchematic(new Schematics.BIC.BicConstant(con, workspace));
                        break;
                    case IStepwiseLinearConversionOperator slc:
                        workspace.AddSchematic(new Schematics.BIC.StepwiseLinearConversion(slc, workspace));
                        break;
                    case IAnalogueSwitchOperator aso:
                        workspace.AddSchematic(new Schematics.BIC.Selection(aso, workspace));
                        break;
                    case IOperator opr:
                        workspace.AddSchematic(new Schematics.BIC.BicGate(opr, workspace));
                        break;
                    case IFunctionObject fun:
                        AddFunctionObject(fun, workspace);
                        break;
                }
            }

            // Connections are added last, after every item and connector of this schema exists.
            foreach (var con in schema.Connections)
                workspace.AddSchematic(new Schematics.BIC.BicConnection(con, workspace));
        }

        /// <summary>
        /// Adds the function object, then its schema-internal connectors, then its internal schema.
        /// AddSchema in turn adds that schema's item connectors and may recurse again for nested
        /// function objects.
        /// </summary>
        private static void AddFunctionObject(IFunctionObject function, BicWorkspace workspace)
        {
            // Add function object...
            workspace.AddSchematic(new Schematics.BIC.BicFunctionObject(function, workspace));

            // ..create and store this objects connectors...
            foreach (var con in function.Schema.SchemaInternalInputConnectors)
                AddConnector(con, workspace);

            // Input connectors go before output connectors. This order matters when AddConnector
            // checks whether a connector's opposite is already registered.
            foreach (var ocon in function.Schema.SchemaInternalOutputConnectors)
                AddConnector(ocon, workspace);

            // ...then its internal schema
            AddSchema(function.Schema, workspace);
        }

        private static void AddConnector(IConnector connector, BicWorkspace workspace)
        {
            // The first connector of a pair to be added becomes a plain BicConnector. Its
            // opposite, added later, finds it already registered and becomes a BridgeConnector.
            if (workspace.HasSchematic(connector.OppositeConnector?.UniqueId))
                workspace.AddSchematic(new Schematics.BIC.BridgeConnector(connector, workspace));
            else
                workspace.AddSchematic(new Schematics.BIC.BicConnector(connector, workspace));
        }
    }
}
