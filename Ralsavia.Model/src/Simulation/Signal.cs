/*
 * Signal values are fixed at construction by one of three constructors: a copy of another signal,
 * a normal reading with value, flank and polled flag, or an error result that has the default
 * value, zero flank and the given exception.
 */
using System;
using Ixrano.Units.Interface;

namespace Ralsavia.Model.Simulation
{
    public abstract class Signal<TValue> :
          ISignal
    {
        private readonly TValue _value;

        protected Signal(Signal<TValue> signal)
        {
            Id    = signal.Id;
            _value = signal.Value;
            Flank = signal.Flank;
            Error = signal.Error;
            Polled = signal.Polled;
        }

        protected Signal( Guid  id    ,
                          TValue value,
                          Fraction flank,
                          bool polled = false)
        {
            Id    = id;
            _value = value;
            Flank = flank;
            Error = null;

            Polled = polled;
        }

        /// <summary>
        /// Polled is never assigned here, so an error signal always reports false.
        /// </summary>
        protected Signal(Guid id, Exception ex)
        {
            Id    = id;
            _value = default;
            Flank = (Fraction)0;
            Error = ex;
        }

        public Guid Id { get; }

        public Exception Error { get; }

        public TValue    Value { get { return _value; } }

        public Fraction Flank { get; }

        public bool Polled { get; }

        public override string ToString() {  return Value.ToString(); }
    }
}
