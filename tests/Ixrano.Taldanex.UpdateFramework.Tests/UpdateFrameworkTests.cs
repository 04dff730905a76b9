/*
 * Drives the update framework end to end against a local folder acting as the update server.
 * ServeZip writes numbered zip packages under server/7.1.2.r.b; a handler built for contract 7.1.2
 * r b lists them, downloads them in chunks into the updates folder and installs them as data
 * increments or application updates. DownloadAndInstallAll follows the call order the tests rely
 * on: list, save the list as the recommended set, download each update, then install. Each test
 * has its own temp folder, removed in Dispose, and checks after an install use a new handler over
 * the same updates folder. CountingServer wraps the folder server to record chunk offsets and to
 * cancel after a set number of requests.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Ixrano.Taldanex.Infrastructure.TaldanexUpdate;
using Ixrano.Taldanex.UpdateFramework;
using Ixrano.Taldanex.UpdateFramework.Exceptions;
using Ixrano.Taldanex.UpdateFramework.FileSystem;
using Ixrano.Taldanex.UpdateFramework.Interface;
using Ixrano.Taldanex.UpdateFramework.Update;
using Stubs.UpdateServer;
using Xunit;

namespace Ixrano.Taldanex.UpdateFramework.Tests
{
    public class UpdateFrameworkTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "uf_" + Guid.NewGuid().ToString("N"));
        private readonly UpdateFactory _factory = new UpdateFactory();
        private string UpdatePath => Path.Combine(_dir, "updates");
        /// <summary>
        /// The folder name is the contract from Handler, 7, 1, 2, "r", "b", joined by dots; the
        /// tests depend on packages placed here being listed for that contract.
        /// </summary>
        private string ServerPath => Path.Combine(_dir, "server", "7.1.2.r.b");

        public void Dispose()
        {
            if (Directory.Exists(_dir)) Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Every call builds a new handler over the same updates folder, so state must come from
        /// what earlier handlers left there.
        /// </summary>
        private IUpdateHandler Handler() =>
            _factory.GetUpdateHandler(UpdatePath, new FileSystemCommunicator(), _factory.CreateContract(7, 1, 2, "r", "b"));

        /// <summary>
        /// chunkSize is the number of bytes per GetUpdateChunk request; with the default 100, two
        /// requests cover bytes 0 to 199, which is why the resumed download starts at 200.
        /// </summary>
        private ITaldanexUpdateProxyFactory Server(int chunkSize = 100) => new LocalFolderUpdateProxyFactory(Path.Combine(_dir, "server"), chunkSize);

        /// <summary>
        /// Produces Structure.struct XML whose IncrementInfo lists only the given paths, always in
        /// the order Taldanex3, Ralsavia, Psm; with no arguments, IncrementInfo is empty.
        /// </summary>
        private static string IncrementStruct(string ralsavia = null, string psm = null, string taldanex3 = null) =>
            "<Structure><IncrementInfo>" + (taldanex3 == null ? "" : $"<Taldanex3DataBasePath>{taldanex3}</Taldanex3DataBasePath>")
            + (ralsavia == null ? "" : $"<RalsaviaDatabasePath>{ralsavia}</RalsaviaDatabasePath>")
            + (psm == null ? "" : $"<PsmDataBasePath>{psm}</PsmDataBasePath>") + "</IncrementInfo></Structure>";

        /// <summary>
        /// Entries come as alternating name and content pairs; for example, ("a.txt", "a") gives
        /// one entry a.txt holding "a".
        /// </summary>
        private string ServeZip(int id, params string[] nameAndContent)
        {
            Directory.CreateDirectory(ServerPath);
            var path = Path.Combine(ServerPath, id + ".zip");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                for (var i = 0; i < nameAndContent.Length; i += 2)
                {
                    // Storing without compression puts each entry's text literally into the zip
                    // bytes, which the corrupt-data test relies on to find and alter it.
                    using (var w = new StreamWriter(zip.CreateEntry(nameAndContent[i], CompressionLevel.NoCompression).Open()))
                        w.Write(nameAndContent[i + 1]);
                }
            }
            return path;
        }

        private IUpdateDescriptor Download(IUpdateHandler handler, IUpdateDownloadInfo info, Action<IDownloadProgress> progress = null,
            CancellationToken token = default, ITaldanexUpdateProxyFactory server = null)
        {
            // The update id is passed as a string, and the server is a new folder server unless
            // one is given; the descriptor comes back through the out parameter even when the
            // download is canceled.
            handler.PerformDownload(info, info.Id.ToString(), null, server ?? Server(), false, progress, token, out var downloaded);
            return downloaded;
        }

        private List<IUpdateDescriptor> DownloadAndInstallAll()
        {
            var handler = Handler();
            var available = handler.GetAvailableUpdates(Server(), null, false);
            // The saved list matters for install: the index test shows that installed increments
            // are reported only along this list.
            handler.SaveListOfServerRecommendedUpdatesLocally(available);
            available.ForEach(u => Download(handler, u));
            handler.PerformInstall(null, out var installed);
            return installed;
        }

        [Fact]
        public void AvailableUpdateIsDownloadedInChunksWithProgress()
        {
            // 1000 uncompressed bytes of x make id 4 far larger than one 100-byte chunk, so its
            // download takes many requests.
            var source = ServeZip(4, "Structure.struct", IncrementStruct(), "big.txt", new string('x', 1000));
            ServeZip(2, "Structure.struct", IncrementStruct());
            var handler = Handler();
            var available = handler.GetAvailableUpdates(Server(), null, false);
            // Ids come back in ascending order, although id 4 was written first.
            Assert.Equal(new[] { 2, 4 }, available.Select(u => u.Id));

            var progress = new ConcurrentQueue<IDownloadProgress>();
            var downloaded = Download(handler, available[1], progress.Enqueue);

            Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(downloaded.FullPath));
            // The test waits up to 5 s for a report showing 100 and a total equal to the listed
            // size, so progress reports may arrive asynchronously.
            Assert.True(SpinWait.SpinUntil(() => progress.Any(p => p.Progress == 100 && p.TotalBytesDownloaded == available[1].Size), 5000));
            Assert.True(progress.Count > 2);
            // Only id 4 counts as downloaded; id 2 was listed but never fetched.
            Assert.Equal(new[] { 4 }, handler.GetDownloadedUpdates().Keys);
        }

        [Fact]
        public void CanceledDownloadStopsAndResumesFromTheStoredPart()
        {
            ServeZip(1, "Structure.struct", IncrementStruct(), "a.txt", new string('a', 600));
            var handler = Handler();
            var info = handler.GetAvailableUpdates(Server(), null, false)[0];
            var cts = new CancellationTokenSource();
            // The token is canceled when the second chunk is requested, and that chunk is still
            // returned.
            var server = new CountingServer(Server(), cts, 2);

            // After the cancel, nothing sits at the final path and nothing is listed as
            // downloaded, yet the bytes already fetched are kept for the next attempt.
            var downloaded = Download(handler, info, token: cts.Token, server: server);
            Assert.False(File.Exists(downloaded.FullPath));
            Assert.Empty(handler.GetDownloadedUpdates());

            // The second run has no token; its first request starts at offset 200, after the two
            // stored chunks, and the finished file matches the served zip byte for byte.
            server.Offsets.Clear();
            Download(handler, info, server: server);
            Assert.Equal(200, server.Offsets.First());
            Assert.Equal(File.ReadAllBytes(Path.Combine(ServerPath, "1.zip")), File.ReadAllBytes(downloaded.FullPath));
        }

        [Theory]
        [InlineData(10)]
        [InlineData(-10)]
        public void DownloadOfWrongSizeFails(int sizeError)
        {
            ServeZip(1, "Structure.struct", IncrementStruct());
            var handler = Handler();
            var info = handler.GetAvailableUpdates(Server(1000), null, false)[0];
            // The listed size is changed by 10 bytes either way before downloading.
            info.Size += sizeError;
            var e = Assert.ThrowsAny<DownloadFailedException>(() => Download(handler, info, server: Server(1000)));
            // Either mismatch throws a DownloadFailedException subtype, checked by its type name,
            // and nothing counts as downloaded.
            Assert.Equal("InvalidSizeOfDataException", e.GetType().Name);
            Assert.Empty(handler.GetDownloadedUpdates());
        }

        [Fact]
        public void DownloadedIncrementsAreInstalledAndCanBeDeleted()
        {
            // Increment 5 names R as its Ralsavia data path and carries R/a.txt, while increment 3
            // has an empty IncrementInfo.
            ServeZip(5, "Structure.struct", IncrementStruct("R"), "R/a.txt", "a");
            ServeZip(3, "Structure.struct", IncrementStruct());

            var installed = DownloadAndInstallAll();

            var handler = Handler();
            Assert.Equal(new[] { 3, 5 }, installed.Select(u => u.Id));
            Assert.Equal(new[] { 3, 5 }, handler.GetInstalledIncrements().Keys);
            Assert.Equal(5, handler.GetMaximumInstalledIncrementId());
            // Each increment is unpacked into IncrementPath/<id>.
            Assert.True(File.Exists(Path.Combine(handler.IncrementPath, "5", "R", "a.txt")));
            // With nothing new downloaded, a second install reports nothing installed.
            handler.PerformInstall(null, out var again);
            Assert.Empty(again);

            // After the whole updates folder is deleted, the maximum installed id reads 0.
            handler.DeleteAllUpdates();
            Assert.False(Directory.Exists(handler.UpdatesPath));
            Assert.Equal(0, handler.GetMaximumInstalledIncrementId());
        }

        [Fact]
        public void IncrementAlreadyInstalledIsKeptWhenAnEarlierOneArrives()
        {
            ServeZip(1, "Structure.struct", IncrementStruct());
            ServeZip(3, "Structure.struct", IncrementStruct(), "c.txt", "c");
            DownloadAndInstallAll();
            // The first round installed 1 and 3; then the earlier id 2 appears on the server.
            ServeZip(2, "Structure.struct", IncrementStruct());

            var installed = DownloadAndInstallAll();

            var handler = Handler();
            // The second round reports 2 and 3 as installed, and all three ids end up installed
            // with 3's files still in place.
            Assert.Equal(new[] { 2, 3 }, installed.Select(u => u.Id));
            Assert.Equal(new[] { 1, 2, 3 }, handler.GetInstalledIncrements().Keys);
            Assert.True(File.Exists(Path.Combine(handler.IncrementPath, "3", "c.txt")));
        }

        [Fact]
        public void ApplicationUpdateCopiesListedFilesOnlyInsideTheInstallFolder()
        {
            // UpdateFilePath lists files separated by ';'; app.txt lands in the updates folder,
            // while ../evil.txt would resolve to the parent folder, where the test expects no such
            // file.
            ServeZip(8, "update.exe", "x", "app.txt", "new", "evil.txt", "e",
                "Structure.struct", "<Structure><UpdateFilePath>app.txt; ../evil.txt</UpdateFilePath></Structure>");

            DownloadAndInstallAll();

            var handler = Handler();
            Assert.Equal("new", File.ReadAllText(Path.Combine(UpdatePath, "app.txt")));
            Assert.False(File.Exists(Path.Combine(_dir, "evil.txt")));
            // The package is recorded as application update 8 and not as an increment.
            Assert.Equal(new[] { 8 }, handler.GetInstalledApplicationUpdates().Keys);
            Assert.Empty(handler.GetInstalledIncrements());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BrokenIncrementFailsToInstall(bool notAZip)
        {
            // The package has no Structure.struct entry, and with notAZip it is plain text instead
            // of a zip; both make install throw and leave id 1 uninstalled.
            var path = ServeZip(1, "a.txt", "a");
            if (notAZip) File.WriteAllText(path, "this is not a zip file");
            Assert.Throws<InstallFailedException>(() => DownloadAndInstallAll());
            Assert.False(Handler().IsIncrementInstalled(1));
        }

        [Fact]
        public void IncrementWithCorruptDataIsDroppedAndItsDownloadDeleted()
        {
            var path = ServeZip(1, "Structure.struct", IncrementStruct(), "a.txt", "MARKER-CONTENT");
            var bytes = File.ReadAllBytes(path);
            // Because the entry is stored uncompressed, the marker appears as ASCII in the zip
            // bytes; changing its first byte alters the entry's data but not the zip layout, so
            // the data no longer matches the CRC-32 the zip format records for the entry.
            var at = Encoding.ASCII.GetString(bytes).IndexOf("MARKER-CONTENT", StringComparison.Ordinal);
            bytes[at] = (byte)'X';
            File.WriteAllBytes(path, bytes);

            // The test expects install to fail, the increment to stay uninstalled and its download
            // to be removed.
            Assert.Throws<InstallFailedException>(() => DownloadAndInstallAll());

            var handler = Handler();
            Assert.False(handler.IsIncrementInstalled(1));
            Assert.Empty(handler.GetDownloadedUpdates());
        }

        [Fact]
        public void DuplicateIncrementIdsMakeTheStructureInvalid()
        {
            var handler = Handler();
            Directory.CreateDirectory(Path.Combine(handler.IncrementPath, "1"));
            // "1" and "01" both stand for id 1, and the test expects that layout to be rejected as
            // invalid.
            Directory.CreateDirectory(Path.Combine(handler.IncrementPath, "01"));
            Assert.Throws<InvalidInstallStructureException>(() => handler.GetInstalledIncrements());
        }

        /// <summary>
        /// Folders exist for 1, 3 and 4, and results follow the saved list in ascending order up to
        /// the first id with no folder: {1, 2, 3} stops at 2 and gives {1}, {3, 1} gives {1, 3},
        /// and with no saved list nothing is reported.
        /// </summary>
        [Theory]
        [InlineData(new[] { 1, 2, 3 }, new[] { 1 })]
        [InlineData(new[] { 3, 1 }, new[] { 1, 3 })]
        [InlineData(null, new int[0])]
        public void InstalledIncrementsFollowTheUpdatesToHaveIndex(int[] toHave, int[] expected)
        {
            var handler = Handler();
            foreach (var id in new[] { 1, 3, 4 }) Directory.CreateDirectory(Path.Combine(handler.IncrementPath, id.ToString()));
            if (toHave != null)
                handler.SaveListOfServerRecommendedUpdatesLocally(toHave.Select(i => (IUpdateDownloadInfo)new UpdateDownloadInfo { Id = i }).ToList());
            Assert.Equal(expected, handler.GetInstalledIncrements().Keys);
        }

        /// <summary>
        /// Lays out an already unpacked increment under inc/&lt;id&gt;, with an optional
        /// Structure.struct and empty files at the given relative paths, creating subfolders first.
        /// </summary>
        private IIncrementDescriptor Increment(int id, string structure, params string[] files)
        {
            var dir = Path.Combine(_dir, "inc", id.ToString());
            Directory.CreateDirectory(dir);
            if (structure != null) File.WriteAllText(Path.Combine(dir, "Structure.struct"), structure);
            foreach (var f in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f)));
                File.WriteAllText(Path.Combine(dir, f), "");
            }
            return new DownloadedIncrementDescriptor { Id = id, FullPath = dir };
        }

        [Fact]
        public void Taldanex3InterpretationTakesNewestIncrementsFirst()
        {
            var increments = new SortedList<int, IIncrementDescriptor>
            {
                { 1, Increment(1, IncrementStruct("R", "P/psm.db", "T"), "R/x", "P/psm.db", "T/x") },
                { 2, Increment(2, IncrementStruct("R", "P/psm.db"), "R/x") },
                { 3, Increment(3, "<Structure><UpdateFilePath>a.txt</UpdateFilePath></Structure>") },
            };

            // Both 1 and 2 name R, and the result lists 2's before 1's, newest first; only 1 has
            // T. Both name P/psm.db, but only 1 contains that file, and the test expects the PSM
            // path to point into 1. Increment 3 has no IncrementInfo and adds nothing, and no
            // increment names a reconfig database.
            var result = UpdateFactory.InterpreteAsTaldanex3Increment(increments);

            Assert.Equal(new[] { Path.Combine(increments[2].FullPath, "R"), Path.Combine(increments[1].FullPath, "R") }, result.RalsaviaDataIncrementRootPaths);
            Assert.Equal(new[] { Path.Combine(increments[1].FullPath, "T") }, result.Taldanex3DataIncrementRootPaths);
            Assert.Equal(Path.Combine(increments[1].FullPath, "P/psm.db"), result.PsmDatabase);
            Assert.Null(result.ReconfigDatabase);
        }

        [Fact]
        public void IncrementWithoutStructureCannotBeInterpreted()
        {
            var increments = new SortedList<int, IIncrementDescriptor> { { 1, Increment(1, null) } };
            // An increment folder without Structure.struct makes interpretation throw.
            Assert.Throws<UpdateFrameworkException>(() => UpdateFactory.InterpreteAsTaldanex3Increment(increments));
        }

        /// <summary>
        /// Serves as both the factory and the proxy, returning itself whatever the certificate
        /// flag; listing passes straight through to the inner folder server.
        /// </summary>
        private class CountingServer : ITaldanexUpdateProxyFactory, ITaldanexUpdateProxy
        {
            private readonly ITaldanexUpdateProxyFactory _inner;
            private readonly CancellationTokenSource _cancel;
            private readonly int _cancelAfter;
            public readonly List<long> Offsets = new List<long>();

            public CountingServer(ITaldanexUpdateProxyFactory inner, CancellationTokenSource cancel, int cancelAfter)
            {
                _inner = inner;
                _cancel = cancel;
                _cancelAfter = cancelAfter;
            }

            public ITaldanexUpdateProxy GetTaldanexUpdateProxyInstance(bool useCert) => this;

            public List<IUpdateDownloadInfo> GetAvailableUpdates(IContract contract, IRequestInfo requestInfo) =>
                _inner.GetTaldanexUpdateProxyInstance(false).GetAvailableUpdates(contract, requestInfo);

            public byte[] GetUpdateChunk(IUpdateDownloadInfo info, IContract contract, IRequestInfo requestInfo, long offset)
            {
                Offsets.Add(offset);
                // The offset is recorded first, then on the request whose count equals
                // _cancelAfter the token is canceled, and the inner server still returns that
                // chunk.
                if (Offsets.Count == _cancelAfter) _cancel.Cancel();
                return _inner.GetTaldanexUpdateProxyInstance(false).GetUpdateChunk(info, contract, requestInfo, offset);
            }
        }
    }
}
