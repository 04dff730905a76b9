/*
 * Models the distance counter input signal and checks that its output feeds output pin 7. Errors
 * go on this signal, and for a wrong target also on the connected item; AnyOutputPin7 runs the
 * matching check from the pin side.
 */
using System.Collections.Generic;
using Obvavia.Ecus.Bci3.Outputs;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Ixrano.Units;

namespace Obvavia.Ecus.Bci3.Inputs
{
    internal class DistanceCounter : LanguageModel.Inputs.InformationSignal
    {

        public DistanceCounter(string itemName, Graph.PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, Unit unit) : base(itemName, possibleSignalType, signalRepresentations, unit)
        {
        }

        protected DistanceCounter(LanguageModel.Schema parentSchema, LanguageModel.Inputs.InformationSignal itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// The replica stays a DistanceCounter so AnyOutputPin7's type test still accepts it.
        /// </summary>
        public override Graph.Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            return new DistanceCounter(parentSchema, this);
        }

        protected override void CheckSpecialConnectionRules()
        {
            foreach (Connector c in OutputConnectors)
            {
                // An unconnected first connector ends the check with one error, so later
                // connectors are never examined.
                if (!c.IsConnected)
                {
                    AddBci3LanguageError(Bci3SpecificLanguageErrorCodes.DistanceCounterMustBeConnectedToOutputPin7,
                        "BWE-DistanceCounter must be connected to OutputPin 7 on any node.");
                    return;
                }
                // One correct link is enough; the remaining connectors are not checked.
                if (FindLanguageItemConnectedToOutputConnector(c) is AnyOutputPin7)
                {
                    return;
                }
                AddBci3LanguageError(Bci3SpecificLanguageErrorCodes.DistanceCounterMustBeConnectedToOutputPin7,
                    "BWE-DistanceCounter must be connected to OutputPin 7 on any node.");
                // The ! assumes a connector that reported IsConnected has a target.
                c.ConnectedTo!.AddBci3LanguageError(Bci3SpecificLanguageErrorCodes.DistanceCounterMustBeConnectedToOutputPin7,
                    "BWE-DistanceCounter must be connected to OutputPin 7 on any node.");
            }
            return;
        }

    }
}
