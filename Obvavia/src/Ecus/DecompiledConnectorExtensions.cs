/*
 * Gives any Connector an extension method that wraps it in a new nested connector object.
 */
using Obvavia.Graph;
using Obvavia.LanguageModel;

namespace Obvavia.Ecus
{
    internal static class DecompiledConnectorExtensions
    {
        public static BciLanguageDecompiler.DecompiledConnector AsDecompiledConnector(this Connector connector)
        {
            // Each call allocates a fresh wrapper, so repeated calls return distinct instances.
            return new BciLanguageDecompiler.DecompiledConnector(connector);
        }
    }
}
