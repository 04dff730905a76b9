/*
 * Holds settable lists of Taldanex3 and Ralsavia data increment root paths, plus the PsmDatabase
 * and ReconfigDatabase strings.
 */
namespace Ixrano.Taldanex.UpdateFramework.Interface
{
    using System.Collections.Generic;

    public interface ITaldanex3IncrementInterpretation
    {
        List<string> Taldanex3DataIncrementRootPaths { get; set; }
        List<string> RalsaviaDataIncrementRootPaths { get; set; }
        string PsmDatabase { get; set; }
        string ReconfigDatabase { get; set; }
    }
}
