namespace Ixrano.Message
{
    /// <summary>
    /// Message byte order definitions.
    /// </summary>
    public enum ByteOrder
    {
        BigEndian,
        LittleEndian
    }
}
