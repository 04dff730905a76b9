/*
 * Runs the DiagnosticServer program as a Mono child process and drives it end to end through a
 * dispatcher: read the vehicle's numbers, compile a one-connection program for them, write it,
 * wait for the write's progress callbacks, read it back and keep a project file on the server.
 * ServerPort serializes every test that needs the fixed port, across processes, through a named
 * mutex. The server is killed and its folder deleted in finally, so a failing assertion does not
 * leave it running.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Obvavia;
using Xunit;

namespace Ixrano.RALSAVIA.Communication.Tests
{
    /// <summary>
    /// The diagnostic server listens on the fixed net.tcp port; tests that start it and tests that need it absent
    /// (here and in RALSAVIA.Tests) take this machine-wide lock in turn.
    /// </summary>
    internal static class ServerPort
    {
        public static void Exclusive(Action test)
        {
            // The Global\ prefix makes the mutex visible machine-wide; it is created without
            // initial ownership.
            using var port = new Mutex(false, @"Global\RALSAVIA.DiagnosticServerPort");
            // Blocks until no other test holds the port; the release in finally keeps an exception
            // in the test from blocking others.
            port.WaitOne();
            try { test(); }
            finally { port.ReleaseMutex(); }
        }
    }

    public class DiagnosticServerTests
    {
        [Fact]
        public void A_program_compiled_for_the_vehicle_is_written_read_back_and_its_project_kept() => ServerPort.Exclusive(() =>
        {
            // Run from a folder of its own: Mono would load the client's System.ServiceModel.dll lying beside the tests.
            string folder = Directory.CreateTempSubdirectory().FullName;
            File.Copy(Path.Combine(AppContext.BaseDirectory, "DiagnosticServer.exe"), Path.Combine(folder, "DiagnosticServer.exe"));
            using Process server = Process.Start(new ProcessStartInfo("mono", "DiagnosticServer.exe") { WorkingDirectory = folder, RedirectStandardOutput = true });
            try
            {
                var started = server.StandardOutput.ReadLineAsync();
                // The server's first output line must arrive within a minute and contain
                // "listening" before any call is made; the failure message shows that line, or "no
                // answer" if none came.
                Assert.True(started.Wait(TimeSpan.FromMinutes(1)) && started.Result?.Contains("listening") == true, started.IsCompleted ? started.Result : "no answer");

                var dispatcher = new CommunicationManager().DiagnosticCommunicationDispatcher;
                dispatcher.GetBciCompleteNumber(out string completeNumber, out _);
                dispatcher.ReadLanguageVersion(out string version, out _);
                dispatcher.ReadAvailableIds(out string ids, out _);
                dispatcher.GetLicenseSerialNumber(out uint licence);
                Assert.Equal(("2500001", "1.0.0.0"), (completeNumber, version));

                // The version and available ids read from the server select the language
                // definition, so the compiled program fits this server; the licence serial goes
                // into the compilation.
                var languageManager = new LanguageManagerFactory().CreateInstance("BCI3", version, ids);
                var schema = languageManager.Bic.CreateAndAddSchema();
                var input = schema.CreateAndAddItem(languageManager.Database.GetAvailableInputs().Single(i => i.Name == "BWE-MasterDigitalInput1High"));
                var output = schema.CreateAndAddItem(languageManager.Database.GetAvailableOutputs().First(o => o.Name.StartsWith("BWE-MasterOut1")));
                // One input wired to one output gives a minimal program that still compiles.
                schema.Connect(input.OutputConnectors[0], output.InputConnectors[0]);
                IBicProgram program = languageManager.CompileBic(false, licence);

                var results = new BlockingCollection<ProgressResult>();
                // Subscribed before WriteBicProgram so no progress report sent during the write is
                // missed.
                dispatcher.ProgressCallBackEvent += progress => results.Add(progress.ProgressResult);
                dispatcher.WriteBicProgram(program.CompleteBicProgram);
                ProgressResult result = ProgressResult.Pending;
                // TryTake waits up to 30 seconds per report; the loop stops at the first report
                // other than Pending, or when none arrives in time.
                while (result == ProgressResult.Pending && results.TryTake(out result, TimeSpan.FromSeconds(30))) { }
                Assert.Equal(ProgressResult.Succedded, result);

                dispatcher.ReadBicProgram(out string programRead, out _, out IServerErrorInfo error);
                // Error code 0 and identical text show the program was stored unchanged.
                Assert.Equal((0L, program.CompleteBicProgram), (error.ErrorCode, programRead));

                byte[] project = Encoding.UTF8.GetBytes("<Project />");
                // The project is stored under the program identifier and must come back byte for
                // byte.
                dispatcher.UploadConfigFileToIxrano(program.ProgramIdentifier.ToString(), project, out UploadBicProjectResult uploaded);
                dispatcher.DownloadBicConfigFile(program.ProgramIdentifier.ToString(), out byte[] downloaded, out DownloadBicProjectResult download);
                Assert.Equal((UploadBicProjectResult.Success, DownloadBicProjectResult.Success), (uploaded, download));
                Assert.Equal(project, downloaded);
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
                Directory.Delete(folder, true);
            }
        });
    }
}
