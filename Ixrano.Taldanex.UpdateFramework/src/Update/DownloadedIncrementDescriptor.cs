/*
 * Adds no members: it is a DownloadedUpdateDescriptor that also implements IIncrementDescriptor.
 */
using Ixrano.Taldanex.LogFramework;
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;
using Ixrano.Taldanex.UpdateFramework.Exceptions;
using Ixrano.Taldanex.UpdateFramework.FileSystem;
using Ixrano.Taldanex.UpdateFramework.Interface;

namespace Ixrano.Taldanex.UpdateFramework.Update
{
    public class DownloadedIncrementDescriptor : DownloadedUpdateDescriptor, IIncrementDescriptor
    {
    }
}
