using System.Collections.Generic;

namespace Obvavia.Utilities
{
    /// <summary>
    /// Hands out register indexes to values: a value gets the lowest free index, and a freed index is
    /// used again. Remembers the highest number of registers in use at one time.
    /// </summary>
    internal class RegisterSet<T>
    {
        private readonly List<T> _registers = new List<T>();
        private readonly List<bool> _used = new List<bool>();

        public uint MaxNumberOfAllocatedRegisters { get; private set; }

        /// <summary>
        /// Allocates a register for the value; returns false (with its index) if it has one already.
        /// </summary>
        public bool AllocateRegister(T value, out uint index)
        {
            if (FindIndexOfRegister(value, out index))
            {
                return false;
            }

            var freeIndex = _used.IndexOf(false);
            if (freeIndex < 0)
            {
                _registers.Add(value);
                _used.Add(true);
                freeIndex = _registers.Count - 1;
            }
            else
            {
                _registers[freeIndex] = value;
                _used[freeIndex] = true;
            }

            index = (uint)freeIndex;
            if (index + 1 > MaxNumberOfAllocatedRegisters)
            {
                MaxNumberOfAllocatedRegisters = index + 1;
            }

            return true;
        }

        public bool FindIndexOfRegister(T value, out uint index)
        {
            for (var i = 0; i < _registers.Count; i++)
            {
                if (_used[i] && EqualityComparer<T>.Default.Equals(_registers[i], value))
                {
                    index = (uint)i;
                    return true;
                }
            }

            index = 0;
            return false;
        }

        public bool FreeRegister(T value)
        {
            if (!FindIndexOfRegister(value, out var index))
            {
                return false;
            }

            _used[(int)index] = false;
            _registers[(int)index] = default(T);
            return true;
        }

        public void Clear()
        {
            _registers.Clear();
            _used.Clear();
            MaxNumberOfAllocatedRegisters = 0;
        }
    }
}
