/*
 * Holds the identity of one internal variable (an optional numeric Cid, a presentation name and a
 * signal name) together with the list of get/set items that belong to it. Each constructor sets
 * only the identifiers it is given and leaves the others null. Because property setters are
 * internal, other assemblies can read these values but not change them.
 */
using System.Collections.Generic;
using Obvavia.LanguageModel;

namespace Obvavia.InternalVariables
{
    /// <summary>
    /// This class represents an internal variable.
    /// It is created during configuration parse/load time.
    /// Only properties initialized during load are allowed; ex. ID, Name etc.
    /// </summary>
    public class InternalVariable
    {
        /// <summary>
        /// Every constructor creates this list, so it is never null. The private setter keeps the
        /// list instance fixed, but items can still be added to it.
        /// </summary>
        public List<IInternalVariableGetSet> VariableItems { get; private set; }

        public InternalVariable()
        {
            VariableItems = new List<IInternalVariableGetSet>();
        }

        public InternalVariable(string presentationName)
        {
            PresentationName = presentationName;
            VariableItems = new List<IInternalVariableGetSet>();
        }

        public InternalVariable(ushort cid)
        {
            Cid = cid;
            VariableItems = new List<IInternalVariableGetSet>();
        }

        public InternalVariable(string presentationName, string signalName)
        {
            PresentationName = presentationName;
            SignalName = signalName;
            VariableItems = new List<IInternalVariableGetSet>();
        }

        public InternalVariable(string presentationName, ushort cid)
        {
            Cid = cid;
            PresentationName = presentationName;
            VariableItems = new List<IInternalVariableGetSet>();
        }

        /// <summary>
        /// Null unless a constructor that takes a cid was used.
        /// </summary>
        public ushort? Cid { get; internal set; }

        public string PresentationName { get; internal set; }

        public string SignalName { get; internal set; }
    }
}
