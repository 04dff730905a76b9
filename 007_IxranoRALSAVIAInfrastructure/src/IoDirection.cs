using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure
{
    /// <summary>
    /// The different directions for BIC nodes
    /// </summary>
    [ExcludeFromCodeCoverage]
    public enum IoDirection
    {
        Out,
        In,
    }
}
