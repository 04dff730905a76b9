/*
 * Empty interface that is passed along with a contract to every update proxy call.
 */
namespace Ixrano.Taldanex.Infrastructure.TaldanexUpdate
{
    public interface IRequestInfo
    {
    }
}
