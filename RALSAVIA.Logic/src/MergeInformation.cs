using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Logic
{
    public class MergeInformation
    {
        public MergeInformation() : this(new Dictionary<string, string>())
        {
        }

        public MergeInformation(IReadOnlyDictionary<string, string> internalVariableSignalNames)
        {
            InternalVariableSignalNames = internalVariableSignalNames;
        }

        /// <summary>Per signal name of a merged internal variable, the signal name it got in this project.</summary>
        public IReadOnlyDictionary<string, string> InternalVariableSignalNames { get; }
    }
}
