using System.Collections.Generic;

namespace Obvavia
{
    /// <summary>
    /// Extended IBicProgram, for keep track of program when decompiling.
    /// </summary>
    internal interface IDecompilationBicProgram
    {
        /// <summary>
        /// Resets ProgramDataQueue and all related information.
        /// </summary>
        void ResetProgramDataQueue();

        /// <summary>
        /// Returns the entire length of the program in bytes.
        /// </summary>
        int LengthOfCompleteProgramInBytes { get; }

        /// <summary>
        /// Retrieves the number of remaining program data bytes.
        /// </summary>
        int RemainingProgramDataBytes { get; }

        /// <summary>
        /// Retrieves the current index in program.
        /// </summary>
        int CurrentIndexInProgram { get; }

        /// <summary>
        /// This method dequeues a specified number of program bytes.
        /// Used to avoid iterating the queue too many times and
        /// causing a performance hit when deserializing very large programs.
        /// </summary>
        bool DequeueNextProgramDataByte(ref byte programByte);

        /// <summary>
        /// This method looks at the next program data bytes in the queue.
        /// If there are enough bytes to peek at then these bytes
        /// are of interest when deserializing.
        /// </summary>
        bool PeekNextProgramDataByte(ref byte programByte);

        IEnumerable<byte> AsEnumerable();
    }
}
