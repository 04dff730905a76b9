/*
 * Holds the result of interpreting installed increments: data root folders for each of two data
 * kinds, plus the chosen PSM and reconfig database locations.
 */
using System.Collections.Generic;
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework.Update.Interpreter
{
    internal class Taldanex3IncrementInterpretation : ITaldanex3IncrementInterpretation
    {
        public List<string> Taldanex3DataIncrementRootPaths { get; set; }

        public List<string> RalsaviaDataIncrementRootPaths { get; set; }

        public string PsmDatabase { get; set; }

        public string ReconfigDatabase { get; set; }
    }
}
