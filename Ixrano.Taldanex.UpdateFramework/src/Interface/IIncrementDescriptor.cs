/*
 * Marker interface that adds no members to IUpdateDescriptor.
 */
namespace Ixrano.Taldanex.UpdateFramework.Interface
{
    public interface IIncrementDescriptor : IUpdateDescriptor
    {
    }
}
