/*
 * A boolean signal whose equality compares only Value, ignoring id, flank and error, and whose
 * conversions to bool and int rethrow a stored Error.
 */
using Ixrano.Units.Interface;
using System;

namespace Ralsavia.Model.Simulation
{
    public class DigitalSignal : Signal<bool>
    {
        internal DigitalSignal(DigitalSignal signal)
            : base(signal) { }
        internal DigitalSignal(Guid id, bool value, Fraction flank, bool polled = false)
            : base(id, value, flank, polled) { }
        internal DigitalSignal(Guid id, Exception ex)
            : base(id, ex) { }

        public override bool Equals(object obj)
        {
            return obj is DigitalSignal signal
                   && this == signal;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public static bool operator ==(DigitalSignal s1, DigitalSignal s2)
        {
            if (s1 is null && s2 is null) return true;
            if (s1 is null || s2 is null) return false;

            // Unlike the conversions, this reads Value directly, so comparing signals that carry
            // an Error does not throw.
            return s1.Value == s2.Value;
        }

        public static bool operator !=(DigitalSignal s1, DigitalSignal s2)
        {
            if (s1 is null && s2 is null) return false;
            if (s1 is null || s2 is null) return true;

            return !(s1.Value == s2.Value);
        }

        public static implicit operator bool(DigitalSignal signal)
        {
            if (signal.Error != null)
            {
                throw signal.Error;
            }

            return signal.Value;
        }

        public static explicit operator int(DigitalSignal signal)
        {
            if (signal.Error != null)
            {
                throw signal.Error;
            }

            // Convert.ToInt32 maps true to 1 and false to 0.
            return Convert.ToInt32(signal.Value);
        }
    }
}
