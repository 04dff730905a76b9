namespace Ixrano.RALSAVIA.Infrastructure.Resource.IO
{
    /// <summary>
    /// Represents an IO service
    /// </summary>
    public interface IIoService
    {
        /// <summary>
        /// Name of the I/O service
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Presentation name of the IO service
        /// </summary>
        string NamePresentation { get; }
        /// <summary>
        /// Description of the IO service
        /// </summary>
        string Description { get; }
        /// <summary>
        /// Minimum value of the IO
        /// </summary>
        double MinValue { get; }
        /// <summary>
        /// Maximum value of the IO
        /// </summary>
        double MaxValue { get; }
        /// <summary>
        /// Resolution value of the IO
        /// </summary>
        double Resolution { get; }
        /// <summary>
        /// Command type of the IO
        /// </summary>
        CommandType CommandType { get; }
        /// <summary>
        /// Maximum time for an I/O service is Active/Allowed/Dominant. (In 100 ms  accuracy)
        /// </summary>
        double TimeLimit { get; }
        /// <summary>
        /// Is there only time limit for activated service
        /// </summary>
        bool HasTimeLimit { get; }
        /// <summary>
        /// Is sevice activation allowed when the service is activated
        /// </summary>
        bool AdjustableWhenActivated { get; }
    }
}
