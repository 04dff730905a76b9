// Stand-in for the update server and its client proxy factory (ITaldanexUpdateProxyFactory), a host this
// machine lacks. It serves the updates of a contract from a local folder, <root>/<app>.<major>.<minor>.<revision>.<build>/<id>.zip,
// in chunks. It holds no client certificate: a proxy that must use one is refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;

namespace Stubs.UpdateServer
{
    public class LocalFolderUpdateProxyFactory : ITaldanexUpdateProxyFactory
    {
        private readonly string _root;
        private readonly int _chunkSize;

        public LocalFolderUpdateProxyFactory(string root, int chunkSize = 64 * 1024)
        {
            _root = root;
            _chunkSize = chunkSize;
        }

        public ITaldanexUpdateProxy GetTaldanexUpdateProxyInstance(bool useCert)
        {
            if (useCert)
            {
                throw new InvalidOperationException("No client certificate is available for the update server.");
            }
            return new LocalFolderUpdateProxy(_root, _chunkSize);
        }
    }

    public class UpdateDownloadInfo : IUpdateDownloadInfo
    {
        public int Id { get; set; }
        public long Size { get; set; }
    }

    internal class LocalFolderUpdateProxy : ITaldanexUpdateProxy
    {
        private readonly string _root;
        private readonly int _chunkSize;

        public LocalFolderUpdateProxy(string root, int chunkSize)
        {
            _root = root;
            _chunkSize = chunkSize;
        }

        private string ContractFolder(IContract c) =>
            Path.Combine(_root, $"{c.Application}.{c.MajorNumber}.{c.MinorNumber}.{c.RevisionNumber}.{c.BuildNumber}");

        public List<IUpdateDownloadInfo> GetAvailableUpdates(IContract contract, IRequestInfo requestInfo)
        {
            var folder = ContractFolder(contract);
            if (!Directory.Exists(folder))
            {
                return new List<IUpdateDownloadInfo>();
            }
            return Directory.GetFiles(folder, "*.zip")
                .Where(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out _))
                .Select(f => (IUpdateDownloadInfo)new UpdateDownloadInfo { Id = int.Parse(Path.GetFileNameWithoutExtension(f)), Size = new FileInfo(f).Length })
                .ToList();
        }

        public byte[] GetUpdateChunk(IUpdateDownloadInfo updateDownloadInfo, IContract contract, IRequestInfo requestInfo, long offset)
        {
            using (var stream = File.OpenRead(Path.Combine(ContractFolder(contract), updateDownloadInfo.Id + ".zip")))
            {
                if (offset >= stream.Length)
                {
                    return new byte[0];
                }
                stream.Position = offset;
                var buffer = new byte[Math.Min(_chunkSize, stream.Length - offset)];
                stream.ReadExactly(buffer);
                return buffer;
            }
        }
    }
}
