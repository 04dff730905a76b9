using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.InternalVariables;
using Obvavia.LanguageModel;

namespace Obvavia
{
    internal abstract class LanguageDecompiler
    {
        protected TraceCallback TraceCallBack;
        protected BodyworkInterfaceConfiguration Bic;
        protected IDecompilationBicProgram BicProgram;
        protected Schema CurrentSchema;
        protected Database.Database Database;

        public abstract BodyworkInterfaceConfiguration Decompile(TraceCallback traceCallback,
            IDecompilationBicProgram program, Database.Database database);

        protected void SetTraceCallback(TraceCallback traceCallback)
        {
            this.TraceCallBack = traceCallback;
        }

        protected void Trace(string trace)
        {
            this.TraceCallBack?.Invoke(trace);
        }

        protected byte TryDequeueNextProgramDataByte(string commandName)
        {
            byte programByte = 0;
            if (!this.BicProgram.DequeueNextProgramDataByte(ref programByte))
            {
                // Names the command in the message, so a truncated command is reported along with
                // its offset in the image.
                throw new DecompilationException(commandName + ": Program ended prematurely! Error in format for command!",
                    this.BicProgram.CurrentIndexInProgram);
            }

            return programByte;
        }

        protected byte[] DequeueNextProgramDataBytes(int numberOfBytes)
        {
            // Checks the remaining count up front, so nothing is consumed when the request cannot
            // be met; a request for zero bytes returns an empty array.
            if (this.BicProgram.RemainingProgramDataBytes < numberOfBytes)
            {
                throw new DecompilationException("Program ended prematurely! Error in format for command!",
                    this.BicProgram.CurrentIndexInProgram);
            }

            var programBytes = new byte[numberOfBytes];
            for (var i = 0; i < numberOfBytes; i++)
            {
                // The return value can be ignored because the count was checked above.
                this.BicProgram.DequeueNextProgramDataByte(ref programBytes[i]);
            }

            return programBytes;
        }

        protected Input FindInputInDatabase(uint id)
        {
            // The first input with any signal representation carrying the identifier wins.
            var foundInput = this.Database.GetAllInputs()
                .FirstOrDefault(input => input.AllSignalRepresentations.Any(
                    signalRepresentation => signalRepresentation.Identifier == id));
            if (foundInput != null)
            {
                return foundInput;
            }

            foreach (var isInput in this.Database.InternalVariableDatabase.InternalVariables)
            {
                // Internal variables match by Cid and return the item named SignalName plus GET;
                // for example, signal Foo yields FooGET. First throws if no such item exists, and
                // the as cast yields null when the item is not an Input.
                if (isInput.Cid != null && isInput.Cid == id)
                {
                    return isInput.VariableItems.First(var => var.Name == isInput.SignalName + "GET") as Input;
                }
            }

            // When nothing matches, the database's unknown input is returned instead of null.
            return this.Database.GetUnknownInput();
        }

        protected Output FindOutputInDatabase(uint id)
        {
            // Mirrors FindInputInDatabase for outputs, using the SET item of an internal variable.
            var foundOutput = this.Database.GetAllOutputs()
                .FirstOrDefault(output => output.AllSignalRepresentations.Any(
                    signalRepresentation => signalRepresentation.Identifier == id));
            if (foundOutput != null)
            {
                return foundOutput;
            }

            foreach (var isOutput in this.Database.InternalVariableDatabase.InternalVariables)
            {
                if (isOutput.Cid != null && isOutput.Cid == id)
                {
                    return isOutput.VariableItems.First(var => var.Name == isOutput.SignalName + "SET") as Output;
                }
            }

            return this.Database.GetUnknownOutput();
        }
    }
}
