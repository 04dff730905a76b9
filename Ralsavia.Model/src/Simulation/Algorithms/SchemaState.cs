/*
 * Holds the per-schema simulation values: signals on connections keyed by connection id, states of
 * stateful gates keyed by gate id, and an IsActive flag that is raised whenever a stored signal or
 * state has a nonzero flank. The typed SetSignal and SetState overloads read the previous value
 * for the same connection or gate, build a new signal through Extensions.CreateSignal, and either
 * store it or remove the entry when that call yields null. The simulator copies a state to take a
 * snapshot and later restores that snapshot with Reset. Lookups succeed only when a signal's Id
 * equals the UniqueId of its connection or gate.
 */
using System;
using System.Collections.Generic;
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Simulation;
using Ixrano.Units;
using Schema = Ralsavia.Model.Schematics.Simulation.Schema;

namespace Ralsavia.Model.Simulation.Algorithms
{
    public class SchemaState
    {
        /// <summary>
        /// Connection signals, stored under ISignal.Id; the GetSignal overloads query this
        /// dictionary with a connection's UniqueId.
        /// </summary>
        private readonly Dictionary<Guid, ISignal> _signals = new Dictionary<Guid, ISignal>();
        /// <summary>
        /// Gate states, stored under ISignal.Id and queried with IStatefulGate.UniqueId.
        /// </summary>
        private readonly Dictionary<Guid, ISignal> _states = new Dictionary<Guid, ISignal>();

        internal SchemaState(Schema schema)
        {
            Schema = schema;
        }

        /// <summary>
        /// Snapshot copy: the dictionaries are new, so later Set or Remove calls on either object
        /// leave the other unchanged, but the signal objects themselves are shared. IsActive is not
        /// copied and starts false.
        /// </summary>
        public SchemaState(SchemaState other)
        {
            Schema = other.Schema;
            _signals = new Dictionary<Guid, ISignal>(other._signals);
            _states = new Dictionary<Guid, ISignal>(other._states);
        }

        public Schema Schema { get; }

        public IEnumerable<ISignal> Signals => _signals.Values;

        public IEnumerable<ISignal> States => _states.Values;

        /// <summary>
        /// Only ever raised by SetSignal and SetState, and never lowered by them or by Reset, so a
        /// caller has to clear it.
        /// </summary>
        public bool IsActive { get; set; }

        public void Reset()
        {
            _signals.Clear();
            _states.Clear();
        }

        /// <summary>
        /// Replaces all contents; Dictionary.Add throws ArgumentException if two signals or two
        /// states share an Id, leaving this state partly filled.
        /// </summary>
        public void Reset(IEnumerable<ISignal> signals, IEnumerable<ISignal> states)
        {
            _signals.Clear();
            _states.Clear();

            foreach (ISignal signal in signals)
            {
                _signals.Add(signal.Id, signal);
            }

            foreach (ISignal state in states)
            {
                _states.Add(state.Id, state);
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the connection has no stored signal.
        /// </summary>
        public ISignal GetSignal(Guid connectionId)
        {
            if (!_signals.TryGetValue(connectionId, out var signal))
            {
                return null;
            }

            return signal;
        }

        public ISignal GetSignal(IConnection connection)
        {
            if (!_signals.TryGetValue(connection.UniqueId, out var signal))
            {
                return null;
            }

            return signal;
        }

        public ISignal GetSignal(IConnector connector)
        {
            if (!_signals.TryGetValue(connector.Connection.UniqueId, out var signal))
            {
                return null;
            }

            return signal;
        }

        public ISignal GetState(IStatefulGate gate)
        {
            if (!_states.TryGetValue(gate.UniqueId, out var state))
            {
                return null;
            }

            return state;
        }

        public void SetSignal(ISignal signal)
        {
            _signals[signal.Id] = signal;
            // The compound OR keeps IsActive true once any change was seen; for example, a flank
            // of 0 stored after a flank of 1 leaves it true.
            IsActive |= signal.Flank != 0;
        }

        public bool RemoveSignal(IConnection connection)
        {
            return _signals.Remove(connection.UniqueId);
        }

        public void SetState(ISignal state)
        {
            _states[state.Id] = state;
            IsActive |= state.Flank != 0;
        }

        public bool RemoveState(IStatefulGate gate)
        {
            return _states.Remove(gate.UniqueId);
        }

        /// <summary>
        /// The previous value, or null when nothing is stored, is passed to CreateSignal; a null
        /// result removes the connection's entry, so a later GetSignal returns null for it.
        /// </summary>
        public AnalogSignal SetSignal(AnalogConnector connector, Measure value)
        {
            var signal = Extensions.CreateSignal(connector, value, GetSignal<AnalogSignal>(connector)?.Value);
            if (signal != null)
            {
                SetSignal(signal);
            }
            else
            {
                RemoveSignal(connector.Connection);
            }
            return signal;
        }

        public AnalogSignal SetSignal(Connection<AnalogSignal> connection, Measure value)
        {
            var signal = Extensions.CreateSignal(connection, value, GetSignal<AnalogSignal>(connection)?.Value);
            if (signal != null)
            {
                SetSignal(signal);
            }
            else
            {
                RemoveSignal(connection);
            }
            return signal;
        }

        public DigitalSignal SetSignal(DigitalConnector connector, bool value)
        {
            var signal = Extensions.CreateSignal(connector, value, GetSignal<DigitalSignal>(connector)?.Value);
            if (signal != null)
            {
                SetSignal(signal);
            }
            else
            {
                RemoveSignal(connector.Connection);
            }
            return signal;
        }

        public DigitalSignal SetSignal(Connection<DigitalSignal> connection, bool value)
        {
            var signal = Extensions.CreateSignal(connection, value, GetSignal<DigitalSignal>(connection)?.Value);
            if (signal != null)
            {
                SetSignal(signal);
            }
            else
            {
                RemoveSignal(connection);
            }
            return signal;
        }

        /// <summary>
        /// Same pattern for gate states; polled is forwarded unchanged to CreateSignal.
        /// </summary>
        public AnalogSignal SetState(StatefulGate<AnalogSignal> gate, Measure value, bool polled = false)
        {
            var signal = Extensions.CreateSignal(gate, value, GetState<AnalogSignal>(gate)?.Value, polled);
            if (signal != null)
            {
                SetState(signal);
            }
            else
            {
                RemoveState(gate);
            }
            return signal;
        }

        public DigitalSignal SetState(StatefulGate<DigitalSignal> gate, bool value, bool polled = false)
        {
            var signal = Extensions.CreateSignal(gate, value, GetState<DigitalSignal>(gate)?.Value, polled);
            if (signal != null)
            {
                SetState(signal);
            }
            else
            {
                RemoveState(gate);
            }
            return signal;
        }

        /// <summary>
        /// The cast throws InvalidCastException if the stored signal is of another signal type; a
        /// missing entry comes back as null for AnalogSignal or DigitalSignal.
        /// </summary>
        internal TSignal GetSignal<TSignal>(Connector<TSignal> connector) where TSignal : ISignal
        {
            return (TSignal)GetSignal(connector.Connection);
        }

        internal TSignal GetSignal<TSignal>(Connection<TSignal> connection) where TSignal : ISignal
        {
            return (TSignal)GetSignal((IConnection)connection);
        }

        internal TSignal GetState<TSignal>(StatefulGate<TSignal> gate) where TSignal : ISignal
        {
            return (TSignal)GetState((IStatefulGate)gate);
        }
    }
}
