/*
 * Defines a diagram element whose connectors are edited directly, through explicit interface
 * members that forward to public methods calling the base class's internal add and remove helpers.
 * Verification runs the base checks first, then records the placeholder error and returns whether
 * HasErrors is clear.
 */
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel
{
    internal class PlaceholderLanguageItem : LanguageItem, IPlaceholderLanguageItem
    {
        #region IPlaceholderLanguageItem
        IConnector IPlaceholderLanguageItem.AddInputConnector()
        {
            return AddInputConnector();
        }

        bool IPlaceholderLanguageItem.RemoveInputConnector(IConnector connectorToRemove)
        {
            // The cast requires the argument to be a Connector; any other IConnector
            // implementation throws InvalidCastException.
            return RemoveInputConnector((Connector)connectorToRemove);
        }

        IConnector IPlaceholderLanguageItem.AddOutputConnector()
        {
            return AddOutputConnector();
        }

        bool IPlaceholderLanguageItem.RemoveOutputConnector(IConnector connectorToRemove)
        {
            return RemoveOutputConnector((Connector)connectorToRemove);
        }
        #endregion IPlaceholderLanguageItem

        /// <summary>
        /// No update strategies are supplied; connectors are managed through the add and remove
        /// methods below.
        /// </summary>
        public PlaceholderLanguageItem() : base("Placeholder", LanguageItemType.Placeholder, null, null)
        {

        }

        /// <summary>
        /// Used by ReplicateForSchema to build a copy belonging to parentSchema; the base
        /// constructor does the copying.
        /// </summary>
        protected PlaceholderLanguageItem(Schema parentSchema, PlaceholderLanguageItem itemToReplicate) : base(parentSchema, itemToReplicate)
        {

        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new PlaceholderLanguageItem(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // The base return value is discarded; the outcome is read from HasErrors after the
            // placeholder error is added.
            base.Verify(database, offlineUsage);

            AddCommonLanguageError(CommonBicLanguageErrorCodes.ItemIsPlaceholder, "The item is a placeholder item and must be replaced.");

            return !HasErrors;
        }

        public Connector AddInputConnector()
        {
            // Accepts any signal type with implied usage, the same arguments as
            // AddOutputConnector.
            return AddInputConnectorInternal(PossibleSignalType.Any, ConnectorUsage.Implied, null);
        }

        public bool RemoveInputConnector(Connector connectorToRemove)
        {
            // Both Remove methods delegate to the same helper and return its result unchanged.
            return RemoveConnectorInternal(connectorToRemove);
        }

        public Connector AddOutputConnector()
        {
            return AddOutputConnectorInternal(PossibleSignalType.Any, ConnectorUsage.Implied, null);
        }

        public bool RemoveOutputConnector(Connector connectorToRemove)
        {
            return RemoveConnectorInternal(connectorToRemove);
        }
    }
}
