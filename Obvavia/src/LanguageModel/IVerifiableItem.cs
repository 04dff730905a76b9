namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents an item that can be verified against a database.
    /// </summary>
    internal interface IVerifiableItem
    {
        /// <summary>
        /// Verifies this item.
        /// </summary>
        /// <param name="database">The database to verify against.</param>
        /// <param name="offlineUsage">Is true if only information from the local database is used.</param>
        /// <returns>A boolean value indicating whether the item is error free.</returns>
        bool Verify(Database.Database database, bool offlineUsage);
    }
}
