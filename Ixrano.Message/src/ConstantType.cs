namespace Ixrano.Message
{
    /// <summary>
    /// Message constant type definitions.
    /// </summary>
    public enum ConstantType
    {
        Internal,
        Physical
    }
}
