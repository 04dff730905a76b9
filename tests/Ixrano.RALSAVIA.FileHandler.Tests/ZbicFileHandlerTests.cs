/*
 * Checks ZbicFileHandler, which stores a project XML and a compiled BIC program together in one
 * encrypted zip and, on opening, requires the identifier inside the program text to match the
 * project's UniqueIdentifierForCompiledProject. A mismatch is thrown directly, a missing
 * identifier or unreadable data comes wrapped in FileHandlerException. Each file test writes a
 * fresh temporary .zbic and deletes it at its end.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Ixrano.RALSAVIA.FileHandler;
using Xunit;

namespace Ixrano.RALSAVIA.FileHandler.Tests
{
    public class ZbicFileHandlerTests
    {
        /// <summary>
        /// One Guid shared by all tests of the class.
        /// </summary>
        private static readonly Guid Id = Guid.NewGuid();

        /// <summary>
        /// "BICPROGRAM-HEADER-01" has 20 characters and format N gives 32 hex digits without
        /// dashes, so the identifier fills indexes 20 to 51.
        /// </summary>
        private static string Program(Guid id) => "BICPROGRAM-HEADER-01" + id.ToString("N") + ";IF I1 THEN O1";

        /// <summary>
        /// With a null id the identifier element is left out, since XElement ignores null content.
        /// </summary>
        private static XElement Project(Guid? id) => new XElement("RalsaviaProject", new XElement("Name", "Door"),
            id == null ? null : new XElement("UniqueIdentifierForCompiledProject", id.Value.ToString()));

        private static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zbic");

        [Fact]
        public void WriteThenOpen_GivesSameProjectAndProgram()
        {
            string path = TempFile();
            ZbicFileHandler.WriteZbic(path, Project(Id), Program(Id));

            ZbicFileHandler.OpenZbic(path, out XElement project, out string program);

            Assert.True(XNode.DeepEquals(Project(Id), project));
            Assert.Equal(Program(Id), program);
            using (var zip = Ionic.Zip.ZipFile.Read(path))
            {
                // Both entries are encrypted, bic_program with WinZip AES-256.
                Assert.True(zip["project.bic"].UsesEncryption && zip["bic_program"].Encryption == Ionic.Zip.EncryptionAlgorithm.WinZipAes256);
            }
            File.Delete(path);
        }

        [Fact]
        public void Open_MismatchingIdentifier_ThrowsMismatchWithProjectFilled()
        {
            string path = TempFile();
            ZbicFileHandler.WriteZbic(path, Project(Id), Program(Guid.NewGuid()));
            // Initialized so the out value can be read after the throw.
            XElement project = null;

            // The mismatch is not wrapped, and the project is already assigned when it is thrown.
            Assert.Throws<ProgramIdentifierMismatchException>(() => ZbicFileHandler.OpenZbic(path, out project, out _));
            Assert.Equal("Door", project.Element("Name").Value);
            File.Delete(path);
        }

        [Fact]
        public void Open_MissingIdentifier_ThrowsMissingWrappedInFileHandlerException()
        {
            string path = TempFile();
            ZbicFileHandler.WriteZbic(path, Project(null), Program(Id));

            // A project without the identifier element fails wrapped in FileHandlerException.
            var ex = Assert.Throws<FileHandlerException>(() => ZbicFileHandler.OpenZbic(path, out _, out _));
            Assert.IsType<ProgramIdentifierMissingException>(ex.InnerException);
            File.Delete(path);
        }

        [Fact]
        public void OpenStream_NotAZip_ThrowsFileHandlerException()
        {
            using (var stream = new MemoryStream(new byte[] { 1, 2, 3, 4 }))
            {
                // Four bytes that are no zip archive fail as FileHandlerException.
                Assert.Throws<FileHandlerException>(() => ZbicFileHandler.OpenZbic(stream, out _, out _));
            }
        }

        [Fact]
        public void GetProgramIdentifier_ReadsCharacters20To51_AndShortProgramFails()
        {
            Assert.Equal(Id, ZbicFileHandler.GetProgramIdentifier(Program(Id)));
            // Text shorter than 52 characters cannot hold the identifier, so reading it throws
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => ZbicFileHandler.GetProgramIdentifier("too short"));
        }
    }
}
