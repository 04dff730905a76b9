/*
 * Keeps named stored conditions grouped by a type string, in a map of type to name to
 * StoredCondition. Adding builds and parses the condition immediately; a name already used within
 * a type is refused without replacing the existing entry. Lookup throws when the pair is not
 * found, while removal reports it by returning false.
 */
using System;
using System.Collections.Generic;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.Infrastructure.Conditions;
using Ixrano.Taldanex.Infrastructure.Logging;

namespace Ixrano.Taldanex.ConditionFramework.Evaluation
{
    internal class StoredConditionRegister
    {

        private readonly Dictionary<string, Dictionary<string, StoredCondition>> _registerMap =
            new Dictionary<string, Dictionary<string, StoredCondition>>();

        /// <summary>
        /// Returns false if type and name are already registered. Constructing the StoredCondition
        /// parses plc, so a parse failure throws before anything is inserted. A type seen for the
        /// first time gets its own inner map.
        /// </summary>
        public bool AddStoredCondition(string type, string name, IPLC plc, ILogHandler logHandler)
        {
            if (_registerMap.ContainsKey(type))
            {
                var namedConditions = _registerMap[type];

                if (namedConditions.ContainsKey(name))
                {
                    return false;
                }

                var condition = new StoredCondition(name, plc, logHandler);

                namedConditions[name] = condition;
            }
            else
            {
                var namedConditions = new Dictionary<string, StoredCondition>();
                var condition = new StoredCondition(name, plc, logHandler);

                namedConditions[name] = condition;

                _registerMap[type] = namedConditions;

            }

            return true;
        }

        /// <summary>
        /// Returns false when either key is missing. Removing the last name of a type leaves that
        /// type's inner map in place, empty.
        /// </summary>
        public bool RemoveStoredCondition(string type, string name)
        {
            if (!_registerMap.ContainsKey(type))
            {
                return false;
            }

            var namedConditions = _registerMap[type];

            if (!namedConditions.ContainsKey(name))
            {
                return false;
            }

            namedConditions.Remove(name);

            return true;
        }

        /// <summary>
        /// Returns the stored condition for the pair. A missing type or name throws, with both
        /// values in the message.
        /// </summary>
        public ICondition GetStoredCondition(string type, string name)
        {
            if (_registerMap.ContainsKey(type))
            {
                var namedConditions = _registerMap[type];

                if (namedConditions.ContainsKey(name))
                {
                    return namedConditions[name];
                }
            }
            throw new Exception("StoredCondition [type " + type+ "]: name:" + name + " Not Found");
        }
    }
}
