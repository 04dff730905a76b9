/*
 * Models the engine speed input signal and requires its output to feed output pin 6, reporting
 * errors on this signal and, for a wrong target, on the connected item too.
 */
using System.Collections.Generic;
using Obvavia.Ecus.Bci3.Outputs;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Ixrano.Units;

namespace Obvavia.Ecus.Bci3.Inputs
{
    internal class EngineSpeed : LanguageModel.Inputs.InformationSignal
    {

        public EngineSpeed(string itemName, Graph.PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, Unit unit) : base(itemName, possibleSignalType, signalRepresentations, unit)
        {
        }

        protected EngineSpeed(LanguageModel.Schema parentSchema, LanguageModel.Inputs.InformationSignal itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// The replica keeps the EngineSpeed type and its connection rule.
        /// </summary>
        public override Graph.Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            return new EngineSpeed(parentSchema, this);
        }

        protected override void CheckSpecialConnectionRules()
        {
            // The loop stops at the first connector that is unconnected or wired to pin 6; with no
            // output connectors the rule reports nothing.
            foreach (Connector c in OutputConnectors)
            {
                if (!c.IsConnected)
                {
                    AddBci3LanguageError(Bci3SpecificLanguageErrorCodes.EngineSpeedMustBeConnectedToOutputPin6,
                        "BWE-EngineSpeed must be connected to OutputPin 6 on any node.");
                    return;
                }
                if (FindLanguageItemConnectedToOutputConnector(c) is AnyOutputPin6)
                {
                    return;
                }
                // A wrong target marks both ends, for example EngineSpeed wired to pin 7 puts the
                // error on both items, and checking continues with the next connector.
                AddBci3LanguageError(Bci3SpecificLanguageErrorCodes.EngineSpeedMustBeConnectedToOutputPin6,
                    "BWE-EngineSpeed must be connected to OutputPin 6 on any node.");
                c.ConnectedTo!.AddBci3LanguageError(Bci3SpecificLanguageErrorCodes.EngineSpeedMustBeConnectedToOutputPin6,
                    "BWE-EngineSpeed must be connected to OutputPin 6 on any node.");
            }
            return;
        }

    }
}
