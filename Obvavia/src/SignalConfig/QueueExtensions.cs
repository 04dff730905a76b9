/*
 * Removes a fixed number of bytes from the front of a byte queue into a new array, in queue order
 * or reversed; a queue that runs short makes Dequeue throw.
 */
using System.Collections.Generic;

namespace Obvavia.SignalConfig
{
    internal static class QueueExtensions
    {
        public static byte[] DequeueArray(this Queue<byte> val, int length)
        {
            byte[] arr = new byte[length];

            for (int i = 0; i < length; i++)
            {
                arr[i] = val.Dequeue();
            }

            return arr;
        }

        public static byte[] DequeueArrayReverse(this Queue<byte> val, int length)
        {
            byte[] arr = new byte[length];

            for (int i = 0; i < length; i++)
            {
                // The first byte dequeued lands at the last index, e.g. queue 12 34 becomes array
                // 34 12.
                arr[length - (i + 1)] = val.Dequeue();
            }

            return arr;
        }
    }
}
