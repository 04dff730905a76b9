/*
 * Identifies an update by an integer Id and a FullPath string.
 */
namespace Ixrano.Taldanex.UpdateFramework.Interface
{
    public interface IUpdateDescriptor
    {
        int Id { get; set; }
        string FullPath { get; set; }
    }
}
