namespace Ixrano.RALSAVIA.Infrastructure.Resource
{
    /// <summary>
    /// This interface specifies the user functions
    /// </summary>
    public interface IUserFunction
    {
        /// <summary>
        /// Name of the user function
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Marketing name
        /// </summary>
        string NamePresentation { get; }

        /// <summary>
        /// Purpose
        /// </summary>
        string Purpose { get; }

        /// <summary>
        /// Explanation of the User Function
        /// </summary>
        string Explanation { get; }
    }
}
