using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;

namespace Obvavia
{
    /// <summary>
    /// Creates the language manager of an ECU (BCI1, BCI2 or BCI3) and ECU language version.
    /// </summary>
    public class LanguageManagerFactory
    {
        /// <param name="ecuName">Name of the ECU.</param>
        /// <param name="ecuVersion">ECU language version, "a.b.c.d".</param>
        /// <param name="availableSignals">Identifiers of the signals the ECU has, hexadecimal, comma separated.</param>
        public ILanguageManager CreateInstance(string ecuName, string ecuVersion, string availableSignals)
        {
            return Create(ecuName, ecuVersion, availableSignals, new string[0], false);
        }

        /// <param name="availableOperators">Names of the operators the ECU has, comma separated (as the signal identifiers).</param>
        public ILanguageManager CreateInstance(string ecuName, string ecuVersion, string availableSignals, string availableOperators)
        {
            var operatorNames = (availableOperators ?? string.Empty).Replace(" ", string.Empty).Split(',').Where(name => name != string.Empty).ToArray();
            return Create(ecuName, ecuVersion, availableSignals, operatorNames, false);
        }

        /// <summary>
        /// A manager for working without the ECU: the availability of inputs and outputs is not verified.
        /// </summary>
        public ILanguageManager CreateOfflineInstance(string ecuName, string ecuVersion)
        {
            return Create(ecuName, ecuVersion, string.Empty, new string[0], true);
        }

        private static ILanguageManager Create(string ecuName, string ecuVersion, string availableSignals, IReadOnlyCollection<string> availableOperators, bool offlineUsage)
        {
            if (ecuVersion == null || !DatabaseFactory.CheckLanguageVersionFormat(ecuVersion))
            {
                throw new BicLanguageManagerException("Wrong format of ECU language version: " + ecuVersion);
            }

            var database = new DatabaseFactory().CreateInstance(ecuName, new Version(ecuVersion), availableSignals ?? string.Empty, availableOperators);
            return new LanguageManager(database, offlineUsage);
        }
    }
}
