namespace Ixrano.RALSAVIA.Infrastructure.Configuration
{
    /// <summary>
    /// Interface of the configuration object
    /// </summary>
    public interface IConfigurationGlobal
    {
        /// <summary>
        /// Language 
        /// </summary>
        string RalsaviaLanguage { get; set; }
    }
}
