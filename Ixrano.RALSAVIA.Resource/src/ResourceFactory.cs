using Ixrano.RALSAVIA.Infrastructure.Resource;

namespace Ixrano.RALSAVIA.Resource
{
    /// <summary>
    /// Gives the other components the one resource manager, created on first use.
    /// </summary>
    public static class ResourceFactory
    {
        private static IResourceManager _resourceManager;

        private static readonly object Lock = new object();

        public static IResourceManager ResourceManager
        {
            get
            {
                lock (Lock)
                {
                    return _resourceManager ?? (_resourceManager = new ResourceManager());
                }
            }
        }
    }
}
