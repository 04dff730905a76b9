using System;
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Obvavia.LanguageModel.Operators;
using Obvavia.Utilities;
using Ixrano.Units.Interface;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represent a base class for all BIC language items.
    /// </summary>
    internal abstract class LanguageItem : Item, ILanguageItem, IVerifiableItem
    {
        /// <summary>
        /// Gets the language item type.
        /// </summary>
        public LanguageItemType LanguageItemType { get; }

        /// <summary>
        /// Gets the name of the language item.
        /// </summary>
        public string Name { get; }

        protected IInputConnectorsUpdateStrategy InputConnectorsUpdateStrategy;
        protected IOutputConnectorsUpdateStrategy OutputConnectorsUpdateStrategy;

        /// <summary>
        /// Updates the connector properties using the connector update strategies.
        /// </summary>
        public virtual void UpdateConnectorProperties(Connector connector)
        {
            InputConnectorsUpdateStrategy?.Update(
                connector, InputConnectors, OutputConnectors);

            OutputConnectorsUpdateStrategy?.Update(
                OutputConnectors, InputConnectors);
        }

        protected LanguageItem(
            string itemName,
            LanguageItemType languageItemType,
            IInputConnectorsUpdateStrategy inputConnectorsUpdateStrategy = null,
            IOutputConnectorsUpdateStrategy outputConnectorsUpdateStrategy = null)
        {
            Name = itemName;
            LanguageItemType = languageItemType;

            InputConnectorsUpdateStrategy = inputConnectorsUpdateStrategy ?? new NoUpdateStrategy();
            OutputConnectorsUpdateStrategy = outputConnectorsUpdateStrategy ?? new NoUpdateStrategy();
        }

        /// <summary>
        /// Constructor to create a new LanguageItem object from an existing <see cref="LanguageItem"/>.
        /// </summary>
        /// <param name="parentSchema">This schema will be the parent schema of this languageitem.</param>
        /// <param name="itemToReplicate">This languageitem is used as the template to create the new
        /// LanguageItem</param>
        protected LanguageItem(Schema parentSchema, LanguageItem itemToReplicate) : base(parentSchema, itemToReplicate)
        {
            Name = itemToReplicate.Name;
            LanguageItemType = itemToReplicate.LanguageItemType;
            InputConnectorsUpdateStrategy = (IInputConnectorsUpdateStrategy)itemToReplicate.InputConnectorsUpdateStrategy.Clone();
            OutputConnectorsUpdateStrategy = (IOutputConnectorsUpdateStrategy)itemToReplicate.OutputConnectorsUpdateStrategy.Clone();
        }

        /// <summary>
        /// Finds the LanguageItem connected to the connector. On InputConnectors.
        /// </summary>
        /// <param name="inputConnector">Connector that language is connected to.</param>
        /// <returns>The language item connected to the connector.</returns>
        protected LanguageItem FindLanguageItemConnectedToInputConnector(Connector inputConnector)
        {
            return inputConnector.ConnectedTo?.SourceItem as LanguageItem;
        }

        /// <summary>
        /// Finds the LanguageItem connected to the connector. On OutputConnectors.
        /// </summary>
        /// <param name="outputConnector">Connector that language is connected to.</param>
        /// <returns>The language item connected to the connector.</returns>
        protected LanguageItem FindLanguageItemConnectedToOutputConnector(Connector outputConnector)
        {
            return outputConnector.ConnectedTo?.DestinationItem as LanguageItem;
        }

        /// <summary>
        /// Base verify method. Calls the virtual verify methods.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <returns>Returns true if everything is ok.</returns>
        public virtual bool Verify(Database.Database database, bool offlineUsage)
        {
            VerifyThatConnectorsAreConnected();
            VerifyAllConnectionDirections();

            if (this is PlaceholderLanguageItem == false)
            {
                VerifyConnectedSignalTypes();
                VerifyConnectedUnits();
            }

            CheckFor1NodeLoops();

            if (!offlineUsage)
            {
                // Check availablility of Inputs and Outputs
                if (this is Input input)
                {
                    if (!database.GetIfAvailable(input))
                    {
                        AddCommonLanguageError(
                            CommonBicLanguageErrorCodes.InputIsNotAvailable,
                            "This input is not available for programming in this ECU.");
                    }
                }
                else if (this is Output output)
                {
                    if (!database.GetIfAvailable(output))
                    {
                        AddCommonLanguageError(
                            CommonBicLanguageErrorCodes.OutputIsNotAvailable,
                            "This output is not available for programming in this ECU.");
                    }
                }
            }

            if (this is Operator operatorItem && 
                (this is Constant == false))
            {
                if (!database.GetIfAvailableInCurrentBicLanguageVersion(operatorItem))
                {
                    AddCommonLanguageError(
                        CommonBicLanguageErrorCodes.OperatorIsNotAvailableInCurrentBicLanguageVersion,
                        "The operator is not available in the BicLanguageVersion that this ECU supports.");
                }
                else if (!database.GetIfAvailable(operatorItem))
                {
                    AddCommonLanguageError(
                        CommonBicLanguageErrorCodes.OperatorIsNotAvailableInCurrentEcuConfiguration,
                        "The operator is not available in the current configuration of the ECU.");
                }
            }

            return !HasErrors;
        }

        /// <summary>
        /// Verifies connected signaltypes.
        /// </summary>
        private void VerifyConnectedSignalTypes()
        {
            VerifyPropertiesOfConnectedConnectors(
                (languageItemConnector, connectedToConnector) =>
                {
                    return languageItemConnector.SignalType != connectedToConnector.SignalType;
                },
                CommonBicLanguageErrorCodes.ItemsOfDifferentSignalTypesConnected,
                "signal type");
        }

        /// <summary>
        /// Verifies connected units
        /// </summary>
        private void VerifyConnectedUnits()
        {
            VerifyPropertiesOfConnectedConnectors(
                (languageItemConnector, connectedToConnector) =>
                {
                    if (languageItemConnector.SignalType == SignalType.Potentiometer &&
                        connectedToConnector.SignalType == SignalType.Potentiometer)
                    {
                        return false;
                    }

                    if (languageItemConnector.Unit?.PhysicalQuantity == null)
                    {
                        return connectedToConnector.Unit?.PhysicalQuantity != null;
                    }
                    else
                    {
                        return languageItemConnector.Unit.PhysicalQuantity !=
                               connectedToConnector.Unit?.PhysicalQuantity;
                    }
                },
                CommonBicLanguageErrorCodes.ItemsOfDifferentUnitsConnected,
                "unit");
        }

        /// <summary>
        /// Verifies properties of connected connectors.
        /// </summary>
        /// <param name="propertyValidator">The defined rules of how to validate the property.</param>
        /// <param name="errorCode">The error code that will be credited to the error.</param>
        /// <param name="propertyToValidate">String representation of the connector property in question.</param>
        private void VerifyPropertiesOfConnectedConnectors(
            Func<Connector, Connector, bool> propertyValidator,
            CommonBicLanguageErrorCodes errorCode,
            string propertyToValidate)
        {
            if (LanguageItemType == LanguageItemType.FunctionObject)
            {
                return;
            }

            // Validate the connected items connectors.
            foreach (var inputConnector in InputConnectors)
            {
                var connectedItem = FindLanguageItemConnectedToInputConnector(inputConnector);

                if (connectedItem != null)
                {
                    var connectedToConnector = inputConnector.ConnectedTo.Source;

                    if ((connectedItem is PlaceholderLanguageItem == false) &&
                        propertyValidator.Invoke(inputConnector, connectedToConnector))
                    {
                        AddCommonLanguageError(errorCode, $"Connected to item of different {propertyToValidate}");
                        inputConnector.ConnectedTo.AddCommonLanguageError(
                            errorCode,
                            $"Connecting two connectors of different {propertyToValidate}s");
                    }
                }
            }

            foreach (var outputConnector in OutputConnectors)
            {
                var connectedItem = FindLanguageItemConnectedToOutputConnector(outputConnector);

                if (connectedItem != null)
                {
                    var connectedToConnector = outputConnector.ConnectedTo.Destination;

                    if ((connectedItem is PlaceholderLanguageItem == false) &&
                        propertyValidator.Invoke(outputConnector, connectedToConnector))
                    {
                        AddCommonLanguageError(
                            errorCode,
                            $"Connecting two connectors of different {propertyToValidate}s");
                    }
                }
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return Name;
        }
    }
}
