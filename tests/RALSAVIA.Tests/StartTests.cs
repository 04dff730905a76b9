/*
 * Tests command-line parsing and the start dialog's mode entries. Parse gives each case a fresh
 * ArgumentParser, so no state is carried between cases. Each InlineData row pairs the expected
 * mode with the arguments, passed in through the params array.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Application;
using Ixrano.RALSAVIA.Application.ViewModels.Mode;
using Xunit;

namespace RALSAVIA.Tests
{
    // The start: App.ApplicationStartup hands the command line to ArgumentParser and its mode to ModeHandler.
    public class StartTests
    {
        private static ArgumentParser Parse(params string[] args)
        {
            var parser = new ArgumentParser();
            parser.ParseArgumentList(args.ToList());
            return parser;
        }

        [Theory]
        [InlineData(Mode.NoModeSet)]
        [InlineData(Mode.Default, "-d")]
        [InlineData(Mode.NewBicProject, "-n")]
        [InlineData(Mode.OpenBicProject, "-O")]
        [InlineData(Mode.EditBicProgram, "-e")]
        [InlineData(Mode.ModeFixAndWrite, "-cw")]
        [InlineData(Mode.WriteProgramToEcu, "-w")]
        [InlineData(Mode.UploadBicProgramAndSaveAsFile, "-u")]
        [InlineData(Mode.FaultSearch, "-f")]
        [InlineData(Mode.FaultSearchWithOutput, "-fo", "-output", "Lamp")]
        [InlineData(Mode.FaultSearchWithInput, "-fi", "-input", "Switch")]
        [InlineData(Mode.EditBicProgram, "-n", "unknown", "-e")]
        public void SwitchSelectsStartMode(Mode expected, params string[] args)
        {
            Assert.Equal(expected, Parse(args).ParsedMode);
        }

        [Fact]
        public void FaultSearchSwitchesCarryTheirNamesAndOnlineFlag()
        {
            // -online may come before the mode switch, and a name with a space arrives as a single
            // argument. Without -online, the start type is Offline.
            var parser = Parse("-online", "-fo", "-output", "Work Light", "-input", "Door");
            Assert.Equal(StartType.Online, parser.StartType);
            Assert.Equal("Work Light", parser.OutputName);
            Assert.Equal("Door", parser.InputName);
            Assert.Equal(StartType.Offline, Parse("-e").StartType);
        }

        [Fact]
        public void ValueSwitchWithoutValueLeavesNameUnset()
        {
            // -output as the last argument has no value after it, so OutputName stays null but the
            // mode is still set.
            var parser = Parse("-fo", "-output");
            Assert.Null(parser.OutputName);
            Assert.Equal(Mode.FaultSearchWithOutput, parser.ParsedMode);
        }

        // The start-up dialog offers new/open only when no vehicle is connected.
        [Theory]
        [InlineData(ModeToShowUser.NewBicProjectMode, false, Mode.NewBicProject, true)]
        [InlineData(ModeToShowUser.NewBicProjectMode, true, Mode.NewBicProject, false)]
        [InlineData(ModeToShowUser.OpenBicProjectMode, true, Mode.OpenBicProject, false)]
        public void StartDialogModeAvailability(ModeToShowUser shown, bool connected, Mode mode, bool available)
        {
            var viewModel = new ModeViewModel(shown, connected);
            Assert.Equal(mode, viewModel.Mode);
            Assert.Equal(available, viewModel.IsAvailiable);
        }
    }
}
