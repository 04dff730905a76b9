/*
 * Defines a vehicle speed signal whose copies keep the same concrete type, and whose connection
 * check walks the output connectors in order, marking this item and any wrongly wired target with
 * one shared error code and message.
 */
using Obvavia.Ecus.Bci3.Outputs;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Ixrano.Units;
using System.Collections.Generic;

namespace Obvavia.Ecus.Bci3.Inputs
{
    internal class VehicleSpeed : InformationSignal
    {
        #region Constructor
        public VehicleSpeed(
            string itemName,
            PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations,
            Unit unit
            )
            : base(
                itemName, possibleSignalType, signalRepresentations, unit
            )
        {
        }

        /// <summary>
        /// Called by ReplicateForSchema to build the copy for parentSchema from an existing signal.
        /// </summary>
        protected VehicleSpeed(
            LanguageModel.Schema parentSchema,
            InformationSignal itemToReplicate
            )
            : base(
                parentSchema, itemToReplicate
            )
        {
        }
        #endregion
        #region Public methods -----------------------------------------------------------------

        public override Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            // Creating a VehicleSpeed rather than a base item keeps the pin 7 check on the copy.
            return new
                VehicleSpeed(
                parentSchema,
                this
                );
        }


        protected override void CheckSpecialConnectionRules()
        {
            // With no output connectors the loop never runs and no error is added.
            foreach (Connector c in OutputConnectors)
            {
                if (!c.IsConnected)
                {
                    AddBci3LanguageError(
                        Bci3SpecificLanguageErrorCodes.VehicleSpeedMustBeConnectedToOutputPin7,
                        "BWE-VehicleSpeed must be connected to OutputPin 7 on any node."
                    );
                    // Returning here leaves any later connectors unchecked.
                    return;
                }

                Item connectedLanguageItem = FindLanguageItemConnectedToOutputConnector(c);
                if (connectedLanguageItem is AnyOutputPin7)
                {
                    // Errors already added for earlier mis-wired connectors stay in place.
                    return;
                }
                else
                {
                    AddBci3LanguageError(
                        Bci3SpecificLanguageErrorCodes.VehicleSpeedMustBeConnectedToOutputPin7,
                        "BWE-VehicleSpeed must be connected to OutputPin 7 on any node."
                    );

                    // The wrong target also gets the error, so both ends of the link are flagged,
                    // and the loop then moves on to the next connector.
                    c.ConnectedTo.AddBci3LanguageError(
                        Bci3SpecificLanguageErrorCodes.VehicleSpeedMustBeConnectedToOutputPin7,
                        "BWE-VehicleSpeed must be connected to OutputPin 7 on any node."
                    );
                }
            }
            return;
        }
        #endregion Public methods

    }
}
