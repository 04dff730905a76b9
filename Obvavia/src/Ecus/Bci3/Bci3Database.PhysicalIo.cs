using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Database;
using Obvavia.Ecus.Bci3.Inputs;
using Obvavia.Ecus.Bci3.Outputs;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Outputs;
using Ixrano.Units;

namespace Obvavia.Ecus.Bci3
{
    /// <summary>
    /// BCI 3 Physical IO
    /// </summary>
    internal partial class Bci3Database : EcuDatabase
    {

        /// <summary>
        /// Add a group id between the pin or signals in the IO array
        /// </summary>
        /// <param name="ios"></param>
        private void AddPhysicalIOGroup(params InputOutput[] ios)
        {
            var groupId = Guid.NewGuid();
            foreach (var io in ios)
            {
                io.GroupId = groupId;
            }
        }

        private static readonly Version VersionWithAnaloguePwmSupport = new Version("1.2.0.0");

        /// <summary>
        /// Add a digital input pin with given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        /// <param name="switchActivation"></param>
        private DigitalInputPin AddDigitalInputPin(string name, uint identifier, SwitchActivation switchActivation)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Digital),
            };

            var pin = new DigitalInputPin(name, switchActivation, signalRepresentations);
            AddInput(pin);
            return pin;
        }

        /// <summary>
        /// Add an analogue input pin with given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        /// <param name="unit"></param>
        private AnalogueInputPin AddAnalogueInputPin(string name, uint identifier, Unit unit = null)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Analogue),
            };

            var pin = new AnalogueInputPin(name, signalRepresentations, unit);
            AddInput(pin);
            return pin;
        }

        /// <summary>
        /// Add a input resistance pin with the given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        /// <param name="resistanceRange"></param>
        /// <param name="unit"></param>
        private ResistanceInputPin AddResistanceInputPin(string name, uint identifier, ResistanceRange resistanceRange, Unit unit = null)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Analogue),
            };

            var pin = new ResistanceInputPin(name, resistanceRange, signalRepresentations, unit);
            AddInput(pin);
            return pin;
        }

        /// <summary>
        /// Add a potentiometer input pin with given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        private PotentiometerInputPin AddPotentiometerInputPin(string name, uint identifier)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Potentiometer),
            };

            var pin = new PotentiometerInputPin(name, signalRepresentations);
            AddInput(pin);
            return pin;
        }

        /// <summary>
        /// Add a information signal with given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        /// <param name="possibleSignalType"></param>
        /// <param name="unit"></param>
        private void AddInformationSignal(string name, uint identifier, PossibleSignalType possibleSignalType, Unit unit = null)
        {
            List<SignalRepresentation> signalRepresentations;
            if (possibleSignalType == PossibleSignalType.Digital)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Digital),
                };
            }
            else if (possibleSignalType == PossibleSignalType.Instrument)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Instrument),
                };
            }
            else if (possibleSignalType == PossibleSignalType.Analogue)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Analogue),
                };
            }
            else
            {
                throw new EcuDatabaseException("Unsupported usage of database function!");
            }

            AddInput(new InformationSignal(name, possibleSignalType, signalRepresentations, unit));
        }

        /// <summary>
        /// Add a distance counter information signal input with the given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        /// <param name="unit"></param>
        private void AddDistanceCounter(string name, uint identifier, Unit unit)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Instrument),
            };

            AddInput(new DistanceCounter(name, PossibleSignalType.Instrument, signalRepresentations, unit));
        }

        /// <summary>
        /// Add a vehicle speed information signal input with the given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        /// <param name="unit"></param>
        private void AddVehicleSpeed(string name, uint identifier, Unit unit)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Instrument),
            };

            AddInput(new VehicleSpeed(name, PossibleSignalType.Instrument, signalRepresentations, unit));
        }

        /// <summary>
        /// Add a engine speed information signal input with the given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        /// <param name="unit"></param>
        private void AddEngineSpeed(string name, uint identifier, Unit unit)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(name, identifier, SignalRepresentationType.Instrument),
            };

            AddInput(new EngineSpeed(name, PossibleSignalType.Instrument, signalRepresentations, unit));
        }

        /// <summary>
        /// Add a control signal with the given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        /// <param name="possibleSignalType"></param>
        /// <param name="unit"></param>
        private void AddControlSignal(string name, uint identifier, PossibleSignalType possibleSignalType, Unit unit = null)
        {
            List<SignalRepresentation> signalRepresentations;
            if (possibleSignalType == PossibleSignalType.Digital)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Digital),
                };
            }
            else if (possibleSignalType == PossibleSignalType.Potentiometer)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Potentiometer),
                };
            }
            else if (possibleSignalType == PossibleSignalType.Analogue)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Analogue),
                };
            }
            else
            {
                throw new EcuDatabaseException("Unsupported usage of database function!");
            }

            AddOutput(new ControlSignal(name, possibleSignalType, signalRepresentations, false, unit));
        }

        /// <summary>
        /// Add a multiple control signal with the given parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="identifier"></param>
        /// <param name="possibleSignalType"></param>
        private void AddMultipleUseControlSignal(string name, uint identifier, PossibleSignalType possibleSignalType)
        {
            List<SignalRepresentation> signalRepresentations;
            if (possibleSignalType == PossibleSignalType.Digital)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Digital),
                };
            }
            else if (possibleSignalType == PossibleSignalType.Potentiometer)
            {
                signalRepresentations = new List<SignalRepresentation>
                {
                    new SignalRepresentation(name, identifier, SignalRepresentationType.Potentiometer),
                };
            }
            else
            {
                throw new EcuDatabaseException("Unsupported usage of database function!");
            }

            AddOutput(new ControlSignal(name, possibleSignalType, signalRepresentations, true, null));
        }

        /// <summary>
        /// Add a master or bus digital or intrumnent output pin with the given parameters with high and low side drivers
        /// </summary>
        /// <param name="name"></param>
        /// <param name="digitalSignalRepresentationName"></param>
        /// <param name="digitalSignalRepresentationIdentifier"></param>
        /// <param name="analogueFrequencySignalRepresentationName"></param>
        /// <param name="analogueFrequencySignalRepresentationIdentifier"></param>
        /// <param name="analogueDutyCycleSignalRepresentationName"></param>
        /// <param name="analogueDutyCycleSignalRepresentationIdentifier"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddMasterOrBusDigitalOrInstrumentOutputPin(
            string name,
            string digitalSignalRepresentationName,
            uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName,
            uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName,
            uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle),
            };

            AddMasterOrBusOutputPin(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Add a master or bus digital or intrumnent output pin with the given parameters that supports analogue pwm also
        /// </summary>
        /// <param name="name"></param>
        /// <param name="digitalSignalRepresentationName"></param>
        /// <param name="digitalSignalRepresentationIdentifier"></param>
        /// <param name="analogueFrequencySignalRepresentationName"></param>
        /// <param name="analogueFrequencySignalRepresentationIdentifier"></param>
        /// <param name="analogueDutyCycleSignalRepresentationName"></param>
        /// <param name="analogueDutyCycleSignalRepresentationIdentifier"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddMasterOrBusDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
            string name,
            string digitalSignalRepresentationName,
            uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName,
            uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName,
            uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle),
            };

            if (_bicLanguageVersion >= VersionWithAnaloguePwmSupport)
            {
                signalRepresentations.Add(new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.AnaloguePwmFrequency));
                signalRepresentations.Add(new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.AnaloguePwmDutyCycle));
            }

            AddMasterOrBusOutputPin(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Add a master or bus output pin with the given parameters with high and low side drivers
        /// </summary>
        /// <param name="name"></param>
        /// <param name="possibleSignalType"></param>
        /// <param name="signalRepresentations"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddMasterOrBusOutputPin(string name, PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, ElectricalCharacteristic electricalCharacteristic)
        {
            if (signalRepresentations == null || !signalRepresentations.Any())
            {
                throw new EcuDatabaseException("Can't add master or bus output pin to the database without any signal representations.");
            }

            AddOutput(new OutputPin(name, possibleSignalType, signalRepresentations, electricalCharacteristic, new List<ElectricalCharacteristic> { ElectricalCharacteristic.HighSide, ElectricalCharacteristic.LowSide }));
        }

        /// <summary>
        /// Add an expansion digital or intrumnent output pin with the given parameter with only high side driver support
        /// </summary>
        /// <param name="name"></param>
        /// <param name="digitalSignalRepresentationName"></param>
        /// <param name="digitalSignalRepresentationIdentifier"></param>
        /// <param name="analogueFrequencySignalRepresentationName"></param>
        /// <param name="analogueFrequencySignalRepresentationIdentifier"></param>
        /// <param name="analogueDutyCycleSignalRepresentationName"></param>
        /// <param name="analogueDutyCycleSignalRepresentationIdentifier"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddExpansionDigitalOrInstrumentOutputPin(
            string name,
            string digitalSignalRepresentationName,
            uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName,
            uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName,
            uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle),
            };

            AddExpansionOutputPin(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Add an expansion digital or intrumnent output pin with the given parameter with only high side driver support and
        /// that sopports analogue pwm also
        /// </summary>
        /// <param name="name"></param>
        /// <param name="digitalSignalRepresentationName"></param>
        /// <param name="digitalSignalRepresentationIdentifier"></param>
        /// <param name="analogueFrequencySignalRepresentationName"></param>
        /// <param name="analogueFrequencySignalRepresentationIdentifier"></param>
        /// <param name="analogueDutyCycleSignalRepresentationName"></param>
        /// <param name="analogueDutyCycleSignalRepresentationIdentifier"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddExpansionDigitalOrInstrumentOutputPinWithAnaloguePwmSupport(
            string name,
            string digitalSignalRepresentationName,
            uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName,
            uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName,
            uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle),
            };

            if (_bicLanguageVersion >= VersionWithAnaloguePwmSupport)
            {
                signalRepresentations.Add(new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.AnaloguePwmFrequency));
                signalRepresentations.Add(new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.AnaloguePwmDutyCycle));
            }

            AddExpansionOutputPin(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Add an expansion output pin with the given parameter with only high side driver support
        /// </summary>
        /// <param name="name"></param>
        /// <param name="possibleSignalType"></param>
        /// <param name="signalRepresentations"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddExpansionOutputPin(string name, PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, ElectricalCharacteristic electricalCharacteristic)
        {
            if (signalRepresentations == null || !signalRepresentations.Any())
            {
                throw new EcuDatabaseException("Can't add expansion output pin to the database without any signal representations.");
            }

            AddOutput(new OutputPin(name, possibleSignalType, signalRepresentations, electricalCharacteristic, new List<ElectricalCharacteristic> { ElectricalCharacteristic.HighSide }));
        }

        /// <summary>
        /// Add an digital or intrumnent output pin 6 with the given parameter with high and low side drivers support
        /// </summary>
        /// <param name="name"></param>
        /// <param name="digitalSignalRepresentationName"></param>
        /// <param name="digitalSignalRepresentationIdentifier"></param>
        /// <param name="analogueFrequencySignalRepresentationName"></param>
        /// <param name="analogueFrequencySignalRepresentationIdentifier"></param>
        /// <param name="analogueDutyCycleSignalRepresentationName"></param>
        /// <param name="analogueDutyCycleSignalRepresentationIdentifier"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddDigitalOrInstrumentOutputPin6(
            string name,
            string digitalSignalRepresentationName,
            uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName,
            uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName,
            uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle),
            };

            AddOuputPin6(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Add an digital or intrumnent output pin 6 with the given parameter with high and low side drivers support and
        /// that sopports analogue pwm also
        /// </summary>
        /// <param name="name"></param>
        /// <param name="digitalSignalRepresentationName"></param>
        /// <param name="digitalSignalRepresentationIdentifier"></param>
        /// <param name="analogueFrequencySignalRepresentationName"></param>
        /// <param name="analogueFrequencySignalRepresentationIdentifier"></param>
        /// <param name="analogueDutyCycleSignalRepresentationName"></param>
        /// <param name="analogueDutyCycleSignalRepresentationIdentifier"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddDigitalOrInstrumentOutputPin6WithAnaloguePwmSupport(
            string name,
            string digitalSignalRepresentationName,
            uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName,
            uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName,
            uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle),
            };

            if (_bicLanguageVersion >= VersionWithAnaloguePwmSupport)
            {
                signalRepresentations.Add(new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.AnaloguePwmFrequency));
                signalRepresentations.Add(new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.AnaloguePwmDutyCycle));
            }

            AddOuputPin6(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic);
        }

        /// <summary>
        /// Add an output pin 6 with the given parameter with high and low side drivers support
        /// </summary>
        /// <param name="name"></param>
        /// <param name="possibleSignalType"></param>
        /// <param name="signalRepresentations"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddOuputPin6(string name, PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, ElectricalCharacteristic electricalCharacteristic)
        {
            if (signalRepresentations == null || !signalRepresentations.Any())
            {
                throw new EcuDatabaseException("Can't add expansion output pin to the database without any signal representations.");
            }

            AddOutput(new AnyOutputPin6(name, possibleSignalType, signalRepresentations, electricalCharacteristic));
        }

        /// <summary>
        /// Add an digital or intrumnent output pin 7 with the given parameter with high and low side drivers support
        /// </summary>
        /// <param name="name"></param>
        /// <param name="digitalSignalRepresentationName"></param>
        /// <param name="digitalSignalRepresentationIdentifier"></param>
        /// <param name="analogueFrequencySignalRepresentationName"></param>
        /// <param name="analogueFrequencySignalRepresentationIdentifier"></param>
        /// <param name="analogueDutyCycleSignalRepresentationName"></param>
        /// <param name="analogueDutyCycleSignalRepresentationIdentifier"></param>
        /// <param name="electricalCharacteristic"></param>
        private void AddDigitalOrInstrumentOutputPin7(
            string name,
            string digitalSignalRepresentationName,
            uint digitalSignalRepresentationIdentifier,
            string analogueFrequencySignalRepresentationName,
            uint analogueFrequencySignalRepresentationIdentifier,
            string analogueDutyCycleSignalRepresentationName,
            uint analogueDutyCycleSignalRepresentationIdentifier,
            ElectricalCharacteristic electricalCharacteristic)
        {
            var signalRepresentations = new List<SignalRepresentation>
            {
                new SignalRepresentation(digitalSignalRepresentationName, digitalSignalRepresentationIdentifier, SignalRepresentationType.Digital),
                new SignalRepresentation(analogueFrequencySignalRepresentationName, analogueFrequencySignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmFrequency),
                new SignalRepresentation(analogueDutyCycleSignalRepresentationName, analogueDutyCycleSignalRepresentationIdentifier, SignalRepresentationType.InstrumentPwmDutyCycle),
            };

            AddOutput(new AnyOutputPin7(name, PossibleSignalType.DigitalOrInstrument, signalRepresentations, electricalCharacteristic));
        }
    }
}
