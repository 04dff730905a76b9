using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure
{
    /// <summary>
    /// The different electrical characteristics for BIC output nodes:
    /// PushPull
    /// LowSide
    /// HighSide
    /// </summary>
    public enum ElectricalCharacteristics
    {
        PushPull = 0,
        LowSide = 1,
        HighSide = 2,
    }
}
