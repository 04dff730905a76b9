using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.Utilities;
using Newtonsoft.Json;
using Ixrano.Units;
using Ixrano.Units.Interface;
using Ixrano.Units.Repository;

namespace Obvavia.LanguageModel.Operators
{
    /// <summary>
    /// An operator implementing piece wise linear conversion of the input analog signal. The operator has one input
    /// connector and one output connector where the latter converts the input analog value to its corresponding
    /// value of the output connector according to the data points defined in the operator.
    /// </summary>
    internal class StepwiseLinearConversionOperator : Operator, IStepwiseLinearConversionOperator
    {
        public const int MinimumNumberOfDataPoints = 2;
        public const int MaximumNumberOfDataPoints = 32;

        /// <summary>
        /// List with data points between which it is linearly interpolated between.
        /// The data point pairs consists of x and y values that are mapped to each other.
        /// </summary>
        public List<(int x, int y)> DataPoints { get; set; } = new List<(int x, int y)>();

        IEnumerable<(int x, int y)> IStepwiseLinearConversionOperator.DataPoints
        {
            get => DataPoints;
            set => DataPoints = value.ToList();
        }
        
        void IStepwiseLinearConversionOperator.SetInputConnectorUnit(IUnit unit)
            => SetInputConnectorUnit((Unit)unit);

        void IStepwiseLinearConversionOperator.SetOutputConnectorUnit(IUnit unit)
            => SetOutputConnectorUnit((Unit)unit);

