namespace Ixrano.Message
{
    /// <summary>
    /// Message data type definitions.
    /// </summary>
    public enum DataType
    {
        Boolean,
        UInt32,
        Int32,
        Float32,
        Float64,
        ByteField,
        AsciiString
    }
}
