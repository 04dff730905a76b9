/*
 * Copies a locale's Name and NamePresentation from a configuration node into read-only properties,
 * once, at construction.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource
{
    internal class Locale : ILocale
    {
        internal Locale(IPLC locale)
        {
            // Both attributes must exist: for a missing name Plc.GetAttribute returns null, so
            // ToString throws.
            Name = locale.GetAttribute("Name").ToString();
            NamePresentation = locale.GetAttribute("NamePresentation").ToString();
        }

        public string Name { get; }

        public string NamePresentation { get; }
    }
}
