/*
 * Defines an operator that outputs a fixed integer Value on a single analogue output connector,
 * created with a dimensionless unit. SetUnitForOutputConnector changes that unit and asks a
 * connected destination to refresh. Verify reports an error when the database's BIC language
 * version is older than 1.2.0.0.
 */
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using s=Ixrano.Units;
using System;
using ur=Ixrano.Units.Repository;

namespace Obvavia.LanguageModel.Operators
{
    /// <summary>
    /// Constant operator
    /// Output is a analogue value that is specified in the text file
    /// </summary>
    class Constant : Operator, IConstant
    {
        private readonly Version _availableSinceBicLanguageVersion = new Version("1.2.0.0");

        /// <summary>
        /// Gets or sets the value of this constant
        /// </summary>
        public int Value { get; set; }

        void IConstant.SetUnitForOutputConnector(s.Interface.IUnit unit)
        {
            this.SetUnitForOutputConnector((s.Unit)unit);
        }

        /// <summary>
        /// For serialization
        /// </summary>
        public Constant() : this(0)
        {
        }

        public Constant(int value)
            : base("Constant", OperatorType.Constant)
        {
            Value = value;


            // Create constant analogue connector
            AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied, ur.UnitRepository.GetUnitSystem<ur.RalsaviaSI>().Dimensionless);
        }

        /// <summary>
        /// Replication constructor
        /// </summary>
        /// <param name="parentSchema">Parent schema</param>
        /// <param name="itemToReplicate">Item to replicate</param>
        private Constant(Schema parentSchema, Constant itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
            Value = itemToReplicate.Value;
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new Constant(parentSchema, this);
        }

        public void SetUnitForOutputConnector(s.Unit unit)
        {
            // Relies on the one output connector made by the constructor; Verify throws if there
            // is not exactly one.
            var oldConnector = OutputConnectors[0];
            // The check runs before null is replaced. Passing null while the unit is already
            // dimensionless therefore still assigns the unit and refreshes the destination.
            if (oldConnector.Unit == unit)
            {
                return;
            }
            unit = unit ?? ur.UnitRepository.GetUnitSystem<ur.RalsaviaSI>().Dimensionless;
            oldConnector.Unit = unit;
            if (oldConnector.IsConnected)
            {
                // The destination side of the connection recomputes its properties so the new unit
                // reaches it.
                oldConnector.ConnectedTo.Destination.UpdateConnectorProperties();
            }
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);

            if (OutputConnectors.Length != 1)
            {
                // A wrong connector count is thrown as an internal fault rather than recorded as a
                // language error.
                throw new InternalErrorException($"Found constant that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            var bicLanguageVersion = new Version(database.BicLanguageVersion);
            if (bicLanguageVersion < _availableSinceBicLanguageVersion)
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.ConstantsAreNotAvailableInCurrentBicLanguageVersion, "Constants are not available in current BIC language version.");
            }

            return !HasErrors;
        }
    }
}
