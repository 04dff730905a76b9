/*
 * Skin choices, one of which IConfiguration.DefaultSkin returns; default(Skins) is None.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Configuration
{
    public enum Skins
    {
        None,
        Tanja,
        Noe,
        Ixrano
    }
}
