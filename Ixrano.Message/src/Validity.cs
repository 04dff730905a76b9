namespace Ixrano.Message
{
    /// <summary>
    /// Validity definitions.
    /// </summary>
    public enum Validity
    {
        Valid,
        NotValid,
        NotDefined,
        NotAvailable
    }
}
