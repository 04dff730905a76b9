/*
 * Keeps one shared registry of variable suppliers, keyed by a type string, and a register of named
 * stored conditions, and builds Condition objects bound to a PLC and the current LogHandler. The
 * single instance is created lazily under a static lock, and every read or write of the supplier
 * dictionary takes that same lock. Lookups return copies of the supplier lists, so callers can
 * iterate without holding the lock. A variable is resolved by asking the suppliers of its type in
 * registration order, and the first non-null answer wins. Stored conditions are handed to
 * StoredConditionRegister, which gets the LogHandler value current at registration time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrano.Taldanex.ConditionFramework.Evaluation;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.Infrastructure.Conditions;
using Ixrano.Taldanex.Infrastructure.Logging;

namespace Ixrano.Taldanex.ConditionFramework
{
    public class ConditionFactory
    {
        /// <summary>
        /// Created on first access to Instance and shared by every caller in the process
        /// afterwards.
        /// </summary>
        private static ConditionFactory _instance;

        /// <summary>
        /// Static, so one lock covers both singleton creation and all access to _supplierRegistry.
        /// </summary>
        private static readonly object CriticalSectionLock = new object();

        private readonly ISubscriptionHandler _subscriptionHandler;

        /// <summary>
        /// Each list keeps registration order, which decides which supplier answers first in
        /// GetVariable and in the variable nodes.
        /// </summary>
        private readonly Dictionary<string, List<IVariableSupplier>> _supplierRegistry =
            new Dictionary<string, List<IVariableSupplier>>();

        private readonly StoredConditionRegister _storedConditionRegister = new StoredConditionRegister();

        private ConditionFactory()
        {
            // The subscription handler is captured once, when the singleton is built, and
            // GetSubscriptionHandler returns that same object afterwards.
            _subscriptionHandler = SubscriptionHandler.Instance;
        }

        public static ConditionFactory Instance
        {
            get
            {
                lock (CriticalSectionLock)
                {
                    // The null check runs inside the lock, so two threads that arrive at once
                    // cannot both construct an instance.
                    return _instance ?? (_instance = new ConditionFactory());
                }
            }
        }

        /// <summary>
        /// Read on each CreateCondition and RegisterGlobalCondition call, so conditions created
        /// before it is set receive whatever it held then, null by default.
        /// </summary>
        public ILogHandler LogHandler { private get; set; }

        public virtual ICondition CreateCondition(IPLC plc)
        {
            return new Condition(plc, LogHandler);
        }

        /// <summary>
        /// No duplicate check is done: registering the same supplier twice puts it in the list
        /// twice.
        /// </summary>
        public virtual void RegisterVariableSupplier(string type, IVariableSupplier supplier)
        {
            lock (CriticalSectionLock)
            {
                if (!_supplierRegistry.ContainsKey(type))
                {
                    _supplierRegistry.Add(type, new List<IVariableSupplier>());
                }

                _supplierRegistry[type].Add(supplier);
            }
        }

        /// <summary>
        /// With a null supplier the whole type entry is dropped. Otherwise every entry equal to the
        /// supplier is removed, duplicates included, and the type key stays even if its list
        /// becomes empty. An unknown type is a no-op. Any failure is rethrown wrapped with a fixed
        /// message.
        /// </summary>
        public virtual void UnregisterVariableSupplier(string type, IVariableSupplier supplier = null)
        {
            try
            {
                if (supplier == null)
                {
                    lock (CriticalSectionLock)
                    {
                        _supplierRegistry.Remove(type);
                    }
                }
                else
                {
                    var suppliersToRemove = new List<IVariableSupplier>();

                    lock (CriticalSectionLock)
                    {
                        if (!_supplierRegistry.ContainsKey(type))
                        {
                            return;
                        }

                        // Matches are copied into a separate list first, because removing from the
                        // list while the Where query is still enumerating it would throw
                        // InvalidOperationException.
                        suppliersToRemove.AddRange(_supplierRegistry[type].Where(element => element.Equals(supplier)));

                        foreach (var foundSupplier in suppliersToRemove)
                        {
                            _supplierRegistry[type].Remove(foundSupplier);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to unregister Variable supplier.", ex);
            }
        }

        public virtual List<IVariableSupplier> GetVariableSuppliers()
        {
            var foundSuppliers = new List<IVariableSupplier>();

            lock (CriticalSectionLock)
            {
                // The result is flattened across all types in dictionary enumeration order, so the
                // same supplier registered under two types appears twice.
                foreach (var suppliers in _supplierRegistry)
                {
                    foundSuppliers.AddRange(suppliers.Value);
                }
            }

            return foundSuppliers.ToList();
        }

        public virtual List<IVariableSupplier> GetVariableSuppliers(string type)
        {
            lock (CriticalSectionLock)
            {
                // A new list is returned so the variable nodes can loop over it outside the lock
                // while other threads register or unregister suppliers.
                return _supplierRegistry.ContainsKey(type) ? new List<IVariableSupplier>(_supplierRegistry[type]) : new List<IVariableSupplier>();
            }
        }

        /// <summary>
        ///     This function get the variable with a specific name
        /// </summary>
        public virtual IVariable GetVariable(string type, string name)
        {
            // Stays null when no supplier of the type knows the name. Suppliers are called while
            // the lock is held, so a slow supplier blocks every other registry operation.
            IVariable foundVariable = null;

            lock (CriticalSectionLock)
            {
                if (!_supplierRegistry.ContainsKey(type))
                {
                    return null;
                }

                foreach (var variableSupplier in _supplierRegistry[type])
                {
                    foundVariable = variableSupplier.GetVariable(type, name);
                    if (foundVariable != null)
                    {
                        break;
                    }
                }
            }

            return foundVariable;
        }

        public virtual ISubscriptionHandler GetSubscriptionHandler()
        {
            return _subscriptionHandler;
        }

        public virtual bool RegisterGlobalCondition(string type, string name, IPLC plc)
        {
            // The result is whatever AddStoredCondition reports. It receives the LogHandler as it
            // stands at this moment.
            return _storedConditionRegister.AddStoredCondition(type, name, plc, LogHandler);
        }

        public virtual bool UnregisterGlobalCondition(string type, string name)
        {
            return _storedConditionRegister.RemoveStoredCondition(type, name);
        }

        public virtual ICondition GetGlobalCondition(string type, string name)
        {
            try
            {
                // A null or whitespace name short-circuits to null. Any exception from the lookup
                // is also turned into null, so callers cannot tell a missing condition from a
                // failed lookup.
                if (string.IsNullOrWhiteSpace(name))
                {
                    return null;
                }

                return _storedConditionRegister.GetStoredCondition(type, name);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
