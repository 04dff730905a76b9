/*
 * Creates a parsed BIC program from its hex string through the string constructor.
 */
using System.Runtime.CompilerServices;

namespace Obvavia
{
    public class BicProgramFactory
    {
        public IBicProgram CreateInstance(string bicProgram)
        {
            return new BicProgram(bicProgram);
        }
    }
}
