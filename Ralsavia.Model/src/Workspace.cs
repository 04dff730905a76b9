/*
 * Base store for the schematics of one model, keyed by unique id, with a second index from each
 * connector to the connection attached to it. Adding or removing a connection keeps both indexes
 * in step. ConvertTo copies every schematic into another workspace, using the converter that the
 * target supplies, in a fixed order: schemas, connectors, nodes, then connections.
 */
using Ralsavia.Model.Implementation;
using Ralsavia.Model.Schematics;
using Ixrano.Units;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralsavia.Model
{
    public abstract class Workspace
    {
        #region Belongings
        /// <summary>
        /// Primary index; the keys are each schematic's UniqueId and must be distinct.
        /// </summary>
        private readonly Dictionary<Guid, ISchematic> _schematics = new Dictionary<Guid, ISchematic>();
        /// <summary>
        /// Both the source and the target connector of a connection map to it, so a connector can
        /// take part in only one connection here.
        /// </summary>
        private readonly Dictionary<IConnector, IConnection> _connections = new Dictionary<IConnector, IConnection>();
        #endregion

        #region Constructors
        protected Workspace(IVersionInfo version, UnitSystem unitSystem)
        {
            VersionInfo = version;
            UnitSystem = unitSystem;
        }
        #endregion

        #region Properties
        public UnitSystem UnitSystem { get; }
        public IVersionInfo VersionInfo { get; }
        public IEnumerable<ISchematic> Schematics => _schematics.Values;
        public IEnumerable<ISchema> Schemas => Schematics.OfType<ISchema>();
        #endregion
        #region Methods

        #region Owns or has you ID,  get you from me
        /// <summary>
        /// Returns default for a null or unknown id. A known id whose schematic is not a T throws
        /// InvalidCastException from the cast.
        /// </summary>
        public T GetSchematic<T>(Guid? uniqueId) where T : ISchematic => uniqueId.HasValue && _schematics.ContainsKey(uniqueId.Value) ? (T)_schematics[uniqueId.Value] : default;
        public ISchematic GetSchematic(Guid? uniqueId) => uniqueId.HasValue && _schematics.ContainsKey(uniqueId.Value) ? _schematics[uniqueId.Value] : default;
        /// <summary>
        /// A null schematic is ignored and returned as is. A repeated id makes Dictionary.Add
        /// throw, and so does a connection whose source or target already has one; in that second
        /// case the schematic itself has already been stored.
        /// </summary>
        internal T AddSchematic<T>(T schematic) where T : ISchematic
        {
            if (schematic != null)
            {
                _schematics.Add(schematic.UniqueId, schematic);
                if (schematic is IConnection connection)
                {
                    _connections.Add(connection.Source, connection);
                    _connections.Add(connection.Target, connection);
                }
                
            }

            return schematic;
        }
        internal bool HasSchematic(Guid? guid) => guid.HasValue && _schematics.ContainsKey(guid.Value);

        /// <summary>
        /// Returns false when the schematic is null or not stored; the connector entries are
        /// removed only when the schematic itself was removed.
        /// </summary>
        internal bool RemoveSchematic<T>(T schematic) where T : ISchematic
        {
            if (schematic != null && _schematics.Remove(schematic.UniqueId))
            {
                if (schematic is IConnection connection)
                {
                    _connections.Remove(connection.Source);
                    _connections.Remove(connection.Target);
                }
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes each schematic the schema lists and ignores the result of each removal.
        /// </summary>
        internal void RemoveSchematics(ISchema schema)
        {
            foreach (var schematic in schema.Schematics)
            {
                RemoveSchematic(schematic);
            }
        }

        internal IConnection GetConnection(Schematics.IConnector connector) => _connections.TryGetValue(connector, out var connection) ? connection : default;
        #endregion

        #region Virtual Methods
        /// <summary>
        /// The target builds the converter with this workspace as its source, so each id below is
        /// looked up here.
        /// </summary>
        public virtual void ConvertTo<TTargetWorkspace>(TTargetWorkspace targetWorkspace) where TTargetWorkspace : Workspace
        {
            ISchemaConverter converter = targetWorkspace.GetSchemaConverter(this);
            foreach (var schema in Schematics.OfType<ISchema>())
            {
                targetWorkspace.AddSchematic(converter.ConvertSchema(schema.UniqueId));
            }

            foreach (var connector in Schematics.OfType<IConnector>())
            {
                targetWorkspace.AddSchematic(converter.ConvertConnector(connector.UniqueId));
            }

            foreach (var node in Schematics.OfType<INode>())
            {
                targetWorkspace.AddSchematic(converter.ConvertNode(node.UniqueId));
            }

            foreach (var connection in Schematics.OfType<IConnection>())
            {
                targetWorkspace.AddSchematic(converter.ConvertConnection(connection.UniqueId));
            }
        }
        #endregion

        #region Abstract Methods
        public abstract ISchemaConverter GetSchemaConverter(Workspace source);
        #endregion
        #endregion
    }
}
