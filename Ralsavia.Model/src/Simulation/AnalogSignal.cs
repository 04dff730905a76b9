/*
 * An analog signal wraps a Measure value together with its Unit and can be used directly as a
 * number. Every conversion and operator first checks the stored Error and rethrows it instead of
 * producing a value, so arithmetic or comparison on a failed signal throws. Equality compares the
 * measured values only, not ids or flanks.
 */
using Ixrano.Units;
using Ixrano.Units.Interface;
using System;

namespace Ralsavia.Model.Simulation
{
    public class AnalogSignal : Signal<Measure>
    {
        internal AnalogSignal(AnalogSignal signal)
            : base(signal)
        {
            Unit = signal.Unit;
        }

        internal AnalogSignal(Guid id, Measure value, Fraction flank, bool polled = false) : base(id, value, flank, polled)
        {
            Unit = value.Unit;
        }

        /// <summary>
        /// An error signal has no value to take a unit from, so the unit is passed in explicitly.
        /// </summary>
        internal AnalogSignal(Guid id, Exception ex, Unit unit)
            : base(id, ex)
        {
            Unit = unit;
        }

        public Unit Unit { get; }

        public static implicit operator Measure(AnalogSignal signal)
        {
            if (signal.Error != null)
            {
                throw signal.Error;
            }

            return signal.Value;
        }

        public static explicit operator int(AnalogSignal signal)
        {
            if (signal.Error != null)
            {
                throw signal.Error;
            }

            return (int)signal.Value;
        }

        public static explicit operator double(AnalogSignal signal)
        {
            if (signal.Error != null)
            {
                throw signal.Error;
            }

            return (double)signal.Value;
        }

        /// <summary>
        /// Both operands pass through the implicit Measure conversion first, so an operand carrying
        /// an Error throws before any arithmetic, with s1 checked before s2.
        /// </summary>
        public static Measure operator +(AnalogSignal s1, AnalogSignal s2)
        {
            return (Measure)s1 + (Measure)s2;
        }

        public static Measure operator -(AnalogSignal s1, AnalogSignal s2)
        {
            return (Measure)s1 - (Measure)s2;
        }

        public static Measure operator *(AnalogSignal s1, AnalogSignal s2)
        {
            return (Measure)s1 * (Measure)s2;
        }

        public static Measure operator /(AnalogSignal s1, AnalogSignal s2)
        {
            return (Measure)s1 / (Measure)s2;
        }

        public static bool operator <(AnalogSignal s1, AnalogSignal s2)
        {
            return (Measure)s1 < (Measure)s2;
        }

        public static bool operator <=(AnalogSignal s1, AnalogSignal s2)
        {
            return (Measure)s1 <= (Measure)s2;
        }

        public static bool operator >(AnalogSignal s1, AnalogSignal s2)
        {
            return (Measure)s1 > (Measure)s2;
        }

        public static bool operator >=(AnalogSignal s1, AnalogSignal s2)
        {
            return (Measure)s1 >= (Measure)s2;
        }

        /// <summary>
        /// Equal only to another AnalogSignal whose Measure compares equal; like the == operator,
        /// this throws if either signal carries an Error.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is AnalogSignal signal
                   && this == signal;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Two nulls are equal and a single null is unequal; these cases are settled before the
        /// Measure conversion, which reads the signal's Error and would fail on null.
        /// </summary>
        public static bool operator ==(AnalogSignal s1, AnalogSignal s2)
        {
            if (s1 is null && s2 is null) return true;
            if (s1 is null || s2 is null) return false;

            return (Measure)s1 == (Measure)s2;
        }

        public static bool operator !=(AnalogSignal s1, AnalogSignal s2)
        {
            if (s1 is null && s2 is null) return false;
            if (s1 is null || s2 is null) return true;

            return (Measure)s1 != (Measure)s2;
        }
    }
}
