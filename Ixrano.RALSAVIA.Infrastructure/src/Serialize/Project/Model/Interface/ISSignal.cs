namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    public interface ISSignal
    {
        /// <summary>
        /// Name of signal
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Alias of signal
        /// </summary>
        string Alias { get; }
    }
}
