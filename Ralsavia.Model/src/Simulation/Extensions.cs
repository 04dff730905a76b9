/*
 * Builds simulation signals and scenarios from schema elements. Scenario conversions index a
 * schema state's signals and states by Id. The untyped overloads switch on the runtime kind of
 * connector, connection or gate and pass on to typed overloads with a zero or false value. The
 * typed overloads record the change from a previous value, and each signal carries the UniqueId of
 * the connection or gate it belongs to.
 */
namespace Ralsavia.Model.Simulation
{
    using System;
    using System.Linq;
    using Ralsavia.Model.Schematics;
    using Ralsavia.Model.Schematics.Simulation;
    using Ralsavia.Model.Simulation.Algorithms;
    using Ixrano.Units;
    using Ixrano.Units.Interface;

    /// <summary>
    /// This class contains methods to manipulate simulation signals.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// This method checks if a signal has an error.
        /// </summary>
        /// <param name="signal">Simulation signal</param>
        /// <returns>True if a signal has an error, else false</returns>
        public static bool HasError(this ISignal signal)
        {
            // A signal counts as failed purely by having a non-null Error, whatever value it
            // carries.
            return signal.Error != null;
        }

        /// <summary>
        /// This method creates a scenario from the schema state.
        /// </summary>
        /// <param name="state">Schema state</param>
        /// <returns>Scenario with initial states</returns>
        public static Scenario ToScenario(this SchemaState state)
        {
            // ToDictionary throws on a duplicate Id, so each signal and each state must have a
            // distinct Id within the schema state.
            return new Scenario(
                state.Signals.ToDictionary(x => x.Id),
                state.States.ToDictionary(x => x.Id)
            );
        }

        /// <summary>
        /// This method creates a time scenario from the schema state.
        /// </summary>
        /// <param name="state">Schema state</param>
        /// <param name="time">Time in to the scenario</param>
        /// <param name="tick">Current tick</param>
        /// <returns>Scenario with initial states</returns>
        public static TimeScenario ToScenario(this SchemaState state, TimeSpan time, int tick)
        {
            // Same indexing as the plain scenario, plus the elapsed time and tick count, which are
            // passed through unchanged.
            return new TimeScenario(
                state.Signals.ToDictionary(x => x.Id),
                state.States.ToDictionary(x => x.Id),
                time,
                tick
            );
        }

        /// <summary>
        /// Wraps an exception in a signal for the connector's connection: an analog signal keeps
        /// the connector's unit and a digital one needs none; any other connector type throws.
        /// </summary>
        public static ISignal CreateSignal(this IConnector connector, Exception ex)
        {
            switch (connector)
            {
                case AnalogConnector analogConnector:
                    return new AnalogSignal(connector.Connection.UniqueId, ex, analogConnector.Unit);
                case DigitalConnector digitalConnector:
                    return new DigitalSignal(connector.Connection.UniqueId, ex);
                default:
                    throw new Exception("We cannot get here");
            }
        }

        /// <summary>
        /// Gives a resting signal: zero in the connector's unit, or false. No last value is passed,
        /// so the change is zero, and a connector without a connection yields null.
        /// </summary>
        public static ISignal CreateSignal(this IConnector connector)
        {
            switch (connector)
            {
                case AnalogConnector analogConnector:
                    return analogConnector.CreateSignal(analogConnector.Unit.Zero);
                case DigitalConnector digitalConnector:
                    return digitalConnector.CreateSignal(false);
                default:
                    throw new Exception("We cannot get here");
            }
        }

        /// <summary>
        /// Analog connections take their zero from the unit of their Source, as connections carry
        /// no unit of their own here.
        /// </summary>
        public static ISignal CreateSignal(this IConnection connection)
        {
            switch (connection)
            {
                case Connection<AnalogSignal> analogConnection:
                    return analogConnection.CreateSignal(analogConnection.Source.Unit.Zero);
                case Connection<DigitalSignal> digitalConnection:
                    return digitalConnection.CreateSignal(false);
                default:
                    throw new Exception("We cannot get here");
            }
        }

        /// <summary>
        /// Resting signal for a stateful gate, keyed by the gate's own UniqueId rather than a
        /// connection's.
        /// </summary>
        public static ISignal CreateSignal(this IStatefulGate gate)
        {
            switch (gate)
            {
                case StatefulGate<AnalogSignal> analogGate:
                    return analogGate.CreateSignal(analogGate.Unit.Zero);
                case StatefulGate<DigitalSignal> digitalGate:
                    return digitalGate.CreateSignal(false);
                default:
                    throw new Exception("We cannot get here");
            }
        }

        /// <summary>
        /// A null value becomes zero in the connector's unit, and a missing lastValue makes the
        /// change zero. For example, value 5 V with lastValue 3 V gives a change of 2 V, and value
        /// 5 V with no lastValue gives 0 V. The signal is never marked as polled.
        /// </summary>
        public static AnalogSignal CreateSignal(this Connector<AnalogSignal> connector, Measure value, Measure lastValue = default)
        {
            if(connector.Connection == null)
            {
                return null;
            }

            var checkValue = value ?? connector.Unit.Zero;
            var diff = checkValue - (lastValue ?? checkValue);
            return new AnalogSignal(connector.Connection.UniqueId, value: checkValue, diff, false);
        }

        public static AnalogSignal CreateSignal(this Connection<AnalogSignal> connection, Measure value, Measure lastValue = default)
        {
            if (connection == null)
            {
                return null;
            }

            // Same rules as the connector overload, but the unit comes from the connection's
            // Source, and only a null connection yields null.
            var checkValue = value ?? connection.Source.Unit.Zero;
            var diff = checkValue - (lastValue ?? checkValue);
            return new AnalogSignal(connection.UniqueId, value: checkValue, diff, false);
        }

        public static DigitalSignal CreateSignal(this Connector<DigitalSignal> connector, bool value, bool? lastValue = default)
        {
            if (connector.Connection == null)
            {
                return null;
            }

            // The change is the difference of the bits, so it is 1 for false to true, -1 for true
            // to false, and 0 when nothing changed or lastValue is null.
            var diff = Convert.ToInt32(value) - Convert.ToInt32(lastValue ?? value);
            return new DigitalSignal(connector.Connection.UniqueId, value: value, diff, false);
        }

        public static DigitalSignal CreateSignal(this Connection<DigitalSignal> connection, bool value, bool? lastValue = default)
        {
            if (connection == null)
            {
                return null;
            }

            // Same edge arithmetic as the connector overload, keyed by the connection's own
            // UniqueId.
            var diff = Convert.ToInt32(value) - Convert.ToInt32(lastValue ?? value);
            return new DigitalSignal(connection.UniqueId, value: value, diff, false);
        }

        public static AnalogSignal CreateSignal(this StatefulGate<AnalogSignal> gate, Measure value, Measure lastValue = default, bool polled = false)
        {
            // Unlike the connector and connection overloads, the gate overloads let the caller set
            // the polled flag.
            if (gate == null) return null;
            var checkValue = value ?? gate.Unit.Zero;
            var diff = checkValue - (lastValue ?? checkValue);
            return new AnalogSignal(gate.UniqueId, value: checkValue, diff, polled);
        }

        public static DigitalSignal CreateSignal(this StatefulGate<DigitalSignal> gate, bool value, bool? lastValue = null, bool polled = false)
        {
            if (gate == null) return null;
            // Rising edge is 1, falling edge is -1, and a missing lastValue gives 0.
            var diff = Convert.ToInt32(value) - Convert.ToInt32(lastValue ?? value);
            return new DigitalSignal(gate.UniqueId, value: value, diff, polled);
        }
    }
}