        public StepwiseLinearConversionOperator()
            : base("StepwiseLinearConversion", OperatorType.StepwiseLinearConversion, null, null)
        {
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied, 
                UnitRepository.GetUnitSystem<RalsaviaSI>().Dimensionless);
            AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied, 
                UnitRepository.GetUnitSystem<RalsaviaSI>().Dimensionless);
        }

        public StepwiseLinearConversionOperator(Schema parentSchema, StepwiseLinearConversionOperator itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
            DataPoints = itemToReplicate.DataPoints?.ToList();
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new StepwiseLinearConversionOperator(parentSchema, this);
        }

        /// <summary>
        /// Sets the unit of the operator's input connector.
        /// </summary>
        /// <param name="unit">The unit to be set.</param>
        public void SetInputConnectorUnit(Unit unit)
        {
            var inputConnector = InputConnectors[0];
            if (inputConnector.Unit == unit)
                return;

            unit = unit ?? UnitRepository.GetUnitSystem<RalsaviaSI>().Dimensionless;
            inputConnector.Unit = unit;
            if (inputConnector.IsConnected)
                inputConnector.ConnectedTo.Source.UpdateConnectorProperties();
        }

        /// <summary>
        /// Sets the unit of the operator's output connector.
        /// </summary>
        /// <param name="unit">The unit to be set.</param>
        public void SetOutputConnectorUnit(Unit unit)
        {
            var outputConnector = OutputConnectors[0];
            if (outputConnector.Unit == unit)
                return;

            unit = unit ?? UnitRepository.GetUnitSystem<RalsaviaSI>().Dimensionless;
            outputConnector.Unit = unit;
            if (outputConnector.IsConnected)
                outputConnector.ConnectedTo.Destination.UpdateConnectorProperties();
        }

        /// <summary>
        /// Verifies the operation by checking that it has the right types of connectors. Checks both the Operator and
        /// the Item classes
        /// </summary>
        /// <param name="database">A reference to the RALSAVIA database generated from unit definitions</param>
        /// <param name="offlineUsage">True if the usage is made via the BIC Language Model library.</param>
        /// <exception cref="InternalErrorException">Thrown if the Operator has the wrong number or 
        /// types of signal connections</exception>
        /// <returns>True if verification succeeds. Otherwise false.</returns>
        public override bool Verify(Database.Database database, bool offlineUsage = false)
        {
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 1)
            {
                throw new InternalErrorException(
                    $"Found stepwise linear conversion operator that has illegal number of input connectors: {InputConnectors.Length}");
            }
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(
                    $"Found stepwise linear conversion operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            if (InputConnectors.Any(inputConnector => inputConnector.SignalType != SignalType.Analogue))
            {
                throw new InternalErrorException($"Found input connector for {Name} operator with a " +
                                                 $"signal type other than {SignalType.Analogue}.");
            }

            if (OutputConnectors.Any(outputConnector => outputConnector.SignalType != SignalType.Analogue))
            {
                throw new InternalErrorException($"Found output connector for {Name} operator with a " +
                                                 $"signal type other than {SignalType.Analogue}.");
            }

            if (InputConnectors.Any(inputConnector => inputConnector.Unit == null))
                throw new InternalErrorException($"The stepwise linear conversion operator's input connector has null unit.");

            if (OutputConnectors.Any(outputConnector => outputConnector.Unit == null))
                throw new InternalErrorException($"The stepwise linear conversion operator's output connector has null unit.");

            if (DataPoints.Count < MinimumNumberOfDataPoints)
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.StepwiseLinearConversionOperatorMinimumNumberOfDataPointsNotSet,
                    $"The stepwise linear conversion operator has less data points than {MinimumNumberOfDataPoints} defined.");
            }

            if (DataPoints.Count > MaximumNumberOfDataPoints)
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.StepwiseLinearConversionOperatorMaximumNumberOfDataPointsExceeded,
                    $"The stepwise linear conversion operator has more than {MaximumNumberOfDataPoints} data points defined.");
            }

            if (DataPointsHasDuplicatePointForSameX(DataPoints, out var duplicateX))
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.StepwiseLinearConversionOperatorMultipleDataPointsForSameXValue,
                    $"The stepwise linear conversion operator has multiple data point's with X-value {duplicateX}." );
            }
            else if (DataPointsHasDuplicatePointForSameX(GetUnitScaledDataPoints(), out duplicateX))
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.StepwiseLinearConversionOperatorMultipleScaledDataPointsForSameXValue,
                    $"The stepwise linear conversion operator has multiple data point's with X-value {duplicateX}.");
            }

            if (!AllDataPointsAreStrictlyMonotonicallyIncreasing(out var nonMonotonicX))
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.StepwiseLinearConversionOperatorDataPointsNotMonotonicallyIncreasing,
                    $"The stepwise linear conversion operator's data point's X-values are not monotonically increasing " +
                    $"(first found: {nonMonotonicX}).");
            }

            return !HasErrors;
        }
        
        /// <summary>
        /// Check if a value is already defined for a given X value
        /// </summary>
        /// <param name="dataPoints">The list of data points to check</param>
        private bool DataPointsHasDuplicatePointForSameX(IReadOnlyCollection<(int x, int y)> dataPoints, out int? duplicateX) 
        {
            var duplicateXValue = dataPoints?.GroupBy(p => p.x)
                .FirstOrDefault(values => values.Count() > 1);
            if (duplicateXValue is not null)
            {
                duplicateX = duplicateXValue.Key;
                return true;
            }
            duplicateX = null;
            return false;
        }
        
        /// <summary>
        /// Check if the X-values are monotonically increasing 
        /// </summary>
        private bool AllDataPointsAreStrictlyMonotonicallyIncreasing(out int? nonMonotonicX)
        {
            var previousX = int.MinValue;

            foreach (var (x, _) in DataPoints)
            {
                if (x <= previousX)
                {
                    nonMonotonicX =  x;
                    return false;
                }

                previousX = x;
            }

            nonMonotonicX = null;
            return true;
        }
        
        internal float CalculateStepwiseLinearConversionOperatorInputFactor()
        {
            var inputConnector = InputConnectors[0];
            var inputUnit = inputConnector.Unit;
            var inputUnitLink = inputConnector.ConnectedTo?.Source.Unit;
            var inputFactor = 1;
            var inputFactorDivisor = 1;
            if (inputUnitLink is not null && 
                inputUnitLink != inputUnit)
            {
                var scalingFactor = Calculation.CalculateScalingFactor(inputUnit, inputUnitLink);
                var scalingOffset = Calculation.CalculateScalingOffset(inputUnit, inputUnitLink);
                Calculation.CalculateReducedCrossMultipliedTerms(scalingFactor, scalingOffset, out inputFactor, out _, out inputFactorDivisor);
            }
            return (float)inputFactor/inputFactorDivisor;
        }
        
        internal IReadOnlyCollection<(int x, int y)> GetUnitScaledDataPoints()
        {
            var retval = new List<(int x, int y)>();
            var unitScalingFactor = CalculateStepwiseLinearConversionOperatorInputFactor();
            foreach (var (xValue, yValue) in DataPoints)
            {
                var unitScaledX = (int)(xValue * unitScalingFactor);
                retval.Add((unitScaledX, yValue));
            }
            return retval;
        }
    }
}
