/*
 * Release categories returned by IConfiguration.ReleaseType; Release is the default value.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Configuration
{
    public enum ReleaseType
    {
        Release,
        Preliminary,
        FieldTest,
        Unknown
    }
}
