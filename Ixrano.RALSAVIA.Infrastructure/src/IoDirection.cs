using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure
{
    /// <summary>
    /// The different directions for BIC nodes
    /// </summary>
    public enum IoDirection
    {
        Out,
        In,
    }
}
