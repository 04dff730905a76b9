/*
 * Turns BIC schematics from a BicWorkspace into counterparts bound to a DesignWorkspace, with one
 * override per kind of schematic. Every override first asks the source workspace whether it holds
 * the schematic's UniqueId. It then pattern-matches on the concrete BIC class. An unknown id or
 * any other class yields null rather than an exception. On a match, the new object is built from
 * the source's BicInterface and the TargetWorkspace, and some kinds also get a Definition built
 * from that same interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.BIC;
using Ralsavia.Model.Schematics.Design;

namespace Ralsavia.Model.Design
{
    /// <summary>
    /// Anything the converter cannot map comes back as null, so callers must null-check every
    /// result.
    /// </summary>
    class Converter : SchemaConverter<DesignWorkspace>
    {
        /// <summary>
        /// The source is typed as BicWorkspace here so that the SourceWorkspace property below can
        /// get that type back with its cast.
        /// </summary>
        public Converter(BicWorkspace sourceWorkspace, DesignWorkspace targetWorkspace) : base(sourceWorkspace, targetWorkspace) { }

        /// <summary>
        /// Hides the base property. Because the constructor only accepts a BicWorkspace, this cast
        /// gives the BicWorkspace view that every override uses for its HasSchematic check.
        /// </summary>
        public BicWorkspace SourceWorkspace => base.SourceWorkspace as BicWorkspace;

        public override Schematics.ISchema ConvertSchema(Schematics.ISchema schema)
        {
            if (!SourceWorkspace.HasSchematic(schema?.UniqueId))
                return null;

            switch (schema)
            {
                case BicSchema bic:
                    // The definition takes its name from the BIC schema and its connector groups
                    // from GetGroups, which yields none, so the result's InputGroups and
                    // OutputGroups are both empty.
                    return new Schematics.Design.Schema(bic.BicInterface, TargetWorkspace, new Schematics.Design.Schema.Definition(bic.SchemaName, GetGroups(schema)));

                default:
                    return null;
            }
        }

        public override Schematics.IConnector ConvertConnector(Schematics.IConnector connector)
        {
            if (!SourceWorkspace.HasSchematic(connector?.UniqueId))
                return null;

            switch (connector)
            {
                case BicConnector conn:
                    return new Schematics.Design.Connector(conn.BicInterface, TargetWorkspace);

                default:
                    return null;
            }
        }

        public override IConnection ConvertConnection(IConnection connection)
        {
            if (!SourceWorkspace.HasSchematic(connection?.UniqueId))
                return null;

            switch (connection)
            {
                case BicConnection bcon:
                    return new Schematics.Design.Connection(bcon.BicInterface, TargetWorkspace);

                default:
                    return null;
            }
        }

        public override IInput ConvertInput(IInput input)
        {
            if (!SourceWorkspace.HasSchematic(input?.UniqueId))
                return null;

            switch (input)
            {
                case BicInput bip:
                    // Input, Output and Gate definitions are built from the same BicInterface that
                    // the new object wraps.
                    return new Schematics.Design.Input(bip.BicInterface, TargetWorkspace, new Schematics.Design.Input.Definition(bip.BicInterface));

                default:
                    return null;
            }

        }

        public override IOutput ConvertOutput(IOutput output)
        {
            if (!SourceWorkspace.HasSchematic(output?.UniqueId))
                return null;

            switch (output)
            {
                case BicOutput bop:
                    return new Schematics.Design.Output(bop.BicInterface, TargetWorkspace, new Schematics.Design.Output.Definition(bop.BicInterface));

                default:
                    return null;
            }
        }

        public override IGate ConvertGate(IGate gate)
        {
            if (!SourceWorkspace.HasSchematic(gate?.UniqueId))
                return null;

            switch (gate)
            {
                case BicGate bicGate:
                    return new Schematics.Design.Gate(bicGate.BicInterface, TargetWorkspace, new Schematics.Design.Gate.Definition(bicGate.BicInterface));

                default:
                    return null;
            }
        }

        public override IStatefulGate ConvertStateFuleGate(IStatefulGate gate)
        {
            if (!SourceWorkspace.HasSchematic(gate?.UniqueId))
                return null;

            switch (gate)
            {
                case BicGate bicGate:
                    // This matches BicGate, not a separate stateful class. The interface is passed
                    // on as an IOperatorWithState, the unit comes from the incoming IStatefulGate,
                    // and the definition is a plain Gate.Definition.
                    return new Schematics.Design.StatefulGate(bicGate.BicInterface as Obvavia.LanguageModel.Operators.IOperatorWithState, gate.Unit, TargetWorkspace, new Schematics.Design.Gate.Definition(bicGate.BicInterface));

                default:
                    return null;
            }
        }

        public override IConstant ConvertConstant(IConstant constant)
        {
            if (!SourceWorkspace.HasSchematic(constant?.UniqueId))
                return null;

            switch (constant)
            {
                case BicConstant con:
                    // Constants, function objects and internal variable get/set nodes are rebuilt
                    // as BIC classes, not Design classes, now bound to the target workspace.
                    return new Schematics.BIC.BicConstant(con.BicInterface, TargetWorkspace);

                default:
                    return null;
            }
        }

        public override IFunctionObject ConvertFunctionObject(IFunctionObject function)
        {
            if (!SourceWorkspace.HasSchematic(function?.UniqueId))
                return null;

            switch (function)
            {
                case BicFunctionObject bfo:
                    return new Schematics.BIC.BicFunctionObject(bfo.BicInterface, TargetWorkspace);

                default:
                    return null;
            }
        }

        public override IInternalVariableGetSet ConvertInternalVariableGetSet(IInternalVariableGetSet internalVariable)
        {
            if (!SourceWorkspace.HasSchematic(internalVariable?.UniqueId))
                return null;

            switch (internalVariable)
            {
                case BicInternalVariableGetSet ivgs:
                    return new Schematics.BIC.BicInternalVariableGetSet(ivgs.BicInterface, TargetWorkspace);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Yields an empty sequence whatever schema is passed.
        /// </summary>
        private IEnumerable<Schematics.Design.ConnectorGroup.Definition> GetGroups(Schematics.ISchema schema)
        {
            return Enumerable.Empty<Schematics.Design.ConnectorGroup.Definition>();
        }
    }
}
