using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure
{
    /// <summary>
    /// The different resistance ranges for BIC input nodes:
    /// High
    /// Low
    /// </summary>
    public enum ResistanceRange
    {
        High,
        Low
    };
}
