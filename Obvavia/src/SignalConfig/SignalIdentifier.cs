/*
 * Hands out 16-bit signal identifiers from two fixed ranges, one for digital and one for analogue
 * signals, and turns them into generated signal names. Each range is an IdSpace whose bool array
 * marks which slots are taken; allocation takes the lowest free slot, and deallocation frees a
 * slot for reuse. Any identifier below the analogue start is treated as digital.
 */
namespace Obvavia.SignalConfig
{
    using System;
    using System.Linq;

    internal class SignalIdentifierFactory
    {
        /// <summary>
        /// Digital ids run from 61952 to 62063 (112 slots), and analogue ids from 62112 to 62175
        /// (64 slots).
        /// </summary>
        private readonly IdSpace _digitalIdentifierSpace = new IdSpace(61952, 112, "GenericDigitalSignal");
        private readonly IdSpace _analogueIdentifierSpace = new IdSpace(62112, 64, "GenericAnalogueSignal");

        public Tuple<int, int> GetDigitalIdentifierSpace()
        {
            var start = _digitalIdentifierSpace.IdentifierStart;
            // The end is inclusive: 61952 + 112 - 1 = 62063.
            var end = _digitalIdentifierSpace.IdentifierStart + (ushort)_digitalIdentifierSpace.AllocatedIdentifiers.Length - 1;
            return Tuple.Create((int)start, end);
        }

        public int GetAvailableDigitalIdentifierSpace()
        {
            int available = 0;
            // Counts free digital slots only; the analogue space is not included.
            foreach (var id in _digitalIdentifierSpace.AllocatedIdentifiers.ToList())
            {
                if (id == false)
                {
                    ++available;
                }
            }

            return available;
        }

        public ushort AllocateAnalogueIdentifier()
        {
            return CreateIdentifier(_analogueIdentifierSpace);
        }

        public ushort AllocateDigitalIdentifier()
        {
            return CreateIdentifier(_digitalIdentifierSpace);
        }

        public ushort AllocateReplacedIdentifier(ushort originalIdentifier)
        {
            // Picks the space from the old identifier's value and allocates the lowest free id
            // there, which need not equal the old id.
            return CreateIdentifier(IdentifierToIdSpace(originalIdentifier));
        }

        /// <summary>
        /// IdSpace is a struct copied by value, but its array is shared, so marking a slot through
        /// any copy updates the factory's state.
        /// </summary>
        private struct IdSpace
        {
            public readonly ushort IdentifierStart;
            public readonly bool[] AllocatedIdentifiers;
            public readonly string SignalPrefix;

            public IdSpace(ushort identifierStart, int numberOfIdentifers, string signalPrefix)
            {
                IdentifierStart = identifierStart;
                SignalPrefix = signalPrefix;
                AllocatedIdentifiers = new bool[numberOfIdentifers];
            }
        }

        private static ushort CreateIdentifier(IdSpace idSpace)
        {
            // The scan goes from slot 0 upward, so freed low ids are handed out again before
            // higher ones.
            for (ushort i = 0; i < idSpace.AllocatedIdentifiers.Length; ++i)
            {
                if (!idSpace.AllocatedIdentifiers[i])
                {
                    idSpace.AllocatedIdentifiers[i] = true;
                    return (ushort)(idSpace.IdentifierStart + i);
                }
            }
            // Thrown when every slot in the chosen space is taken.
            throw new NotEnoughIdentifiersException();
        }

        public void AllocateIdentifier(ushort id)
        {
            var idSpace = IdentifierToIdSpace(id);
            var idIndex = (id - idSpace.IdentifierStart);
            // Marks a specific id as taken, so CreateIdentifier will skip it.
            idSpace.AllocatedIdentifiers[idIndex] = true;
        }

        public void DeallocateIdentifier(ushort id)
        {
            var idSpace = IdentifierToIdSpace(id);
            var idIndex = (id - idSpace.IdentifierStart);
            idSpace.AllocatedIdentifiers[idIndex] = false;
        }

        public string GetSignalNameForIdentifier(ushort id)
        {
            var idSpace = IdentifierToIdSpace(id);
            // Names are one-based: id 61952 gives GenericDigitalSignal1, and 62112 gives
            // GenericAnalogueSignal1.
            var idIndex = (id - idSpace.IdentifierStart + 1);
            return $"{idSpace.SignalPrefix}{idIndex}";
        }

        public int GetSignalNameSuffixForIdentifier(ushort id)
        {
            var idSpace = IdentifierToIdSpace(id);
            // Returns the same one-based number used in GetSignalNameForIdentifier, without the
            // prefix.
            return id - idSpace.IdentifierStart + 1;
        }

        public bool IsIdentifierAllocated(ushort id)
        {
            var idSpace = IdentifierToIdSpace(id);
            var idIndex = id - idSpace.IdentifierStart;
            return idSpace.AllocatedIdentifiers[idIndex];
        }

        private IdSpace IdentifierToIdSpace(ushort id)
        {
            // Only the analogue lower bound is checked, so every id from 62112 up counts as
            // analogue.
            return id >= _analogueIdentifierSpace.IdentifierStart
                ? _analogueIdentifierSpace
                : _digitalIdentifierSpace;
        }
    }

    public class NotEnoughIdentifiersException : Exception
    {
    }
}
