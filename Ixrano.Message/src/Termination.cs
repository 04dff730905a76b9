namespace Ixrano.Message
{
    /// <summary>
    /// Message termination definitions.
    /// </summary>
    public enum Termination
    {
        ValueZero,
        ValueFf,
        ValueZeroOrFf,
        EndOfMessage
    }
}
