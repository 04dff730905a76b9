/*
 * Value key that pairs a byte id with a gate type. Two keys are equal only when both parts match,
 * and the hash comes from the same pair, so the key works in dictionaries and sets.
 */
using Enum = System.Enum;

namespace Ralsavia.Model
{

    public struct StateId : System.IEquatable<StateId>
    {
        public readonly byte Id;
        public readonly GateType Type;

        #region Constructors
        public StateId(byte id, GateType type)
        {
            Id = id;
            Type = type;
        }
        #endregion

        #region IEquatable<T>
        public bool Equals(StateId other) => Type == other.Type && Id == other.Id;
        #endregion
        #region Object Implementation
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            } else
            {
                if (obj is StateId other)
                {
                    return Equals(other);
                } else
                {
                    return false;
                }
            }
        }

        public override int GetHashCode() => (Type, Id).GetHashCode();
        /// <summary>
        /// Renders the Type name, a colon and the id, so id 7 ends in ":7".
        /// </summary>
        public override string ToString() => $"{Type}:{Id}";
        #endregion
    }
}
