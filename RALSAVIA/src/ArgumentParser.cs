/*
 * Turns command-line switches into a start mode, an online flag and optional input and output
 * names, held by one shared instance that is created lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ixrano.RALSAVIA.Application
{
	internal class ArgumentParser
	{
		private static ArgumentParser _instance = null;

		public string OutputName { get; private set; }

		public string InputName { get; private set; }

		public static ArgumentParser Instance
		{
			get
			{
				// The instance is created on first access and reused afterwards.
				return _instance ?? (_instance = new ArgumentParser());
			}
		}

		public Mode ParsedMode = Mode.NoModeSet;
		public StartType StartType = StartType.Offline;

		public void ParseArgumentList(List<string> args)
		{
			for (int i = 0; i < args.Count; i++)
			{
				// Switches match case-insensitively, a later mode switch overrides an earlier one,
				// and unknown arguments are ignored. For example, "-O -output Plan.bic" gives
				// OpenBicProject with OutputName "Plan.bic".
				string arg = args[i].ToLower();

				switch (arg)
				{
					case "-online":
						this.StartType = StartType.Online;
						break;

					case "-w": //Write program to ECU
						this.ParsedMode = Mode.WriteProgramToEcu;
						break;

					case "-e": // EditProgram
						this.ParsedMode = Mode.EditBicProgram;
						break;

					case "-f": //FaultSearch
						this.ParsedMode = Mode.FaultSearch;
						break;

					case "-fo":
						this.ParsedMode = Mode.FaultSearchWithOutput;
						break;

					case "-fi":
						this.ParsedMode = Mode.FaultSearchWithInput;
						break;

					case "-d":
						this.ParsedMode = Mode.Default;
						break;

					case "-cw":
						this.ParsedMode = Mode.ModeFixAndWrite;
						break;

					case "-o": //OpenBicProject
						this.ParsedMode = Mode.OpenBicProject;
						break;

					case "-n": // New project
						this.ParsedMode = Mode.NewBicProject;
						break;

					case "-u":
						this.ParsedMode = Mode.UploadBicProgramAndSaveAsFile;
						break;

					case "-output":
						// The index moves past the value so it is not read as a switch; the value
						// keeps its original casing, and a trailing switch with no value leaves
						// the name unset.
						if (++i < args.Count)
						{
							this.OutputName = args[i];
						}

						break;

					case "-input":
						if (++i < args.Count)
						{
							this.InputName = args[i];
						}

						break;
				}
			}
		}
	}
}
