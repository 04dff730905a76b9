namespace Ixrano.Message
{
    /// <summary>
    /// Message encoding scheme definitions.
    /// </summary>
    public enum Encoding
    {
        Default,
        SignMagnitude,
        OnesComplement,
        BcdPacked,
        BcdUnpacked
    }
}
