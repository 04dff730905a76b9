/*
 * Packs a project XML and a compiled program string into one AES-256 encrypted, maximally
 * compressed zip archive, and unpacks them again. The public methods convert between XElement or
 * string and streams, then delegate to internal stream overloads that hold the zip logic. Writing
 * goes from path to streams, then to an in-memory archive, then to the file; reading goes from
 * file to archive, to two memory streams, to XML and text. Both directions rely on the same
 * entry-name and password constants. After reading, the GUID embedded in the program text must
 * equal the one in the project XML, or the load fails.
 */
using Ionic.Zip;
using Ionic.Zlib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Ixrano.RALSAVIA.FileHandler
{
    /// <summary>
    /// File handler to write/read zbic configurations to/from files using the 
    /// standard file system.
    /// </summary>
    public class ZbicFileHandler
    {
        /// <summary>
        /// Encryption key.
        /// </summary>
        private const string Key = "ZIP_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Bic project file name.
        /// </summary>
        private const string BicProjectFileName = "project.bic";

        /// <summary>
        /// Bic program file name.
        /// </summary>
        private const string BicProgramFileName = "bic_program";

        /// <summary>
        /// Stores the bicProject and bic_program into a .zbic file.
        /// </summary>
        /// <param name="targetFilePath">Output zbic file path.</param>
        /// <param name="bicProject">Input xml with bic high level configuration.</param>
        /// <param name="bicProgram">Input string with compiled bic program.</param>
        public static void WriteZbic(string targetFilePath, XElement bicProject, string bicProgram)
        {
            try
            {
                // Save writes the XML and leaves the stream positioned at its end; the stream
                // overload below rewinds it before zipping.
                using (MemoryStream bicProjectStream = new MemoryStream())
                {
                    bicProject.Save(bicProjectStream);
                    // The program text is stored as UTF-8 bytes, matching the UTF-8 reader used
                    // when opening.
                    using (MemoryStream bicProgramStream = new MemoryStream(Encoding.UTF8.GetBytes(bicProgram)))
                    {
                        WriteZbic(targetFilePath, bicProjectStream, bicProgramStream);
                    }
                }
            }
            catch (FileHandlerException)
            {
                // Rethrowing as-is keeps an error already wrapped by a lower overload from being
                // wrapped a second time.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a null project or program argument, is reported as
                // FileHandlerException with the cause kept as the inner exception.
                throw new FileHandlerException("Error while saving zbic configuration.", ex);
            }
        }

        /// <summary>
        /// Stores the bicProject and bic_program into a .zbic file.
        /// </summary>
        /// <param name="targetFilePath">Output zbic file path.</param>
        /// <param name="bicProject">Input Stream with bic high level configuration.</param>
        /// <param name="bicProgram">Input Stream with compiled bic program.</param>
        internal static void WriteZbic(string targetFilePath, Stream bicProject, Stream bicProgram)
        {
            try
            {
                Stream zbicStream;
                // The whole archive is built in memory first, so the target file is only created
                // after zipping has succeeded.
                WriteZbic(bicProject, bicProgram, out zbicStream);
                // File.Create overwrites any existing file at the path.
                using (var fileStream = File.Create(targetFilePath))
                {
                    zbicStream.Seek(0, SeekOrigin.Begin);
                    zbicStream.CopyTo(fileStream);
                }
            }
            catch (FileHandlerException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FileHandlerException("Error while saving zbic configuration.", ex);
            }
        }

        /// <summary>
        /// Stores the bicProject and bic_program into a .zbic file.
        /// </summary>
        /// <param name="bicProject">Input Stream with bic high level configuration.</param>
        /// <param name="bicProgram">Input Stream with compiled bic program.</param>
        /// <param name="zbicStream">Output Stream zbic.</param>
        internal static void WriteZbic(Stream bicProject, Stream bicProgram, out Stream zbicStream)
        {
            try
            {
                // Both inputs are rewound because callers may pass streams positioned at their
                // end, as the XElement overload does.
                bicProgram.Seek(0, SeekOrigin.Begin);
                bicProject.Seek(0, SeekOrigin.Begin);
                using (var zipFile = new ZipFile
                {
                    CompressionLevel = CompressionLevel.BestCompression,
                    Encryption = EncryptionAlgorithm.WinZipAes256,
                    Password = Key
                })
                {
                    // DotNetZip reads entry streams when Save runs, so both input streams must
                    // stay open until after Save; the callers' using blocks keep them open until
                    // then.
                    zipFile.AddEntry(BicProgramFileName, bicProgram);
                    zipFile.AddEntry(BicProjectFileName, bicProject);
                    // The archive is written to a new MemoryStream that the caller receives
                    // through the out parameter, then rewound so it can be read from the start.
                    zbicStream = new MemoryStream();
                    zipFile.Save(zbicStream);
                    zbicStream.Seek(0, SeekOrigin.Begin);
                }
            }
            catch (Exception ex)
            {
                throw new FileHandlerException("Error while saving zbic configuration.", ex);
            }
        }

        /// <summary>
        /// Read's a zbic file and splits it into bicProject and bi_ProgramFile.
        /// </summary>
        /// <param name="filePath">zbic file path</param>
        /// <param name="bicProject">Output xml with bic high level configuration.</param>
        /// <param name="bicProgram">Output string with compiled bic program.</param>
        public static void OpenZbic(string filePath, out XElement bicProject, out string bicProgram)
        {
            try
            {
                using (var fileStream = File.OpenRead(filePath))
                {
                    // The file stream is passed on as-is; the stream overload rewinds it, checks
                    // the identifiers and disposes its own intermediate streams.
                    OpenZbic(fileStream, out bicProject, out bicProgram);
                }
            }
            catch (ProgramIdentifierMismatchException)
            {
                // ProgramIdentifierMismatchException does not derive from FileHandlerException, so
                // it needs its own rethrow to reach the caller unwrapped.
                throw;
            }
            catch (FileHandlerException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FileHandlerException("Error while loading zbic configuration.", ex);
            }
        }


        /// <summary>
        /// Read a stream in zbic format and splits it into the bicProject and bi_ProgramFile.
        /// Validates that the program identifier in the zbic matches the one in the bicProject , 
        /// throws an exception if not.
        /// </summary>
        /// <param name="zbicStream">zbic stream</param>
        /// <param name="bicProject">Output xml with bic high level configuration.</param>
        /// <param name="bicProgram">Output string with compiled bic program.</param>
        public static void OpenZbic(Stream zbicStream, out XElement bicProject, out string bicProgram)
        {
            // Null-initialised so the finally block disposes only the streams that were actually
            // assigned.
            Stream bicProjectStream =null, bicProgramStream = null;
            try
            {
                OpenZbic(zbicStream, out bicProjectStream, out bicProgramStream);
                // An empty project stream, as left when the archive lacks that entry, makes Load
                // throw, and the load fails as FileHandlerException.
                bicProject = XElement.Load(bicProjectStream);

                using (var streamReader = new StreamReader(bicProgramStream, UTF8Encoding.UTF8))
                {
                    bicProgram = streamReader.ReadToEnd();
                }

                // Both identifiers are parsed to Guid and compared by value. A project without the
                // identifier element raises ProgramIdentifierMissingException here, which has no
                // separate rethrow and so reaches the caller wrapped in FileHandlerException. The
                // same happens when the program text is too short or not hex at the read position.
                if (ZbicFileHandler.GetProgramIdentifier(bicProgram) != ZbicFileHandler.GetProgramIdentifier(bicProject))
                {
                    throw new ProgramIdentifierMismatchException("Program Identifier mismatch in zbic configuration. Possible manipulated file.");
                }
            }
            catch (ProgramIdentifierMismatchException)
            {
                throw;
            }
            catch (FileHandlerException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new FileHandlerException("Error while loading zbic configuration.", ex);
            }
            finally
            {
                bicProjectStream?.Dispose();
                bicProgramStream?.Dispose();
            }
        }

        /// <summary>
        /// Read's a stream in zbic format and splits it into bicProject and bi_ProgramFile.
        /// </summary>
        /// <param name="zbicStream">zbic stream</param>
        /// <param name="bicProject">Output stream with bic high level configuration.</param>
        /// <param name="bicProgram">Output stream with compiled bic program.</param>
        internal static void OpenZbic(Stream zbicStream, out Stream bicProject, out Stream bicProgram)
        {
            try
            {
                // Rewinds the archive stream so that reading starts at its beginning, even if the
                // caller has already read from it.
                zbicStream.Seek(0, SeekOrigin.Begin);
                using (ZipFile zipFile = ZipFile.Read(zbicStream))
                {
                    bicProgram = new MemoryStream();
                    bicProject = new MemoryStream();
                    // The password must be set before Extract so that the AES-encrypted entries
                    // can be decrypted.
                    zipFile.Password = Key;
                    foreach (ZipEntry zipEntry in zipFile)
                    {
                        // Entries are matched by exact name; any other entry is ignored, and a
                        // missing one leaves its output stream empty.
                        switch (zipEntry.FileName)
                        {
                            case BicProgramFileName:
                                zipEntry.Extract(bicProgram);
                                break;
                            case BicProjectFileName:
                                zipEntry.Extract(bicProject);
                                break;
                        }
                    }
                }
                // Extract leaves each stream positioned at its end, so both are rewound for the
                // caller.
                bicProgram.Seek(0, SeekOrigin.Begin);
                bicProject.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception ex)
            {
                throw new FileHandlerException("Error while loading zbic configuration.", ex);
            }
        }
        
        /// <summary>
        /// Get the program identifier from the bic_program string.
        /// </summary>
        public static Guid GetProgramIdentifier(string bicProgram)
        {
            // Takes the 32 characters at indices 20 through 51 and parses them as a GUID written
            // as 32 hex digits without hyphens. A 60-character program yields the GUID from
            // characters 20 to 51, while a program shorter than 52 characters makes Substring
            // throw ArgumentOutOfRangeException.
            return new Guid(bicProgram.Substring(20, 32));
        }

        /// <summary>
        /// Get the program identifier from the ralsaviaProject xml element .
        /// </summary>
        public static Guid GetProgramIdentifier(XElement ralsaviaProject)
        {
            // Only a direct child named UniqueIdentifierForCompiledProject is considered; when it
            // is absent, the null-conditional yields null.
            var identifier = ralsaviaProject.Element("UniqueIdentifierForCompiledProject")?.Value;
            if (identifier == null)
            {
                throw new ProgramIdentifierMissingException("Unique identifier for compiled program is missing in project file.");
            }
            else
            {
                // An element that is present but empty or not a GUID makes the Guid constructor
                // throw FormatException instead of the missing-identifier exception.
                return new Guid(identifier);
            }
        }
    }
}
