/*
 * Holds a signal's name, its representation type and a numeric identifier. The identifier is
 * computed on first access and then cached, so it can be given directly or supplied by a function
 * that runs later.
 */
using System;

namespace Obvavia.LanguageModel
{
   //**********************************************************************

    internal class SignalRepresentation : ISignalRepresentation
    {
        //----------------------------------------------------------------------
        private readonly Lazy<uint> _identifierCreator;

        public string SignalName { get; }
        public SignalRepresentationType Type { get; }

        /// <summary>
        /// A fixed identifier is wrapped in a lambda, so both constructors share the lazy path.
        /// </summary>
        public SignalRepresentation(string signalName, uint identifier, SignalRepresentationType type)
         : this(signalName, () => identifier, type)
        { }

        public SignalRepresentation(string signalName, Func<uint> identifierCreator, SignalRepresentationType type)
        {
            SignalName = signalName;
            Type = type;
            // With the default Lazy mode, the creator runs at most once, even if several threads
            // read Identifier at once.
            _identifierCreator = new Lazy<uint>(identifierCreator);
        }

        public uint Identifier => _identifierCreator.Value;

        public override string ToString()
        {
            // X4 pads to at least four uppercase hex digits and never truncates. For example,
            // identifier 26 prints as "Digital: Name 0x001A".
            return $"{Type}: {SignalName} 0x{Identifier:X4}";
        }
    }
}
