/*
 * Models an output pin whose input connectors take one of two shapes. The generic shape has one
 * implied digital-or-instrument connector. The analogue PWM shape has a duty-cycle connector and a
 * frequency connector with fixed units. The two IsTransformed properties recognise each shape from
 * the current connectors, and the Transform methods use them so that repeated calls do nothing.
 * Verify runs the base checks, enforces the connector count for the current shape, then runs an
 * overridable special-rules hook and the electrical-characteristic check. That check records a
 * language error when the chosen characteristic is not in the supported list.
 */
using System.Collections.Generic;
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Ixrano.Units;
using Ixrano.Units.Repository;

namespace Obvavia.LanguageModel.Outputs
{
    //**********************************************************************
    internal class OutputPin : Output, IOutputPin
    {
        //----------------------------------------------------------------------
        
        private readonly List<ElectricalCharacteristic> _supportedElectricalCharacteristics;

        /// <summary>
        /// This can be set freely; it is only checked against the supported list during Verify.
        /// </summary>
        public ElectricalCharacteristic ElectricalCharacteristic { get; set; }

        /// <summary>
        /// ToArray builds a new array on each read, so callers cannot change the stored list
        /// through it.
        /// </summary>
        public ElectricalCharacteristic[] SupportedElectricalCharacteristics =>
            _supportedElectricalCharacteristics.ToArray();

        /// <summary>
        /// These units are attached to the duty-cycle and frequency connectors added by the PWM
        /// transformation.
        /// </summary>
        private readonly Unit _dutyCycleUnit = UnitRepository.GetUnitSystem<RalsaviaSI>().HundredthOfAPercent;
        private readonly Unit _frequencyUnit = UnitRepository.GetUnitSystem<RalsaviaSI>().HundredthOfAHertz;

        /// <summary>
        /// Nothing happens if HasAnaloguePwmSupport returns false or the pin already has the PWM
        /// shape. Otherwise only the first connector is removed, then duty cycle and frequency are
        /// appended in that order. The shape check relies on that order.
        /// </summary>
        public void TransformToAnaloguePwmOutputPin()
        {
            if (!HasAnaloguePwmSupport())
            {
                return;
            }
            if (IsTransformedToAnaloguePwmOutputPin)
            {
                return;
            }

            RemoveConnectorInternal(InputConnectors[0]);

            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.DutyCycle, _dutyCycleUnit);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Frequency, _frequencyUnit);

            InputConnectorsUpdateStrategy = new NoUpdateStrategy();
        }

        /// <summary>
        /// Every existing connector is removed, whatever the current shape, before the single
        /// implied connector is added.
        /// </summary>
        public void TransformToGenericOutputPin()
        {
            if (IsTransformedToGenericOutputPin)
            {
                return;
            }

            foreach (var connector in InputConnectors)
            {
                RemoveConnectorInternal(connector);
            }

            AddInputConnectorInternal(PossibleSignalType.DigitalOrInstrument, ConnectorUsage.Implied);

            // The generic shape uses AssumePossibleProperties, while the PWM shape uses
            // NoUpdateStrategy.
            InputConnectorsUpdateStrategy = new AssumePossibleProperties();

        }

        /// <summary>
        /// The check depends on order: two analogue connectors with frequency first and duty cycle
        /// second do not count as the PWM shape.
        /// </summary>
        public bool IsTransformedToAnaloguePwmOutputPin => 
            InputConnectors.Length == 2 &&
            InputConnectors[0].SignalType == SignalType.Analogue &&
            InputConnectors[1].SignalType == SignalType.Analogue &&
            InputConnectors[0].ConnectorUsage == ConnectorUsage.DutyCycle && 
            InputConnectors[1].ConnectorUsage == ConnectorUsage.Frequency;
        public bool IsTransformedToGenericOutputPin =>
             InputConnectors.Length == 1 &&
             InputConnectors[0].ConnectorUsage == ConnectorUsage.Implied;

        public OutputPin(
            string itemName,
            PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations,
            ElectricalCharacteristic electricalCharacteristic,
            List<ElectricalCharacteristic> supportedElectricalCharacteristics)
           : base(itemName, possibleSignalType, signalRepresentations, OutputType.OutputPin, false)
        {
            ElectricalCharacteristic = electricalCharacteristic;
            _supportedElectricalCharacteristics = supportedElectricalCharacteristics;
            // Both constructors allow multiple pins.
            MultiplePinsAllowed = true;
        }

        protected OutputPin(
            Obvavia.LanguageModel.Schema parentSchema,
            OutputPin itemToReplicate) : base(parentSchema, itemToReplicate)
        {
            ElectricalCharacteristic = itemToReplicate.ElectricalCharacteristic;
            // The replica refers to the same supported-characteristics list object as the
            // original.
            _supportedElectricalCharacteristics = itemToReplicate._supportedElectricalCharacteristics;
            MultiplePinsAllowed = true;
        }

        public override Item ReplicateForSchema(Obvavia.LanguageModel.Schema parentSchema)
        {
            return new OutputPin(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // The base return value is not used. The result is read from HasErrors once all checks
            // have run.
            base.Verify(database, offlineUsage);

            // A pin with the PWM shape passes this step. Any other pin must have exactly one input
            // connector, or Verify throws an exception instead of recording a language error.
            if (IsTransformedToAnaloguePwmOutputPin)
            {
                if (InputConnectors.Length != 2)
                {
                    throw new InternalErrorException(
                        "Found analogue PWM output that did not have exactly two input connectors.");
                }
            }
            else if (InputConnectors.Length != 1)
            {
                throw new InternalErrorException(
                    "Found output that did not have exactly one input connector.");
            }

            CheckSpecialConnectionRules();
            CheckElectricalCharacteristic();

            return !HasErrors;
        }

        /// <summary>
        /// Empty here, so only subclasses add connection rules.
        /// </summary>
        protected virtual void CheckSpecialConnectionRules()
        {
        }

        /// <summary>
        /// Contains compares characteristics with their equality. With an empty supported list, the
        /// message ends with "Allowed characteristics: None".
        /// </summary>
        protected virtual void CheckElectricalCharacteristic()
        {
            if (_supportedElectricalCharacteristics.Contains(ElectricalCharacteristic))
            {
                return;
            }

            var errorMessage = $"The set electrical characteristic {ElectricalCharacteristic} is not supported for this OutputPin. " +
              "Allowed characteristics: " + (_supportedElectricalCharacteristics.Any() ?
                  string.Join(", ", _supportedElectricalCharacteristics) :
                  "None");
            AddCommonLanguageError(CommonBicLanguageErrorCodes.WrongElectricalCharacteristicForOutputPin, errorMessage);
        }
    }
}
