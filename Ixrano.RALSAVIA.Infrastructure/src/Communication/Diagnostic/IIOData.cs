/*
 * Read-only I/O reading: name, value and unit as strings, plus its type and status.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public interface IIOData
    {
        string Name { get; }

        string Value { get; }

        string Unit { get; }
        IOType IOType { get; }
        DataStatus Status { get; }
    }
}
