/*
 * Holds a BIC program string together with an encoded FID value.
 */
namespace Ixrano.RALSAVIA.Application
{
    internal class SwsContract
    {
        public string bicProgram { get; set; }
        public string encodedFid { get; set; }
    }
}
