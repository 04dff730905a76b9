/*
 * A scheme a toolbox item is used in: its name and the alias shown to the user.
 */
namespace Ixrano.RALSAVIA.Logic
{
    public class SchemeInformation
    {
        public SchemeInformation(string schemeName, string schemeNameAlias)
        {
            SchemeName = schemeName;
            SchemeNameAlias = schemeNameAlias;
        }

        public string SchemeName { get; }

        public string SchemeNameAlias { get; }
    }
}
