/*
 * Replays a tick-ordered list of time scenarios on a thread-pool timer, raising OnTick with each
 * scenario as the position advances and stopping at the last one. The position can also be set
 * directly through Tick or Scenario. Period and Speed are two views of one rate, and their setters
 * keep them consistent. Start reads Period, so set the rate before starting.
 */
using Ralsavia.Model.Simulation;
using Ixrano.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixrano.RALSAVIA.Logic
{
    public class ScenarioTimer : IDisposable
    {
        private readonly List<TimeScenario> _scenarios;
        private readonly Timer _timer;

        private long _period;
        private decimal _speed;
        private int _tick;
        private bool disposedValue;

        public event Action<TimeScenario> OnTick;

        public ScenarioTimer(IEnumerable<TimeScenario> scenarios, Measure tickSize)
        {
            TickSize = tickSize;
            // Sorted by Tick once, so list position follows time order.
            _scenarios = new List<TimeScenario>(scenarios.OrderBy(s => s.Tick));
            // Created disabled with infinite due time and period; nothing fires until Start.
            _timer = new Timer(OnTimer, null, -1, -1);
        }

        public IReadOnlyList<TimeScenario> Scenarios => _scenarios;

        public Measure TickSize { get; }

        public int TickCount => _scenarios.Count();

        public TimeScenario Scenario
        {
            get
            {
                var tick = _tick;
                // Positions past the end fall back to the last scenario.
                if (tick >= TickCount)
                {
                    return _scenarios.Last();
                }
                return _scenarios[tick];
            }
            // Uses the scenario's own Tick as the list position, so it goes through the same range
            // check and OnTick event as Tick.
            set => Tick = value.Tick;
        }

        public int Tick
        {
            get => _tick;
            set
            {
                if (value < 0 || value >= TickCount)
                {
                    throw new ArgumentOutOfRangeException();
                }

                int compare;
                do
                {
                    // Swaps in the new position atomically against concurrent timer callbacks,
                    // then raises OnTick for the requested position.
                    compare = _tick;
                }
                while (Interlocked.CompareExchange(ref _tick, value, compare) != compare);

                OnTick?.Invoke(_scenarios[value]);
            }
        }

        public long Period
        {
            get => _period;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(Period) + " must be non-negative");
                }
                _period = value;
                // Speed is tick size per period: a TickSize converting to 100 with Period 50 gives
                // Speed 2; Period 0 gives Speed 0.
                _speed = _period > 0 ? (decimal)TickSize / _period : 0;
            }
        }

        public decimal Speed
        {
            get => _speed;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(Speed) + " must be non-negative");
                }

                _speed = value;
                // Inverse of the Period setter: with that same TickSize, Speed 4 gives Period 25,
                // and any fraction is truncated.
                _period = _speed > 0 ? (long)((decimal)TickSize / _speed) : 0;
            }
        }

        public void Stop()
        {
            _timer.Change(-1, -1);
        }

        public void Start()
        {
            // Fires once immediately, then every Period milliseconds; with Period 0 the callback
            // runs just once.
            _timer.Change(0, Period);
        }

        private void OnTimer(object state)
        {
            int compare;
            do
            {
                compare = _tick;
                // Already at the last scenario, so the callback returns without advancing or
                // raising OnTick.
                if (compare >= _scenarios.Count - 1)
                {
                    return;
                }
            }
            while (Interlocked.CompareExchange(ref _tick, compare + 1, compare) != compare);

            // Just moved onto the last index, for example from 3 to 4 of 5 scenarios, so the timer
            // is stopped before the final OnTick.
            if (compare == _scenarios.Count - 2)
            {
                Stop();
            }

            OnTick?.Invoke(_scenarios[compare + 1]);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _timer.Dispose();
                }
                disposedValue = true;
            }
        }

        #region IDisposable Support
        public void Dispose()
        {
            Dispose(disposing: true);
        }
        #endregion
    }
}
