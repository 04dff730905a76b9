namespace Ixrano.Message
{
    /// <summary>
    /// Message limit types.
    /// </summary>
    public enum LimitType
    {
        Open,
        Closed,
        Infinite
    }
}
