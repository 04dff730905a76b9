/*
 * Drives the CustomLanguagesInstaller command-line program as a Mono child process and checks its
 * exit codes, its console text and the culture files it writes. Each run sets CULTURE_STORE_DIR to
 * a temporary folder unique to the test-class instance, so the installer's store starts empty in
 * every test and Dispose removes it afterwards. Definitions for installs are either the shipped
 * XML file or fragments wrapped in a CultureAndRegion root on the fly. A successful install
 * creates the store folder, while a failed one must leave it absent.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace CustomLanguagesInstaller.Tests
{
    public class InstallerProcessTests : IDisposable
    {
        private const string Culture = "x-fa-IR-TALDANEX3";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own store path; the
        /// folder is not created here, which lets the bad-definition cases check that a failed
        /// install never creates it.
        /// </summary>
        private readonly string store = Path.Combine(Path.GetTempPath(), "culturestore_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Deletes recursively, and only when the installer created the store; tests that only
        /// query or fail leave nothing behind.
        /// </summary>
        public void Dispose() { if (Directory.Exists(store)) Directory.Delete(store, true); }

        /// <summary>
        /// Each argument goes through ArgumentList, so a path with braces or spaces reaches the
        /// installer as one argument; only standard output is captured, so every expected message,
        /// errors included, must be written there.
        /// </summary>
        private (int Code, string Output) Run(params string[] args)
        {
            var info = new ProcessStartInfo("mono") { RedirectStandardOutput = true, UseShellExecute = false };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "CustomLanguagesInstaller.exe"));
            foreach (var a in args) info.ArgumentList.Add(a);
            info.Environment["CULTURE_STORE_DIR"] = store;
            using var p = Process.Start(info);
            // Standard output is read to its end before WaitForExit, because waiting first could
            // block once the child fills the pipe buffer.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return (p.ExitCode, output);
        }

        /// <summary>
        /// Returns the path of a fresh temporary file, e.g. "&lt;Name&gt;x-b&lt;/Name&gt;" is
        /// stored as
        /// "&lt;CultureAndRegion&gt;&lt;Name&gt;x-b&lt;/Name&gt;&lt;/CultureAndRegion&gt;".
        /// </summary>
        private static string DataFile(string xml)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, "<CultureAndRegion>" + xml + "</CultureAndRegion>");
            return path;
        }

        [Fact]
        public void Help_ShowsSyntaxAndSupportedLanguage()
        {
            // -h accepts a trailing argument, still exits with 0 and names the one custom culture
            // the installer supports.
            var (code, output) = Run("-h", "x");
            Assert.Equal(0, code);
            Assert.Contains("Supported languages: " + Culture, output);
        }

        /// <summary>
        /// fa-IR is built into the runtime and gives 0; the custom culture is absent from the empty
        /// store and gives 31.
        /// </summary>
        [Theory]
        [InlineData("fa-IR", 0, "is properly installed")]
        [InlineData(Culture, 31, "was not found and needs to be installed")]
        public void Test_TellsWhetherCultureIsInstalled(string culture, int expected, string text)
        {
            var (code, output) = Run("-t", culture, "-v");
            Assert.Equal(expected, code);
            Assert.Contains(text, output);
        }

        [Fact]
        public void Install_ShippedFile_RegistersCultureOnce()
        {
            // The store file is named after the culture code in lower case, here
            // x-fa-ir-taldanex3.xml.
            var (code, output) = Run("-i", Path.Combine(AppContext.BaseDirectory, Culture + ".xml"), "-v");
            Assert.Equal(0, code);
            Assert.Contains("The supplemental culture " + Culture + " was installed.", output);
            var stored = XElement.Load(Path.Combine(store, Culture.ToLowerInvariant() + ".xml"));
            Assert.Equal("fa-IR", stored.Element("Parent").Value);
            Assert.Equal("IR", stored.Element("Region").Value);
            Assert.Equal("Persian (Iran, TALDANEX3)", stored.Element("EnglishName").Value);

            (code, output) = Run("-i", Path.Combine(AppContext.BaseDirectory, Culture + ".xml"));
            // The second install of the same file, without -v, gives 23 because the culture is
            // already registered.
            Assert.Equal(23, code);
            Assert.Contains("has already been registered", output);
        }

        [Fact]
        public void Install_BasedOnNeutralCulture_TakesItsSpecificRegion()
        {
            // BasedOn names the neutral culture fa, and the stored Region IR comes from its
            // specific culture.
            var (code, output) = Run("-i", DataFile("<Name>x-b</Name><BasedOn>fa</BasedOn>"));
            Assert.Equal(0, code);
            Assert.Equal("IR", XElement.Load(Path.Combine(store, "x-b.xml")).Element("Region").Value);
        }

        [Fact]
        public void Install_MissingFileWithBracesInPath_VerboseGivesCode21()
        {
            // A path with braces that does not exist must still give code 21 and its message under
            // -v.
            var (code, output) = Run("-i", Path.Combine(Path.GetTempPath(), "{" + Guid.NewGuid() + "}.xml"), "-v");
            Assert.Equal(21, code);
            Assert.Contains("could not be found or parsed", output);
        }

        [Fact]
        public void Uninstall_CultureTheRuntimeDoesNotList_IsCancelledWithWarning()
        {
            // The runtime does not list the custom culture, so the uninstall is cancelled with a
            // WARNING line, yet the exit code stays 0.
            var (code, output) = Run("-u", Culture, "-v");
            Assert.Equal(0, code);
            Assert.Contains("WARNING: Provided culture code " + Culture + " was not found", output);
        }

        /// <summary>
        /// Codes by cause: 21 when the file can't be read as a definition (here an unknown Colour
        /// element), 22 when Name, BasedOn or a supported digit shape is missing or wrong, 23 when
        /// the base culture zz-QQ does not exist.
        /// </summary>
        [Theory]
        [InlineData("<Name>x-a</Name><BasedOn>fa-IR</BasedOn><Colour>red</Colour>", 21, "could not be found or parsed")]
        [InlineData("<BasedOn>fa-IR</BasedOn>", 22, "does not define a culture code")]
        [InlineData("<Name>x-a</Name>", 22, "does not define which existing culture")]
        [InlineData("<Name>x-a</Name><BasedOn>zz-QQ</BasedOn>", 23, "zz-QQ was not found")]
        [InlineData("<Name>x-a</Name><BasedOn>fa-IR</BasedOn><NumberFormat><DigitSubstitution>Roman</DigitSubstitution></NumberFormat>", 22, "unsupported digitshape Roman")]
        public void Install_BadDefinition_GivesItsErrorCode(string xml, int expected, string text)
        {
            var (code, output) = Run("-i", DataFile(xml));
            Assert.Equal(expected, code);
            Assert.Contains(text, output);
            // Every failure happens before anything is written, so the store folder is never
            // created.
            Assert.False(Directory.Exists(store));
        }

        /// <summary>
        /// -i without its file gives 1; an unknown switch, an extra switch or a switch without its
        /// dash gives 2, and each message starts with "ERROR:".
        /// </summary>
        [Theory]
        [InlineData(1, "-i")]
        [InlineData(2, "-x", "y")]
        [InlineData(2, "-t", "fa-IR", "-q")]
        [InlineData(2, "t", "fa-IR")]
        public void WrongArguments_GiveErrorCode(int expected, params string[] args)
        {
            var (code, output) = Run(args);
            Assert.Equal(expected, code);
            Assert.StartsWith("ERROR:", output);
        }
    }
}
