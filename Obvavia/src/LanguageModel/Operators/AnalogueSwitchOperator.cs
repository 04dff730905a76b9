using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using s=Ixrano.Units;
using ur=Ixrano.Units.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvavia.LanguageModel.Operators
{
    /// <summary>
    /// Analogue switch operator
    /// It has the select connector as its first input connector, then a default connector
    /// followed by a flexible amount of normal input connectors
    /// Output is an analogue value
    /// </summary>
    class AnalogueSwitchOperator : Operator, IAnalogueSwitchOperator
    {
        IEnumerable<int> IAnalogueSwitchOperator.DataPoints { get => DataPoints; set => DataPoints = value.ToList(); }
        internal List<int> DataPoints { get; set; } = new List<int>();

        public AnalogueSwitchOperator(int numberOfInputConnectors)
            : base("AnalogueSwitch", OperatorType.Switch, new SwitchInputStrategy(), new SwitchOutputStrategy<SingleUnit>())
        {
            if (numberOfInputConnectors > 10 || numberOfInputConnectors < 1)
            {
                throw new InternalErrorException("The " + Name + " operator must have at least one input connector and at most ten connectors.");
            }
            // Create switch input connector and output
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Select, ur.UnitRepository.GetUnitSystem<ur.RalsaviaSI>().Dimensionless);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Default);

            // The number of signal connectors
            for (var i = 0; i < numberOfInputConnectors; i++)
            {
                AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
            }

            AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
        }

        #pragma warning disable IDE0051 // Remove unused private members        
        protected AnalogueSwitchOperator(Schema parentSchema, AnalogueSwitchOperator switchOperator)
            : base(parentSchema, switchOperator)
        {
            this.DataPoints = switchOperator.DataPoints?.ToList();
        }
        #pragma warning restore IDE0051 // Remove unused private members

        //Methods---------------------------------------------------------------

        /// <summary>
        /// Adds a additional input analogue connector to the operator
        /// </summary>
        /// <returns>The added input analogue connector</returns>
        public sealed override Connector AddInputConnector()
        {
            var defaultUnit = InputConnectors[1]?.Unit;

            if (InputConnectors.Length >= 12)
            {
                // Return null if already the maximum amount of input connectors are added
                return null;
            }

            return AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied, defaultUnit);
        }

        /// <summary>
        /// Removes a input connector from the operator
        /// </summary>
        /// <param name="connectorToRemove">Input connector to remove</param>
        /// <returns>true if connector deleted, otherwise false</returns>
        public override bool RemoveInputConnector(Connector connectorToRemove)
        {
            if (connectorToRemove == null)
            {
                return false;
            }

            // At least one input connector besides select and default must exist at any time
            if (InputConnectors.Length <= 3)
            {
                return false;
            }

            //only allow to remove input connectors 
            if (connectorToRemove.Direction != ConnectorDirection.Input)
            {
                return false;
            }

            //except for select and default connector
            if (connectorToRemove.ConnectorUsage == ConnectorUsage.Default || connectorToRemove.ConnectorUsage == ConnectorUsage.Select)
            {
                return false;
            }

            return this.RemoveConnectorInternal(connectorToRemove);
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new AnalogueSwitchOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length < 3 || InputConnectors.Length > 12)
            {
                throw new InternalErrorException($"Found AnalogueSwitch operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found AnalogueSwitch operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            if (DataPoints.Count != InputConnectors.Length - 2)
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.SwitchOperatorNumberOfDataPointsNotEqualToInputs, $"The switch operator does not have data points equal to {InputConnectors.Length - 2}.");
            }

            if (DataPointsHasDuplicatePointForSameValue(out int? duplicateValue))
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.SwitchOperatorMultipleDataPointsForSameValue, $"The switch operator has duplicated values of data points: {duplicateValue}.");
            }

            return !HasErrors;
        }

        private bool DataPointsHasDuplicatePointForSameValue(out int? duplicateValue)
        {
            var duplicateValues = DataPoints
                .GroupBy(d => d)
                .FirstOrDefault(value => value.Count() > 1);

            if (duplicateValues != null)
            {
                duplicateValue = duplicateValues.Key;
                return true;
            }

            duplicateValue = null;
            return false;
        }
    }
}
