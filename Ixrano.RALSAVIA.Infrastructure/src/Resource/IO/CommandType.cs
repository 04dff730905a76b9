/*
 * Command kind of an IIoService: read, control, or None.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Resource.IO
{
    public enum CommandType
    {
        ReadIO,
        ControlIO,
        None
    }
}
