/*
 * Hands out 0, 1, 2 and so on from a shared static counter; Reset restarts it.
 */
namespace Ixrano.RALSAVIA.Logic
{
    internal static class IdGenerator
    {
        private static int _i = 0;

        public static int GenerateId()
        {
            return _i++;
        }

        public static void Reset()
        {
            _i = 0;
        }
    }
}
