/*
 * Install progress as a settable Progress value against a settable Total, both long.
 */
namespace Ixrano.Taldanex.UpdateFramework.Interface
{
    public interface IInstallProgress
    {
        long Progress { get; set; }
        long Total { get; set; }
    }
}
