/*
 * Static holder for the current and global configuration objects, shared by all callers; both are
 * null until assigned.
 */
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure.Configuration
{
    [ExcludeFromCodeCoverage]
    public static class ConfigurationManager
    {
        public static IConfiguration Configuration { get; set; }
        public static IConfigurationGlobal GlobalConfiguration { get; set; }
    }
}
