/*
 * A simulation clock value, where Step counts ticks and MilliSecondsPerTick sets their length.
 * Time is the elapsed time those two give. Equality, hashing and all comparisons use Time alone,
 * so ticks with different tick lengths compare by elapsed time. The stepping operators keep the
 * tick length and build a new Tick from the changed step.
 */
using System;

namespace Ralsavia.Model.Simulation
{
    public struct Tick
          : IEquatable<Tick>
            , IComparable<Tick>
    {
        #region Public Constructors

        /// <summary>
        /// Time is computed once, here. With the default 10 ms, step 250 gives 2.5 seconds, and a
        /// negative step gives a negative Time.
        /// </summary>
        public Tick( long milliSecondsPerTick = 10 , long step = 0 )
        {
            MilliSecondsPerTick = milliSecondsPerTick;
            Step                = step;
            Time                = TimeSpan.FromMilliseconds(MilliSecondsPerTick * Step);
        }

        /// <summary>
        /// Time is copied as it is rather than computed again from the other two fields.
        /// </summary>
        public Tick( Tick other )
        {
            Step                = other.Step;
            Time                = other.Time;
            MilliSecondsPerTick = other.MilliSecondsPerTick;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Step 5 at 10 ms equals step 1 at 50 ms, because both have a Time of 50 ms, even though
        /// their fields differ.
        /// </summary>
        public bool   Equals( Tick other ) { return Time == other.Time; }
        public override bool Equals( object obj )
        {
            if ( obj is Tick tick )
            {
                return Equals( tick );
            }

            return false;
        }
        /// <summary>
        /// The hash comes from Time, matching Equals, so equal ticks land in the same hash bucket.
        /// </summary>
        public override int    GetHashCode() { return Time.GetHashCode(); }
        public          int    CompareTo( Tick other ) { return Time.CompareTo(other.Time); }

        #endregion

        #region Public Fields

        /// <summary>
        /// A default(Tick) has a tick length of 0, not 10, so adding steps to it leaves Time at
        /// zero.
        /// </summary>
        public readonly long MilliSecondsPerTick;

        public readonly long Step;

        public readonly TimeSpan Time;

        #endregion

        #region operators

        public static bool operator  <( Tick left , Tick right ) { return left .Time <  right.Time; }
        public static bool operator  >( Tick left , Tick right ) { return left .Time >  right.Time; }
        public static bool operator <=( Tick left , Tick right ) { return left .Time <= right.Time; }
        public static bool operator >=( Tick left , Tick right ) { return left .Time >= right.Time; }
        public static bool operator ==( Tick left , Tick right ) { return left .Time == right.Time; }
        public static bool operator !=( Tick left , Tick right ) { return left .Time != right.Time; }

        /// <summary>
        /// These overloads let callers compare a tick against a plain TimeSpan without building a
        /// Tick.
        /// </summary>
        public static bool operator <( Tick left , TimeSpan right ) { return left.Time < right; }
        public static bool operator >( Tick left , TimeSpan right ) { return left.Time  > right; }
        public static bool operator <=( Tick left , TimeSpan right ) { return left.Time <= right; }
        public static bool operator >=( Tick left , TimeSpan right ) => left.Time >= right;
        public static bool operator ==( Tick left        , TimeSpan right ) => left.Time == right;
        public static bool operator !=( Tick left        , TimeSpan right ) => left.Time != right;

        public static bool operator <( TimeSpan left , Tick right ) => left < right.Time;
        public static bool operator >( TimeSpan        left , Tick       right ) => left  > right.Time;
        public static bool operator <=( TimeSpan       left , Tick       right ) => left <= right.Time;
        public static bool operator >=( TimeSpan        left , Tick       right ) => left >= right.Time;
        public static bool operator ==( TimeSpan        left , Tick       right ) => left == right.Time;
        public static bool operator !=( TimeSpan        left , Tick       right ) => left != right.Time;

        /// <summary>
        /// For example, step 3 at 10 ms plus 2 gives step 5 with a Time of 50 ms. Subtracting below
        /// zero is allowed.
        /// </summary>
        public static Tick operator +( Tick left , long steps )
        {
            return new Tick(left.MilliSecondsPerTick, left.Step + steps);
        }

        public static Tick operator -( Tick left , long steps )
        {
            return new Tick(left.MilliSecondsPerTick, left.Step - steps);
        }

        /// <summary>
        /// The fields are readonly, so these operators return a new Tick and the caller's variable
        /// is reassigned.
        /// </summary>
        public static Tick operator ++( Tick tick ) { return new Tick(tick.MilliSecondsPerTick , tick.Step + 1); }
        public static Tick operator --( Tick tick ) { return new Tick(tick.MilliSecondsPerTick , tick.Step - 1); }

        #endregion
    }
}
