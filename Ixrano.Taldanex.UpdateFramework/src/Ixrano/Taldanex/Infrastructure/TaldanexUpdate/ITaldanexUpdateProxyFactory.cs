/*
 * Creates an update proxy, chosen by a flag named useCert.
 */
namespace Ixrano.Taldanex.Infrastructure.TaldanexUpdate
{
    public interface ITaldanexUpdateProxyFactory
    {
        ITaldanexUpdateProxy GetTaldanexUpdateProxyInstance(bool useCert);
    }
}
