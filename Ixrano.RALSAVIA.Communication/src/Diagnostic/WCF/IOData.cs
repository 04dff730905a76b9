/*
 * Adapts a DiagnosticInterface IO record to IIOData by copying its fields once in the constructor,
 * so later reads never touch the source record.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;

namespace Ixrano.RALSAVIA.Communication.Diagnostic.WCF
{
    internal class IOData : IIOData
    {
        public IOData(DiagnosticInterface.IOData ioData)
        {
            Name = ioData.Name;
            Value = ioData.Value;
            Unit = ioData.Unit;
            // Enum values are mapped between the two type systems by Utils rather than cast.
            IOType = Utils.ConvertToIoType(ioData.IOType);
            Status = Utils.ConvertToDataStatus(ioData.Status);
        }

        public string Name { get; }

        public string Value { get; }

        public string Unit { get; }

        public IOType IOType { get; }

        public DataStatus Status { get; }
    }
}
