namespace Ralsavia.Model
{
    /// <summary>
    /// Particular enum for a TimerGate referencing what type it is.
    /// </summary>
    public enum TimerType
    {
        Timer = 0,
        OnDelayTimer = 1,
        OffDelayTimer = 2
    }
}
