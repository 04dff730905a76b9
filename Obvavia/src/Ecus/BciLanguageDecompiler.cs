using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.InternalVariables;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Operators;
using Obvavia.LanguageModel.Operators.ArithmeticOperators;
using Obvavia.LanguageModel.Operators.ComparisonOperators;
using Obvavia.LanguageModel.Outputs;
using Obvavia.Utilities;
using Ixrano.Units;
using Ixrano.Units.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvavia.Ecus
{
	/// <summary>
	/// All parsing state lives in instance fields, so an instance handles one program at a time;
	/// ResetForNewBicProgram and ResetForNewSchema return it to a known state.
	/// </summary>
	internal class BciLanguageDecompiler : LanguageDecompiler
	{
		// Inputs and Outputs are populated in the same order that they were retrieved from the BIC program, while decompiling the schema declaration
		readonly List<Input> _inputsFromDb = new List<Input>();
		/// <summary>
		/// Keyed by CID, these two maps hold candidates seen on only one side; when the other side
		/// turns up, the CID becomes an internal variable and leaves the opposite map. Neither
		/// reset method clears them.
		/// </summary>
		Dictionary<uint, Input> _possibleInternalVariableInputs = new Dictionary<uint, Input>();
		Dictionary<uint, Output> _possibleInternalVariableOutputs = new Dictionary<uint, Output>();
		/// <summary>
		/// Keyed by declaration index. Both indices of an analogue PWM pair map to the same Output,
		/// so Count still equals the number of declared output entries.
		/// </summary>
		readonly Dictionary<int, Output> _outputsFromDb = new Dictionary<int, Output>();
		/// <summary>
		/// Only used for the bounds checks in PLOAD and PSTORE.
		/// </summary>
		uint _numberOfPersistentRegisters;
		/// <summary>
		/// One slot per declared temporary register. A slot stays null until RSTORE puts a branch
		/// item in it, and RLOAD adds outputs to that branch.
		/// </summary>
		readonly List<BranchOperator> _temporaryRegisters = new List<BranchOperator>();

		/// <summary>
		/// Operand stack at connector level: each entry is the output connector that produces a
		/// value, plus whether a unit scaling was applied to it.
		/// </summary>
		readonly Stack<DecompiledConnector> _stack = new Stack<DecompiledConnector>();

		/// <summary>
		/// The meta version is set once per program, so only ResetForNewBicProgram resets it, not
		/// ResetForNewSchema.
		/// </summary>
		bool _metaVersionRead = false;
		byte _metaVersion = 0;
		/// <summary>
		/// While above zero, ProcessMetaData appends each META payload to
		/// _sequentialMetaTagsForScopeDeclaration instead of reading it as a command.
		/// </summary>
		int _numberOfSequentialMetaTagsLeftForScopeDeclaration = 0;
		/// <summary>
		/// Created at BEGIN_SCHEMA and rebuilt after a top-level scope declaration; the scope
		/// commands look up scope numbers through it.
		/// </summary>
		SchemaScopeHandler _schemaScopeHandler;

		/// <summary>
		/// Incremented once per DeclareScope; in this class it only appears in trace output.
		/// </summary>
		uint _nextScopeEnumNumber = 0;
		Queue<byte> _sequentialMetaTagsForScopeDeclaration = new Queue<byte>();

		// For analogue PWM decompilation
		readonly Dictionary<int, OutputPin> _analoguePwmOutputsAddedToSchema = new Dictionary<int, OutputPin>();
		/// <summary>
		/// For each declared index of a PWM pair: the connector usage of that identifier and the
		/// declaration index of its partner.
		/// </summary>
		readonly Dictionary<int, (ConnectorUsage connectorUsage, int otherIndex)> _analoguePwmInfo = new Dictionary<int, (ConnectorUsage connectorUsage, int otherIndex)>();

		/// <summary>
		/// Every caller goes through this wrapper so that a null result from Connect turns into an
		/// exception named after the command.
		/// </summary>
		private void CreateConnection(string commandName, Connector sourceConnector, Connector destinationConnector)
		{
			var connection = CurrentSchema.Connect(sourceConnector, destinationConnector);
			if (connection == null)
			{
				throw new InternalErrorException($"{commandName}: Failed to create connection!");
			}
		}

		/// <summary>
		/// Rewinds the program queue, clears all schema state and the meta version, and replaces
		/// Bic with a new instance, so each call starts reading from the first byte.
		/// </summary>
		private void ResetForNewBicProgram(IDecompilationBicProgram bicProgram, Database.Database database)
		{
			BicProgram = bicProgram;
			BicProgram.ResetProgramDataQueue();
			Database = database;
			ResetForNewSchema();

			_metaVersionRead = false;
			_metaVersion = 0;

			Bic = new BodyworkInterfaceConfiguration();
		}

		/// <summary>
		/// Called at END_SCHEMA and on every program reset. It leaves the internal-variable
		/// candidate maps alone.
		/// </summary>
		private void ResetForNewSchema()
		{
			CurrentSchema = null;
			_schemaScopeHandler = null;

			_nextScopeEnumNumber = 0;

			_stack.Clear();

			_inputsFromDb.Clear();
			_outputsFromDb.Clear();
			_temporaryRegisters.Clear();

			_numberOfPersistentRegisters = 0;

			_analoguePwmOutputsAddedToSchema.Clear();
			_analoguePwmInfo.Clear();

			_numberOfSequentialMetaTagsLeftForScopeDeclaration = 0;
			// A new queue rather than Clear, because ProcessMetaDeclareSchemaScopes may have
			// stored a reference to a META payload queue in this field.
			_sequentialMetaTagsForScopeDeclaration = new Queue<byte>();
		}

		/// <summary>
		///  Check if there are any inter variables in the program data.
		/// </summary>
		public void RetrieveInternalVariablesFromBicProgramString()
		{
			Trace("CheckAndReplaceInternalVariables");
			// Number of initializers and declarations
			byte inputs = TryDequeueNextProgramDataByte("Method RetrieveInternalVariablesFromBicProgramString trying to fetch number of inputs");
			byte outputs = TryDequeueNextProgramDataByte("Method RetrieveInternalVariablesFromBicProgramString trying to fetch number of outputs");
			TryDequeueNextProgramDataByte("Method RetrieveInternalVariablesFromBicProgramString trying to fetch number of PersistentRegisters");
			TryDequeueNextProgramDataByte("Method RetrieveInternalVariablesFromBicProgramString trying to fetch number of TemporaryRegisters");
			TryDequeueNextProgramDataByte("Method RetrieveInternalVariablesFromBicProgramString trying to fetch number of stackSize");
			Trace("-- Finding and Declaring inputs");
			// Each input entry is three bytes: driver, CID high byte, CID low byte.
			for (int i = 0; i < inputs; i++)
			{
				byte driver = TryDequeueNextProgramDataByte("Method RetrieveInternalVariablesFromBicProgramString trying to fetch driver");
				byte cidHighByte = TryDequeueNextProgramDataByte("Method RetrieveInternalVariablesFromBicProgramString trying to fetch cid highbyte");
				byte cidLowByte = TryDequeueNextProgramDataByte("Method RetrieveInternalVariablesFromBicProgramString trying to fetch cid lowbyte");

				uint cid = GetCid(cidHighByte, cidLowByte);
				Input input = FindInputInDatabase(cid);
				Type inputType = input.GetType();

				// If the matching output CID was already seen, the variable is registered with the
				// flag true and the output candidate is dropped. The input is then kept as a
				// candidate unless one is already stored for that CID.
				if (IsPossibleInternalVariable(driver, inputType, cid))
				{
					_possibleInternalVariableOutputs.TryGetValue(cid, out Output output);
					if (output != null)
					{
						// cid comes from two bytes, so it is at most 65535 and Convert.ToUInt16
						// cannot overflow. Example: high 0x12, low 0x34 gives 0x1234 = 4660.
						InternalVariable variable = new InternalVariable(Convert.ToUInt16(cid));
						Database.InternalVariableDatabase.AddInternalVariable(variable, variable.Cid.Value, true);
						_possibleInternalVariableOutputs.Remove(cid);
					}
					if (!_possibleInternalVariableInputs.ContainsKey(cid))
					{
						_possibleInternalVariableInputs.Add(cid, input);
					}
				}

				Trace($"-- -- Index {i} = {input.Name}");
			}

			Trace("-- Finding and Declaring Outputs");
			// Output entries are three bytes, plus two more for drivers outside this list. 0x26
			// and 0x27 are in the list here, so an analogue PWM pair reads as two separate
			// three-byte entries. That covers the same bytes and count that BEGIN_SCHEMA uses when
			// it reads the pair together.
			for (int i = 0; i < outputs; i++)
			{
				byte driver = TryDequeueNextProgramDataByte("RetrieveInternalVariablesFromBicProgramString");
				byte cidHighByte = TryDequeueNextProgramDataByte("RetrieveInternalVariablesFromBicProgramString");
				byte cidLowByte = TryDequeueNextProgramDataByte("RetrieveInternalVariablesFromBicProgramString");
				if (driver != 0x01
					&& driver != 0x02
					&& driver != 0x03
					&& driver != 0x28
					&& driver != 0x25
					&& driver != 0x29
					&& driver != 0x26
					&& driver != 0x27)
				{
					TryDequeueNextProgramDataByte("RetrieveInternalVariablesFromBicProgramString");
					TryDequeueNextProgramDataByte("RetrieveInternalVariablesFromBicProgramString");
				}

				uint cid = GetCid(cidHighByte, cidLowByte);
				Output output = FindOutputInDatabase(cid);
				Type outputType = output.GetType();

				// Mirrors the input loop: a pending input with the same CID completes the pair and
				// is registered with the flag false.
				if (IsPossibleInternalVariable(driver, outputType, cid))
				{
					_possibleInternalVariableInputs.TryGetValue(cid, out Input input);
					if (input != null)
					{
						InternalVariable variable = new InternalVariable(Convert.ToUInt16(cid));
						Database.InternalVariableDatabase.AddInternalVariable(variable, variable.Cid.Value, false);
						_possibleInternalVariableInputs.Remove(cid);
					}
					if (!_possibleInternalVariableOutputs.ContainsKey(cid))
					{
						_possibleInternalVariableOutputs.Add(cid, output);
					}
				}
			}
		}

		/// <summary>
		/// Swaps the copy in as BicProgram, runs the header pass at each BeginSchema byte, and
		/// finally swaps the original back in, which rewinds it and creates a fresh Bic.
		/// </summary>
		public void DecompileForInternalVariables(BicProgram copyOfOriginalBicProgram)
		{
			IDecompilationBicProgram originalBicProgram = BicProgram;
			ResetForNewBicProgram(copyOfOriginalBicProgram, Database);

			byte currentByte = 0;
			byte firstCommand = 0;

			bool shouldEnd = false;
			// Every byte is examined one at a time without parsing operands; only bytes consumed
			// inside RetrieveInternalVariablesFromBicProgramString are skipped.
			while (copyOfOriginalBicProgram.DequeueNextProgramDataByte(ref currentByte))
			{
				switch (currentByte)
				{
					case (byte)Command.BeginSchema:
						if (firstCommand != 0xF2 || firstCommand == (byte)Command.EndSchema)
						{
							RetrieveInternalVariablesFromBicProgramString();
						}
						break;
					case (byte)Command.Bye:
						// A Bye byte ends the scan only when the last byte recorded in
						// firstCommand is EndSchema; otherwise the scan goes on to the end of the
						// queue.
						if (firstCommand == (byte)Command.EndSchema)
						{
							shouldEnd = true;
						}
						break;
					default:
						// Records the latest byte that was neither BeginSchema nor Bye.
						firstCommand = currentByte;
						break;
				}
				if (shouldEnd)
				{
					break;
				}
			}

			// Restores the original program and rewinds it, so the main loop starts again at the
			// first byte.
			ResetForNewBicProgram(originalBicProgram, Database);
		}

		/// <summary>
		/// Creates the BodyworkInterfaceConfiguration that is returned. The internal-variable pass
		/// must finish first, and each Process method consumes its own operand bytes, so every
		/// dequeue in the loop below lands on a command byte.
		/// </summary>
		public override BodyworkInterfaceConfiguration Decompile(TraceCallback traceCallback, IDecompilationBicProgram bicProgram, Database.Database database)
		{

			SetTraceCallback(traceCallback);
			ResetForNewBicProgram(bicProgram, database);
			Bic.DecompilationMode = true;

			byte currentByte = 0;
			bool shouldEnd = false;
			// Bic programs can have different first bytes. Include this workaround to reset the state of the program queue while mapping the internal variables.
			BicProgram copyOfOriginalBicProgram = new BicProgram((bicProgram as BicProgram).CompleteBicProgram);
			DecompileForInternalVariables(copyOfOriginalBicProgram);

			while (BicProgram.DequeueNextProgramDataByte(ref currentByte))
			{
				switch (currentByte)
				{
					case (byte)Command.BeginSchema:
						ProcessBeginSchema();
						break;
					case (byte)Command.EndSchema:
						ProcessEndSchema();
						break;
					case (byte)Command.Iload:
						ProcessILoad();
						break;
					case (byte)Command.OStore:
						ProcessOStore();
						break;
					case (byte)Command.RLoad:
						ProcessRLoad();
						break;
					case (byte)Command.RStore:
						ProcessRStore();
						break;
					case (byte)Command.PLoad:
						ProcessPLoad();
						break;
					case (byte)Command.PStore:
						ProcessPStore();
						break;
					case (byte)Command.And:
						ProcessAnd();
						break;
					case (byte)Command.Or:
						ProcessOr();
						break;
					case (byte)Command.Not:
						ProcessNot();
						break;
					case (byte)Command.Toggle:
						ProcessToggle();
						break;
					case (byte)Command.SetReset:
						ProcessSetReset();
						break;
					case (byte)Command.Constant:
						ProcessConstant();
						break;
					case (byte)Command.Timer:
						ProcessTimer();
						break;
					case (byte)Command.OnDelayTimer:
						ProcessOnDelayTimer();
						break;
					case (byte)Command.OffDelayTimer:
						ProcessOffDelayTimer();
						break;
					case (byte)Command.GreaterThan:
						ProcessGreaterThan();
						break;
					case (byte)Command.GreaterThanOrEqualTo:
						ProcessGreaterThanOrEqualTo();
						break;
					case (byte)Command.LessThan:
						ProcessLessThan();
						break;
					case (byte)Command.LessThanOrEqualTo:
						ProcessLessThanOrEqualTo();
						break;
					case (byte)Command.NotEqualTo:
						ProcessNotEqualTo();
						break;
					case (byte)Command.EqualTo:
						ProcessEqualTo();
						break;
					case (byte)Command.Add:
						ProcessAdd();
						break;
					case (byte)Command.Subtract:
						ProcessSubtract();
						break;
					case (byte)Command.Multiply:
						ProcessMultiply();
						break;
					case (byte)Command.Divide:
						ProcessDivide();
						break;
					// All four scaling commands share one handler, which gets the command byte
					// already taken from the queue.
					case (byte)Command.ScaleDiv:
					case (byte)Command.ScaleOffset:
					case (byte)Command.ScaleMult:
					case (byte)Command.ScaleMultPowTen:
						ProcessUnitScaling(currentByte);
						break;
					case (byte)Command.SampleAndHold:
						ProcessSampleAndHold();
						break;
					case (byte)Command.AnalogueSwitch:
						ProcessAnalogueSwitch();
						break;
					case (byte)Command.PulseGenerator:
						ProcessPulseGenerator();
						break;
					case (byte)Command.StepwiseLinearConversion:
						ProcessStepwiseLinearConversion();
						break;
					case (byte)Command.Bye:
						ProcessBye();
						// Nothing after BYE is read.
						shouldEnd = true;
						break;
					case (byte)Command.MetaData:
						ProcessMetaData();
						break;
					case (byte)Command.PersistentToggle:
						ProcessPersistentToggle();
						break;
					case (byte)Command.PersistentSampleAndHold:
						ProcessPersistentSampleAndHold();
						break;
					case (byte)Command.PersistentSetReset:
						ProcessPersistentSetReset();
						break;
					case (byte)Command.BooleanSwitch:
						ProcessBooleanSwitch();
						break;
					case (byte)Command.PushButtton:
						ProcessPushButton();
						break;
					case (byte)Command.PersistentPushButton:
						ProcessPersistentPushButton();
						break;
					case (byte)Command.SignalConfiguration:
						ProcessSignalConfiguration(database.SignalConfigurationDatabase);
						break;
					default:
						// A byte with no known command stops the run and reports the current
						// program index.
						throw new DecompilationException("Unknown command encountered!", BicProgram.CurrentIndexInProgram);
				}

				if (shouldEnd)
				{
					break;
				}
			}

			// The queue ran out before a BYE command was found.
			if (!shouldEnd)
			{
				throw new DecompilationException("Program ended prematurely. No BYE command found.", BicProgram.CurrentIndexInProgram);
			}

			Bic.DecompilationMode = false;
			return Bic;
		}

		/// <summary>
		/// Requires the exact runtime type by full-name comparison, so a subclass of UnknownInput
		/// or UnknownOutput does not match. The CID must lie inclusively inside the digital
		/// identifier space; with a space of (100, 200), CID 150 with driver 1 on an UnknownInput
		/// qualifies, and CID 201 does not.
		/// </summary>
		private bool IsPossibleInternalVariable(byte driver, Type type, uint cid)
		{
			var idSpace = Database.InternalVariableDatabase.GetDigitalIdentifierSpace();

			int from = idSpace.Item1;
			int to = idSpace.Item2;

			bool withinIdSpace = cid >= from && cid <= to;
			if ((type.FullName == "Obvavia.LanguageModel.Inputs.UnknownInput" && driver == 1) && withinIdSpace)
			{
				return true;
			}
			if ((type.FullName == "Obvavia.LanguageModel.Outputs.UnknownOutput" && driver == 41) && withinIdSpace)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only one schema can be open at a time. After the five-byte header come the input
		/// entries, then the output entries, then register setup; ILOAD, OSTORE, RLOAD and the rest
		/// index into the tables filled here.
		/// </summary>
		private void ProcessBeginSchema()
		{
			if (CurrentSchema != null)
			{
				throw new DecompilationException("BEGIN_SCHEMA found before a previous one has ended!", BicProgram.CurrentIndexInProgram);
			}

			Trace("BEGIN_SCHEMA");
			CurrentSchema = Bic.CreateAndAddSchema();
			_schemaScopeHandler = new SchemaScopeHandler(CurrentSchema);

			byte numberOfInputs = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
			byte numberOfOutputs = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
			byte numberOfPermanentRegisters = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
			byte numberOfTemporaryRegisters = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
			byte stackSize = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");

			Trace($"-- Inputs: {numberOfInputs}");
			Trace($"-- Outputs: {numberOfOutputs}");
			Trace($"-- Persistent Registers: {numberOfPermanentRegisters}");
			Trace($"-- Temporary Registers: {numberOfTemporaryRegisters}");
			Trace($"-- Stack Size: {stackSize}");

			Trace("-- Finding and Declaring Inputs");
			for (int i = 0; i < numberOfInputs; i++)
			{
				// The driver byte of an input entry is read only to keep the queue aligned.
				TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
				byte cidHighByte = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
				byte cidLowByte = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");

				uint cid = GetCid(cidHighByte, cidLowByte);
				Input input = FindInputInDatabase(cid);
				// The list position is the index that ILOAD uses later.
				_inputsFromDb.Add(input);

				Trace($"-- -- Index {i} = {input.Name}");
			}

			Trace("-- Finding and Declaring Outputs");
			for (int i = 0; i < numberOfOutputs; i++)
			{
				byte driver = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
				byte cidHighByte = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
				byte cidLowByte = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");

				uint cid = GetCid(cidHighByte, cidLowByte);
				Output output = FindOutputInDatabase(cid);
				// Two consecutive output entries form one analogue PWM pin. The second triple is
				// read here and the loop counter is advanced, so the pair covers two declared
				// indices. Example: entries 3 and 4 give _analoguePwmInfo[3] = (usage of the first
				// CID, 4), _analoguePwmInfo[4] = (usage of the second CID, 3), and both
				// _outputsFromDb entries hold the same Output.
				if (driver == 0x26 || driver == 0x27)
				{
					// Analogue PWM
					byte firstAnaloguePwmDriver = driver;
					uint firstAnaloguePwmCid = cid;

					byte secondAnaloguePwmDriver = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
					byte secondAnaloguePwmCidHighByte = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
					byte secondAnaloguePwmCidLowByte = TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
					uint secondAnaloguePwmCid = GetCid(secondAnaloguePwmCidHighByte, secondAnaloguePwmCidLowByte);

					CheckValidityOfAnaloguePwmDrivers(firstAnaloguePwmDriver, secondAnaloguePwmDriver);
					CheckValidityOfAnaloguePwmIdentifiers(firstAnaloguePwmCid, secondAnaloguePwmCid, out ConnectorUsage connectorUsageForFirstIdentifier, out ConnectorUsage connectorUsageForSecondIdentifier);

					int indexForFirstIdentifier = i;
					int indexForSecondIdentifier = ++i;

					_analoguePwmInfo[indexForFirstIdentifier] = (connectorUsageForFirstIdentifier, indexForSecondIdentifier);
					_analoguePwmInfo[indexForSecondIdentifier] = (connectorUsageForSecondIdentifier, indexForFirstIdentifier);
					_outputsFromDb[indexForFirstIdentifier] = output;
					_outputsFromDb[indexForSecondIdentifier] = output;
					Trace($"-- -- Index {indexForFirstIdentifier} = {output.Name} ({_analoguePwmInfo[indexForFirstIdentifier].connectorUsage})");
					Trace($"-- -- Index {indexForSecondIdentifier} = {output.Name} ({_analoguePwmInfo[indexForSecondIdentifier].connectorUsage})");
				}
				else
				{
					// Any other output that is not analogue PWM
					if (driver != 0x01
						&& driver != 0x02
						&& driver != 0x03
						&& driver != 0x28
						&& driver != 0x25
						&& driver != 0x29)
					{
						TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
						TryDequeueNextProgramDataByte("BEGIN_SCHEMA");
					}

					_outputsFromDb[i] = output;
					Trace($"-- -- Index {i} = {output.Name}");
				}

				// Output pins get their ElectricalCharacteristic from the driver lists; a driver
				// found in none of them stops the run. For a PWM pair the first driver is used,
				// and CheckValidityOfAnaloguePwmDrivers has already made it equal to the second.
				if (output is OutputPin currentOutputPin)
				{
					if (DefinedVariables.HighSideOutputPinDrivers.Contains(driver))
					{
						currentOutputPin.ElectricalCharacteristic = ElectricalCharacteristic.HighSide;
					}
					else if (DefinedVariables.LowSideOutputPinDrivers.Contains(driver))
					{
						currentOutputPin.ElectricalCharacteristic = ElectricalCharacteristic.LowSide;
					}
					else if (DefinedVariables.PushPullOutputPinDrivers.Contains(driver))
					{
						currentOutputPin.ElectricalCharacteristic = ElectricalCharacteristic.PushPull;
					}
					else
					{
						throw new DecompilationException($"Found driver 0x{driver:X2} with unknown ElectricalCharacteristic when declaring OutputPin {output.Name}", BicProgram.CurrentIndexInProgram);
					}

					Trace($"-- -- -- Assigned {currentOutputPin.ElectricalCharacteristic} ElectricalCharacteristic");
				}
			}

			// Persistent registers are only counted, while temporary registers get null
			// placeholders. RLOAD can then tell a register that was declared but not yet stored.
			_numberOfPersistentRegisters = numberOfPermanentRegisters;

			for (int i = 0; i < numberOfTemporaryRegisters; i++)
			{
				_temporaryRegisters.Add(null);
			}
		}

		private void CheckValidityOfAnaloguePwmDrivers(byte firstAnaloguePwmDriver, byte secondAnaloguePwmDriver)
		{
			// Driver for analogue PWM are 0x26 and 0x27. Both need to be equal for both to be valid.
			if (firstAnaloguePwmDriver != secondAnaloguePwmDriver)
			{
				throw new DecompilationException("Decompilation failed while reading data from declared outputs. Trying to decompile an output as an analogue PWM output, but the output has no support for analogue PWM.", BicProgram.CurrentIndexInProgram);
			}
		}

		/// <summary>
		/// Checks in order: both CIDs resolve to output pins with analogue PWM support, the CIDs
		/// differ, both resolve to the same Output, and the database holds a connector usage for
		/// each CID. Any failure stops the run.
		/// </summary>
		private void CheckValidityOfAnaloguePwmIdentifiers(uint firstAnaloguePwmCid, uint secondAnaloguePwmCid, out ConnectorUsage connectorUsageForFirstIdentifier, out ConnectorUsage connectorUsageForSecondIdentifier)
		{
			Output firstOutput = FindOutputInDatabase(firstAnaloguePwmCid);
			Output secondOutput = FindOutputInDatabase(secondAnaloguePwmCid);

			if (!(firstOutput is OutputPin firstOutputPin) || !firstOutputPin.HasAnaloguePwmSupport()
				|| !(secondOutput is OutputPin secondOutputPin) || !secondOutputPin.HasAnaloguePwmSupport())
			{
				throw new DecompilationException("Decompilation failed while reading data from declared outputs. Trying to decompile an output as an analogue PWM output, but the output has no support for analogue PWM.", BicProgram.CurrentIndexInProgram);
			}

			if (firstAnaloguePwmCid == secondAnaloguePwmCid)
			{
				throw new DecompilationException("Decompilation failed while reading data from declared outputs. Trying to decompile the same analogue PWM identifier twice.", BicProgram.CurrentIndexInProgram);
			}

			if (!firstOutput.Equals(secondOutput))
			{
				throw new DecompilationException("Decompilation failed while reading data from declared outputs. Trying to decompile two analogue PWM identifers that do not belong to the same output.", BicProgram.CurrentIndexInProgram);
			}

			if (!Database.UsagesForIdentifiers.TryGetValue(firstAnaloguePwmCid, out connectorUsageForFirstIdentifier)
				|| !Database.UsagesForIdentifiers.TryGetValue(secondAnaloguePwmCid, out connectorUsageForSecondIdentifier))
			{
				throw new DecompilationException("Decompilation failed while reading data from declared outputs. Trying to decompile an identifier as an analogue PWM identifier, but the database does not contain any context of analogue PWM usage for that identifier.", BicProgram.CurrentIndexInProgram);
			}
		}

		private static uint GetCid(byte cidHighByte, byte cidLowByte)
		{
			// CID is always parsed as UINT16. We know nothing can ever have a CID with value higher than 65 535.
			// We're putting data into larger variables since data is stored in little endian order in the input data, which then would get the wrong value if we just parsed shorter variables.
			return BitConverter.ToUInt32(new[] { cidLowByte, cidHighByte, (byte)0x00, (byte)0x00 }, 0);
		}

		/// <summary>
		/// The stack must be empty. The method then removes branch items that have a single output
		/// and are connected on both sides, and links their source straight to their destination.
		/// Example: ILOAD 0, RSTORE 0, OSTORE 0 builds input, then branch, then output; the branch
		/// is never RLOADed, so it keeps one output and is replaced by a direct input-to-output
		/// connection.
		/// </summary>
		private void ProcessEndSchema()
		{
			if (CurrentSchema == null)
			{
				throw new DecompilationException("END_SCHEMA found before Schema was begun!", BicProgram.CurrentIndexInProgram);
			}

			Trace("END_SCHEMA");

			if (_stack.Count > 0)
			{
				throw new DecompilationException("END_SCHEMA: Stack not empty when schema ended!", BicProgram.CurrentIndexInProgram);
			}

			foreach (var item in CurrentSchema.Items)
			{
				if (item is BranchOperator branchOperator)
				{
					/*
					 * Remove single input branches (RSTORE's)
					 * Make sure they are connected on both sides
					 */

					if (branchOperator.OutputConnectors.Length == 1 && branchOperator.InputConnectors[0].IsConnected && branchOperator.OutputConnectors[0].IsConnected)
					{
						var sourceConnector = branchOperator.InputConnectors[0].ConnectedTo.Source;
						var destinationConnector = branchOperator.OutputConnectors[0].ConnectedTo.Destination;

						CurrentSchema.RemoveItem(branchOperator);

						CreateConnection("END_SCHEMA", sourceConnector, destinationConnector);
					}
				}
			}

			// Clears every per-schema table, so indices declared in this schema are not valid in
			// the next.
			ResetForNewSchema();
		}

		private void ProcessBye()
		{
			Trace("BYE");

			// BYE is only accepted once every schema has been ended.
			if (CurrentSchema != null)
			{
				throw new DecompilationException("BYE found before Schema was ended!", BicProgram.CurrentIndexInProgram);
			}
		}

		/// <summary>
		/// Each ILOAD calls CreateAndAddItem again for the declared input and pushes that item's
		/// first output connector.
		/// </summary>
		private void ProcessILoad()
		{
			ThrowIfOutsideSchema("ILOAD");

			byte inputIndex = TryDequeueNextProgramDataByte("ILOAD");
			Trace($"ILOAD {inputIndex}");

			// The index is one byte, so it is checked against the number of declared inputs.
			if (inputIndex >= _inputsFromDb.Count)
			{
				throw new DecompilationException($"ILOAD: Trying to load undeclared input index {inputIndex}. Number of declared inputs is {_inputsFromDb.Count}.", BicProgram.CurrentIndexInProgram);
			}

			var newItem = CurrentSchema.CreateAndAddItem(_inputsFromDb[inputIndex]);

			if (newItem.OutputConnectors.Length != 0)
			{
				_stack.Push(newItem.OutputConnectors[0].AsDecompiledConnector());
			}
			else
			{
				throw new InternalErrorException("Input found with no output connector!");
			}
		}

		private void ProcessOStore()
		{
			ThrowIfOutsideSchema("OSTORE");

			byte outputIndex = TryDequeueNextProgramDataByte("OSTORE");
			Trace($"OSTORE {outputIndex}");

			// Keys in _outputsFromDb run from 0 to Count - 1, so this bound matches the declared
			// entries, including both halves of PWM pairs.
			if (outputIndex >= _outputsFromDb.Count)
			{
				throw new DecompilationException($"OSTORE: Trying to store to undeclared output index {outputIndex}. Number of declared outputs is {_outputsFromDb.Count}.", BicProgram.CurrentIndexInProgram);
			}

			if (_stack.Count <= 0)
			{
				throw new DecompilationException("OSTORE used when stack was empty! Nothing to pop and connect to output.", BicProgram.CurrentIndexInProgram);
			}
			var decompiledConnectionInfo = _stack.Pop();
			// The first store to either index of a PWM pair creates one pin, turns it into an
			// analogue PWM pin, registers it under both indices, and connects to the input whose
			// ConnectorUsage matches this index. A later store to the pair uses the first input
			// that is still unconnected. Example: with pair 3/4, OSTORE 4 creates the pin, and a
			// later OSTORE 3 reuses it.
			if (_analoguePwmInfo.TryGetValue(outputIndex, out var analoguePwmInfoForCurrentIndex))
			{
				Connector targetConnector;
				if (!_analoguePwmOutputsAddedToSchema.ContainsKey(outputIndex))
				{
					if (!(CurrentSchema.CreateAndAddItem(_outputsFromDb[outputIndex]) is OutputPin output))
					{
						throw new DecompilationException("Trying to decompile and analogue PWM output that was not an output pin.", BicProgram.CurrentIndexInProgram);
					}
					output.TransformToAnaloguePwmOutputPin();
					_analoguePwmOutputsAddedToSchema[outputIndex] = output;
					_analoguePwmOutputsAddedToSchema[analoguePwmInfoForCurrentIndex.otherIndex] = output;
					targetConnector = output.InputConnectors.First(c => c.ConnectorUsage == analoguePwmInfoForCurrentIndex.connectorUsage);
				}
				else
				{
					targetConnector = _analoguePwmOutputsAddedToSchema[outputIndex].InputConnectors.First(c => !c.IsConnected);
				}
				CreateConnection("OSTORE", decompiledConnectionInfo.Connector, targetConnector);
			}
			else
			{
				// A normal output gets a new item for each OSTORE, connected through its first
				// input connector.
				var newItem = CurrentSchema.CreateAndAddItem(_outputsFromDb[outputIndex]);
				if (newItem.InputConnectors.Length != 0)
				{
					CreateConnection("OSTORE", decompiledConnectionInfo.Connector, newItem.InputConnectors[0]);
				}
				else
				{
					throw new InternalErrorException("Output found with no input connector!");
				}
			}
		}

		/// <summary>
		/// Needs a register stored earlier in this schema. Each RLOAD adds one output connector to
		/// that branch and pushes it. Example: a branch with one output has numberOfOutputs = 1,
		/// grows to two outputs, and OutputConnectors[1] is pushed.
		/// </summary>
		private void ProcessRLoad()
		{
			ThrowIfOutsideSchema("RLOAD");

			byte registerIndex = TryDequeueNextProgramDataByte("RLOAD");
			Trace($"RLOAD {registerIndex}");

			if (registerIndex >= _temporaryRegisters.Count)
			{
				throw new DecompilationException($"RLOAD: Trying to load undeclared temp register index {registerIndex}. Number of declared temp registers is {_temporaryRegisters.Count}.", BicProgram.CurrentIndexInProgram);
			}
			if (_temporaryRegisters[registerIndex] == null)
			{
				throw new DecompilationException($"RLOAD: Trying to load temp register {registerIndex} that has not been stored/assigned.", BicProgram.CurrentIndexInProgram);
			}

			var branch = _temporaryRegisters[registerIndex];
			int numberOfOutputs = branch.OutputConnectors.Length;
			branch.AddOutputConnector();
			_stack.Push(branch.OutputConnectors[numberOfOutputs].AsDecompiledConnector());
		}

		/// <summary>
		/// Creates a one-output branch, puts it in the slot (replacing any earlier branch there),
		/// pops the value into the branch input and pushes the branch output. The stack depth is
		/// unchanged, and a branch that is never RLOADed is removed again at END_SCHEMA.
		/// </summary>
		private void ProcessRStore()
		{
			ThrowIfOutsideSchema("RSTORE");

			byte registerIndex = TryDequeueNextProgramDataByte("RSTORE");
			Trace($"RSTORE {registerIndex}");

			if (registerIndex >= _temporaryRegisters.Count)
			{
				throw new DecompilationException($"RSTORE: Trying to store to undeclared temp register index {registerIndex}. Number of declared temp registers is {_temporaryRegisters.Count}.", BicProgram.CurrentIndexInProgram);
			}

			if (_stack.Count <= 0)
			{
				throw new DecompilationException("RSTORE used when stack was empty! Nothing to pop and connect to branch.", BicProgram.CurrentIndexInProgram);
			}

			var addedItem = CurrentSchema.CreateAndAddItem(new BranchOperator(1));
			_temporaryRegisters[registerIndex] = addedItem as BranchOperator;

			var decompiledConnectionInfo = _stack.Pop();
			CreateConnection("RSTORE", decompiledConnectionInfo.Connector, addedItem.InputConnectors[0]);

			_stack.Push(addedItem.OutputConnectors[0].AsDecompiledConnector());
		}

		/// <summary>
		/// Only the index byte is consumed and checked against the declared count; the stack and
		/// the schema are left as they are.
		/// </summary>
		private void ProcessPLoad()
		{
			ThrowIfOutsideSchema("PLOAD");

			byte registerIndex = TryDequeueNextProgramDataByte("PLOAD");
			Trace($"PLOAD {registerIndex}");

			if (registerIndex >= _numberOfPersistentRegisters)
			{
				throw new DecompilationException($"PLOAD: Trying to load undeclared persistent register index {registerIndex}. Number of declared persistent registers is {_numberOfPersistentRegisters}.", BicProgram.CurrentIndexInProgram);
			}
		}

		/// <summary>
		/// Like PLOAD, this only reads the index and checks it against the declared count.
		/// </summary>
		private void ProcessPStore()
		{
			ThrowIfOutsideSchema("PSTORE");

			byte registerIndex = TryDequeueNextProgramDataByte("PSTORE");
			Trace($"PSTORE {registerIndex}");

			if (registerIndex >= _numberOfPersistentRegisters)
			{
				throw new DecompilationException($"PSTORE: Trying to store undeclared persistent register index {registerIndex}. Number of declared persistent registers is {_numberOfPersistentRegisters}.", BicProgram.CurrentIndexInProgram);
			}
		}

		private void ProcessAnd()
		{
			// The operand count byte is read before the schema check inside
			// CreateAndConnectOperator, and at least two operands are required. ADD and MUL follow
			// the same pattern.
			byte numberOfInputs = TryDequeueNextProgramDataByte("NUMBER OF INPUTS");
			ThrowIfNumberOfInputsIsLessThanTwo(numberOfInputs, "AND");
			Trace($"AND {numberOfInputs}");

			CreateAndConnectOperator<AndOperator>("AND", () => new AndOperator(numberOfInputs), numberOfInputs);
		}

		private void ProcessOr()
		{
			byte numberOfInputs = TryDequeueNextProgramDataByte("NUMBER OF INPUTS");
			ThrowIfNumberOfInputsIsLessThanTwo(numberOfInputs, "OR");
			Trace($"OR {numberOfInputs}");

			CreateAndConnectOperator<OrOperator>("OR", () => new OrOperator(numberOfInputs), numberOfInputs);
		}

		private void ProcessNot()
		{
			Trace("NOT");
			// NOT pops exactly one operand.
			CreateAndConnectOperator<NotOperator>("NOT", () => new NotOperator(), 1);
		}

		private void ProcessToggle()
		{
			byte toggleId = TryDequeueNextProgramDataByte("TOGGLE ID");
			Trace($"TOGGLE, ID:{toggleId}");

			// The persistent-capable operator type is preferred whenever the database offers it,
			// created here with IsPersistent false. The other variant is used only otherwise.
			if (Database.GetAvailableOperators().Any(o => o.OperatorType == OperatorType.ToggleWithPersistent))
			{
				CreateAndConnectOperator<ToggleWithPersistentOperator>("TOGGLE", () => new ToggleWithPersistentOperator { Id = toggleId, IsPersistent = false }, 1);
			}
			else
			{
				CreateAndConnectOperator<ToggleOperator>("TOGGLE", () => new ToggleOperator { Id = toggleId }, 1);
			}
		}

		private void ProcessSetReset()
		{
			byte setResetId = TryDequeueNextProgramDataByte("SET-RESET ID");
			Trace($"SET-RESET, ID:{setResetId}");

			if (Database.GetAvailableOperators().Any(o => o.OperatorType == OperatorType.SetResetWithPersistent))
			{
				// SET-RESET uses the default of two operands.
				CreateAndConnectOperator<SetResetWithPersistentOperator>("SET-RESET", () => new SetResetWithPersistentOperator { Id = setResetId, IsPersistent = false });
			}
			else
			{
				CreateAndConnectOperator<SetResetOperator>("SET-RESET", () => new SetResetOperator { Id = setResetId });
			}
		}

		private void ProcessConstant()
		{
			ThrowIfOutsideSchema("CONSTANT");

			// The four constant bytes arrive most significant first. On a little-endian host the
			// array is reversed before ToInt32. Example: 00 00 01 2C gives 300, and FF FF FF FF
			// gives -1.
			byte constantValueByte0 = TryDequeueNextProgramDataByte("CONSTANT VALUE BYTE 0");
			byte constantValueByte1 = TryDequeueNextProgramDataByte("CONSTANT VALUE BYTE 1");
			byte constantValueByte2 = TryDequeueNextProgramDataByte("CONSTANT VALUE BYTE 2");
			byte constantValueByte3 = TryDequeueNextProgramDataByte("CONSTANT VALUE BYTE 3");

			var constantValueArray = new[] { constantValueByte0, constantValueByte1, constantValueByte2, constantValueByte3 };
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(constantValueArray);
			}
			int constantValue = BitConverter.ToInt32(constantValueArray, 0);

			Trace($"CONSTANT, VALUE: {constantValue}");

			// A constant pops nothing and pushes its single output.
			var constant = CurrentSchema.CreateAndAddConstant(constantValue);
			_stack.Push(constant.OutputConnectors[0].AsDecompiledConnector());
		}

		private void ProcessTimer()
		{
			byte timerId = TryDequeueNextProgramDataByte("TIMER ID");
			Trace($"TIMER, ID:{timerId}");

			// TIMER uses the default of two operands, as do the comparison, SUB and DIV operators
			// below.
			CreateAndConnectOperator<TimerOperator>("TIMER", () => new TimerOperator { Id = timerId });
		}

		private void ProcessOnDelayTimer()
		{
			byte onDelayTimerId = TryDequeueNextProgramDataByte("ONDELAYTIMER ID");
			Trace($"ONDELAYTIMER, ID:{onDelayTimerId}");

			// The operand count is given explicitly here, though it equals the default of two.
			CreateAndConnectOperator<OnDelayTimerOperator>("ONDELAYTIMER", () => new OnDelayTimerOperator { Id = onDelayTimerId }, 2);
		}

		private void ProcessOffDelayTimer()
		{
			byte offDelayTimerId = TryDequeueNextProgramDataByte("OFFDELAYTIMER ID");
			Trace($"OFFDELAYTIMER, ID:{offDelayTimerId}");

			CreateAndConnectOperator<OffDelayTimerOperator>("OFFDELAYTIMER", () => new OffDelayTimerOperator { Id = offDelayTimerId }, 2);
		}

		private void ProcessGreaterThan()
		{
			Trace("GREATER_THAN");
			// Operands map to inputs in push order: with the default reversed order, the value
			// pushed first goes to input 0.
			CreateAndConnectOperator<GreaterThanOperator>("GREATER_THAN", () => new GreaterThanOperator());
		}

		private void ProcessGreaterThanOrEqualTo()
		{
			Trace("GREATER_THAN_OR_EQUAL");
			CreateAndConnectOperator<GreaterThanOrEqualToOperator>("GREATER_THAN_OR_EQUAL", () => new GreaterThanOrEqualToOperator());
		}

		private void ProcessLessThan()
		{
			Trace("LESS_THAN");
			CreateAndConnectOperator<LessThanOperator>("LESS_THAN", () => new LessThanOperator());
		}

		private void ProcessLessThanOrEqualTo()
		{
			Trace("LESS_THAN_OR_EQUAL");
			CreateAndConnectOperator<LessThanOrEqualToOperator>("LESS_THAN_OR_EQUAL", () => new LessThanOrEqualToOperator());
		}

		private void ProcessNotEqualTo()
		{
			Trace("NOT_EQUAL");
			CreateAndConnectOperator<NotEqualToOperator>("NOT_EQUAL", () => new NotEqualToOperator());
		}

		private void ProcessEqualTo()
		{
			Trace("EQUAL");
			CreateAndConnectOperator<EqualToOperator>("EQUAL", () => new EqualToOperator());
		}

		private void ProcessAdd()
		{
			byte numberOfInputs = TryDequeueNextProgramDataByte("NUMBER OF INPUTS");
			ThrowIfNumberOfInputsIsLessThanTwo(numberOfInputs, "ADD");
			Trace($"ADD {numberOfInputs}");

			CreateAndConnectOperator<AddOperator>("ADD", () => new AddOperator(numberOfInputs), numberOfInputs);
		}

		private void ProcessSubtract()
		{
			Trace("SUB");
			CreateAndConnectOperator<SubtractOperator>("SUB", () => new SubtractOperator());
		}

		private void ProcessMultiply()
		{
			byte numberOfInputs = TryDequeueNextProgramDataByte("NUMBER OF INPUTS");
			ThrowIfNumberOfInputsIsLessThanTwo(numberOfInputs, "MUL");
			Trace($"MUL {numberOfInputs}");

			CreateAndConnectOperator<MultiplyOperator>("MUL", () => new MultiplyOperator(numberOfInputs), numberOfInputs);
		}

		private void ProcessDivide()
		{
			Trace("DIV");
			CreateAndConnectOperator<DivideOperator>("DIV", () => new DivideOperator());
		}

		private void ProcessStepwiseLinearConversion()
		{
			ThrowIfOutsideSchema("STEPWISE_LINEAR_CONVERSION");

			// A count byte (0 to 255) is followed by that many pairs of signed 32-bit values, each
			// most significant byte first. A count of 0 gives an empty point list.
			byte numberOfDataPoints = TryDequeueNextProgramDataByte("STEPWISE_LINEAR_CONVERSION NUMBER OF DATAPOINTS");

			var dataPoints = new List<(int valueIn, int valueOut)>();
			for (int i = 0; i < numberOfDataPoints; i++)
			{
				byte constantValueInByte0 = TryDequeueNextProgramDataByte("STEPWISE_LINEAR_CONVERSION INVALUE BYTE 0");
				byte constantValueInByte1 = TryDequeueNextProgramDataByte("STEPWISE_LINEAR_CONVERSION INVALUE BYTE 1");
				byte constantValueInByte2 = TryDequeueNextProgramDataByte("STEPWISE_LINEAR_CONVERSION INVALUE BYTE 2");
				byte constantValueInByte3 = TryDequeueNextProgramDataByte("STEPWISE_LINEAR_CONVERSION INVALUE BYTE 3");
				var constantValueInArray = new[] { constantValueInByte0, constantValueInByte1, constantValueInByte2, constantValueInByte3 };

				byte constantValueOutByte0 = TryDequeueNextProgramDataByte("STEPWISE_LINEAR_CONVERSION OUTVALUE BYTE 0");
				byte constantValueOutByte1 = TryDequeueNextProgramDataByte("STEPWISE_LINEAR_CONVERSION OUTVALUE BYTE 1");
				byte constantValueOutByte2 = TryDequeueNextProgramDataByte("STEPWISE_LINEAR_CONVERSION OUTVALUE BYTE 2");
				byte constantValueOutByte3 = TryDequeueNextProgramDataByte("STEPWISE_LINEAR_CONVERSION OUTVALUE BYTE 3");
				var constantValueOutArray = new[] { constantValueOutByte0, constantValueOutByte1, constantValueOutByte2, constantValueOutByte3 };

				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(constantValueInArray);
					Array.Reverse(constantValueOutArray);
				}

				int constantValueIn = BitConverter.ToInt32(constantValueInArray, 0);
				int constantValueOut = BitConverter.ToInt32(constantValueOutArray, 0);

				dataPoints.Add((constantValueIn, constantValueOut));
			}

			Connector sourceConnector = _stack.Pop().Connector;

			Trace($"STEPWISE_LINEAR_CONVERSION, {numberOfDataPoints} POINTS");

			var operatorItem = new StepwiseLinearConversionOperator
			{
				DataPoints = dataPoints
			};
			// The unit of the incoming connector is copied to the operator before it is added to
			// the schema and connected.
			operatorItem.SetInputConnectorUnit(sourceConnector.Unit);

			var addedOperator = CurrentSchema.CreateAndAddItem(operatorItem);
			CreateConnection("STEPWISE_LINEAR_CONVERSION", sourceConnector, addedOperator.InputConnectors[0]);

			_stack.Push(addedOperator.OutputConnectors[0].AsDecompiledConnector());
		}

		/// <summary>
		/// The first scaling command was already taken from the queue by the main loop. Later ones
		/// are found by peeking, and the first byte that is not a scaling command stays in the
		/// queue for the main loop. Example: ScaleMult with 4 operand bytes, then ScaleMultPowTen
		/// with 1, then an ILOAD byte that is peeked and left.
		/// </summary>
		private void ProcessUnitScaling(byte firstCommand)
		{
			ThrowIfOutsideSchema("UNIT_SCALING");

			Trace($"CONNECTOR IS UNIT SCALED");

			byte nextCommand = 0;
			bool currentCommandIsFirstCommand = true;
			bool shouldBreak = false;

			do
			{
				if (currentCommandIsFirstCommand)
				{
					nextCommand = firstCommand;
				}
				else
				{
					// PeekNextProgramDataByte returns false when nothing is left.
					if (!BicProgram.PeekNextProgramDataByte(ref nextCommand))
					{
						throw new DecompilationException("Trying to peek the next program data byte when there was no data left in the queue.", BicProgram.CurrentIndexInProgram);
					}
				}

				switch ((Command)nextCommand)
				{
					case Command.ScaleDiv:
						SkipUnitScalingCommand(Command.ScaleDiv, ref currentCommandIsFirstCommand);
						break;
					case Command.ScaleOffset:
						SkipUnitScalingCommand(Command.ScaleOffset, ref currentCommandIsFirstCommand);
						break;
					case Command.ScaleMult:
						SkipUnitScalingCommand(Command.ScaleMult, ref currentCommandIsFirstCommand);
						break;
					case Command.ScaleMultPowTen:
						SkipUnitScalingCommand(Command.ScaleMultPowTen, ref currentCommandIsFirstCommand);
						break;
					default:
						shouldBreak = true;
						break;
				}

				if (shouldBreak)
				{
					break;
				}

			} while (true);

			// The scaling values are discarded and only the top stack entry is marked. Stack.Peek
			// throws InvalidOperationException when the stack is empty.
			_stack.Peek().IsUnitScaled = true;
		}

		/// <summary>
		/// For the first command no byte is dequeued, because its command byte was already
		/// consumed. For later ones the peeked command byte is dequeued here. ScaleMultPowTen then
		/// carries one operand byte and the other commands carry four.
		/// </summary>
		private void SkipUnitScalingCommand(Command command, ref bool useFirstCommand)
		{
			Trace("Skipping " + command.ToString());

			if (useFirstCommand)
			{
				useFirstCommand = false;
			}
			else
			{
				TryDequeueNextProgramDataByte("Skipping 1 byte");
			}

			if (command == Command.ScaleMultPowTen)
			{
				TryDequeueNextProgramDataByte("Skipping 1 byte");
			}
			else
			{
				TryDequeueNextProgramDataByte("Skipping byte 0");
				TryDequeueNextProgramDataByte("Skipping byte 1");
				TryDequeueNextProgramDataByte("Skipping byte 2");
				TryDequeueNextProgramDataByte("Skipping byte 3");
			}
		}

		private void ProcessPersistentSampleAndHold()
		{
			byte persistentSampleAndHoldId = TryDequeueNextProgramDataByte("PERSISTENT SAMPLE-AND-HOLD ID");
			Trace($"PERSISTENT SAMPLE-AND-HOLD, ID:{persistentSampleAndHoldId}");

			// Both sample-and-hold variants pop three operands and differ only in IsPersistent.
			CreateAndConnectOperator<SampleAndHoldWithPersistentOperator>("PERSISTENT SAMPLE-AND-HOLD", () => new SampleAndHoldWithPersistentOperator()
			{
				Id = persistentSampleAndHoldId,
				IsPersistent = true
			}, 3);
		}

		private void ProcessPersistentToggle()
		{
			byte persistentToggleId = TryDequeueNextProgramDataByte("PERSISTENT TOGGLE ID");
			Trace($"PERSISTENT TOGGLE, ID:{persistentToggleId}");

			// The persistent toggle always uses the persistent-capable type, whatever the database
			// offers.
			CreateAndConnectOperator<ToggleWithPersistentOperator>("PERSISTENT TOGGLE", () => new ToggleWithPersistentOperator { Id = persistentToggleId, IsPersistent = true }, 1);
		}

		private void ProcessPersistentSetReset()
		{
			byte persistentSetResetId = TryDequeueNextProgramDataByte("PERSISTENT SET-RESET ID");
			Trace($"PERSISTENT SET-RESET, ID:{persistentSetResetId}");

			CreateAndConnectOperator<SetResetWithPersistentOperator>("PERSISTENT SET-RESET", () => new SetResetWithPersistentOperator { Id = persistentSetResetId, IsPersistent = true });
		}

		private void ProcessPushButton()
		{
			byte persistentPushButton = TryDequeueNextProgramDataByte("PUSH-BUTTON ID");
			Trace($"PUSH-BUTTON, ID:{persistentPushButton}");

			// Both push-button variants use the persistent-capable type with the default of two
			// operands.
			CreateAndConnectOperator<PushButtonWithPersistentOperator>("PUSH-BUTTON", () => new PushButtonWithPersistentOperator { Id = persistentPushButton, IsPersistent = false });
		}

		private void ProcessPersistentPushButton()
		{
			byte persistentPushButton = TryDequeueNextProgramDataByte("PERSISTENT PUSH-BUTTON ID");
			Trace($"PERSISTENT PUSH-BUTTON, ID:{persistentPushButton}");

			CreateAndConnectOperator<PushButtonWithPersistentOperator>("PERSISTENT PUSH-BUTTON", () => new PushButtonWithPersistentOperator { Id = persistentPushButton, IsPersistent = true });
		}

		private void ProcessSampleAndHold()
		{
			byte sampleAndHoldId = TryDequeueNextProgramDataByte("SAMPLE-AND-HOLD ID");
			Trace($"SAMPLE-AND-HOLD, ID:{sampleAndHoldId}");

			CreateAndConnectOperator<SampleAndHoldWithPersistentOperator>("SAMPLE-AND-HOLD", () => new SampleAndHoldWithPersistentOperator()
			{
				Id = sampleAndHoldId,
				IsPersistent = false
			}, 3);
		}

		private void ProcessAnalogueSwitch()
		{
			byte numberOfInputs = TryDequeueNextProgramDataByte("NUMBER OF INPUTS");
			// Accepts 1 to 10 data points, each a signed 32-bit value with the most significant
			// byte first.
			ThrowIfNumberOfInputsIsLessThanOneAndMoreThanTen(numberOfInputs, "ANALOGUE SWITCH");

			List<int> dataPointList = new List<int>();
			for (int i = 0; i < numberOfInputs; i++)
			{
				byte inputsToSwitchByte0 = TryDequeueNextProgramDataByte("SWITCH INPUT BYTE 0");
				byte inputsToSwitchByte1 = TryDequeueNextProgramDataByte("SWITCH INPUT BYTE 1");
				byte inputsToSwitchByte2 = TryDequeueNextProgramDataByte("SWITCH INPUT BYTE 2");
				byte inputsToSwitchByte3 = TryDequeueNextProgramDataByte("SWITCH INPUT BYTE 3");

				var dataPointArray = new[] { inputsToSwitchByte0, inputsToSwitchByte1, inputsToSwitchByte2, inputsToSwitchByte3 };
				if (BitConverter.IsLittleEndian)
				{
					Array.Reverse(dataPointArray);
				}
				int dataPoint = BitConverter.ToInt32(dataPointArray, 0);
				dataPointList.Add(dataPoint);
			}

			Trace($"ANALOGUE SWITCH {numberOfInputs}");

			// The operator has numberOfInputs + 2 inputs. Ascending order connects the top of the
			// stack to input 0. Example: a count of 2 pops four entries; the last value pushed
			// goes to input 0 and the first to input 3, the reverse of the default order.
			var connectorOrder = Enumerable.Range(0, numberOfInputs + 2);
			CreateAndConnectOperator<AnalogueSwitchOperator>("ANALOGUE SWITCH",
				() => new AnalogueSwitchOperator(numberOfInputs) { DataPoints = dataPointList },
				numberOfInputs + 2,
				connectorOrder);
		}

		private void ProcessBooleanSwitch()
		{
			Trace("BOOLEAN_SWITCH");
			CreateAndConnectOperator<BooleanSwitchOperator>("BOOLEAN_SWITCH", () => new BooleanSwitchOperator(), 3);
		}

		private void ProcessPulseGenerator()
		{
			byte pulseGeneratorId = TryDequeueNextProgramDataByte("PULSE-GENERATOR ID");
			Trace($"PULSE-GENERATOR, ID:{pulseGeneratorId}");

			CreateAndConnectOperator<PulseGeneratorOperator>("PULSE-GENERATOR", () => new PulseGeneratorOperator { Id = pulseGeneratorId }, 1);
		}

		private void ProcessSignalConfiguration(Obvavia.SignalConfig.SignalConfigurationDatabase database)
		{
			var subSystem = new Obvavia.SignalConfig.SignalConfigurationDeserializer();
			// The deserializer reads from the program sequence and reports through indexLambda how
			// many bytes it used; that many bytes are then dequeued. The result is loaded into the
			// database passed in, not into Bic.
			var dbResult = subSystem.Deserialize(BicProgram.AsEnumerable(), out int indexLambda, TraceCallBack);
			database.LoadFrom(dbResult);
			DequeueNextProgramDataBytes(indexLambda);
		}

		/// <summary>
		/// Checks the schema and the stack depth, adds the new item, pops numberOfInputs entries,
		/// connects each to its input index, and pushes the item's first output. The item is added
		/// before anything is popped.
		/// </summary>
		private void CreateAndConnectOperator<TOp>(string operatorName, Func<TOp> constructor, int numberOfInputs = 2, IEnumerable<int> connectorOrder = null)
			where TOp : Operator
		{
			ThrowIfOutsideSchema(operatorName);

			if (_stack.Count < numberOfInputs)
			{
				throw new DecompilationException($"{operatorName} used when stack was too short! Needs {numberOfInputs} entries to pop and connect to operator.", BicProgram.CurrentIndexInProgram);
			}

			var addedItem = CurrentSchema.CreateAndAddItem(constructor());
			var connectionInfos = GetSortedConnectorConnectionInfosFromStack(numberOfInputs, connectorOrder);
			foreach (var (connector, connectionIndex) in connectionInfos)
			{
				CreateConnection(operatorName, connector, addedItem.InputConnectors[connectionIndex]);
			}

			_stack.Push(addedItem.OutputConnectors[0].AsDecompiledConnector());
		}

		private IEnumerable<(Connector connector, int connectionIndex)> GetSortedConnectorConnectionInfosFromStack(int numberOfConnectors, IEnumerable<int> connectorOrder)
		{
			// By default the indices run in reverse, because the first pop returns the last value
			// pushed. Example: with three inputs the pops get indices 2, 1 and 0, so values pushed
			// as a, b, c land on inputs 0, 1 and 2.
			connectorOrder = connectorOrder ?? Enumerable.Range(0, numberOfConnectors).Reverse();

			// An explicit order must name exactly one input index per popped entry.
			if (numberOfConnectors != connectorOrder.Count())
			{
				throw new DecompilationException("Error", BicProgram.CurrentIndexInProgram);
			}

			var decompiledConnectionInfos = new List<(DecompiledConnector connectionInfo, int index)>();
			foreach (var index in connectorOrder)
			{
				decompiledConnectionInfos.Add((_stack.Pop(), index));
			}

			// Sorting only changes the order in which connections are made, moving unit-scaled
			// sources to the end; each pair keeps its target index. List.Sort is not stable, so
			// the order among entries with equal flags is not kept.
			decompiledConnectionInfos.Sort((a, b) => SortDecompiledConnectorsUnitScaledLast(a.connectionInfo, b.connectionInfo));

			// The list is already filled, so all pops have happened by the time this lazy
			// projection is returned.
			return decompiledConnectionInfos.Select(connectionInfo => (connector: connectionInfo.connectionInfo.Connector, connectionInfo.index));
		}

		/// <summary>
		/// Comparer that puts entries without unit scaling before scaled ones and treats equal
		/// flags as equal.
		/// </summary>
		private static int SortDecompiledConnectorsUnitScaledLast(DecompiledConnector a, DecompiledConnector b)
		{
			if (a.IsUnitScaled == b.IsUnitScaled)
			{
				return 0;
			}

			if (a.IsUnitScaled == false)
			{
				return -1;
			}

			return 1;
		}

		private void ThrowIfOutsideSchema(string operatorName)
		{
			if (CurrentSchema == null)
			{
				throw new DecompilationException(operatorName + " found outside of Schema!", BicProgram.CurrentIndexInProgram);
			}
		}

		private void ThrowIfNumberOfInputsIsLessThanTwo(int numberOfInputs, string operatorName)
		{
			if (numberOfInputs < 2)
			{
				throw new DecompilationException(operatorName + ": No less than 2 operands allowed.", BicProgram.CurrentIndexInProgram);
			}
		}

		private void ThrowIfNumberOfInputsIsLessThanOneAndMoreThanTen(int numberOfInputs, string operatorName)
		{
			// The bounds are inclusive: counts from 1 to 10 pass.
			if (numberOfInputs < 1 || numberOfInputs > 10)
			{
				throw new DecompilationException(operatorName + ": No less than 1 or more than 10 operands allowed.", BicProgram.CurrentIndexInProgram);
			}
		}

		/// <summary>
		/// A length byte is followed by that many payload bytes, and an empty payload is ignored.
		/// During a multi-tag scope declaration the payload is appended as raw data. Otherwise its
		/// first byte selects the meta command. Example: DeclareSchemaScopes with 3 tags keeps the
		/// first payload and expects 2 more META commands; after the second, the combined bytes are
		/// parsed as one declaration.
		/// </summary>
		private void ProcessMetaData()
		{
			Trace("META");

			byte currentMetaDataLength = TryDequeueNextProgramDataByte("META");
			Queue<byte> metaData = new Queue<byte>();
			for (int i = 0; i < currentMetaDataLength; i++)
			{
				metaData.Enqueue(TryDequeueNextProgramDataByte("META"));
			}

			if (metaData.Count <= 0)
			{
				return;
			}

			if (_numberOfSequentialMetaTagsLeftForScopeDeclaration > 0)
			{
				foreach (var currentByte in metaData)
				{
					_sequentialMetaTagsForScopeDeclaration.Enqueue(currentByte);
				}

				_numberOfSequentialMetaTagsLeftForScopeDeclaration--;
				if (_numberOfSequentialMetaTagsLeftForScopeDeclaration == 0)
				{
					ProcessMetaDeclareSchemaSubScopes(_sequentialMetaTagsForScopeDeclaration, true);
					_sequentialMetaTagsForScopeDeclaration = new Queue<byte>();
				}
				return;
			}

			var metaCommand = metaData.Dequeue();

			switch (metaCommand)
			{
				case (byte)MetaCommand.DeclareMetaVersion:
					ProcessMetaDeclareMetaVersion(metaData);
					break;
				// Every meta command except DeclareMetaVersion needs the version declared earlier
				// in the same program.
				case (byte)MetaCommand.DeclareSchemaScopes:
					EnsureMetaVersionHasBeenRead();
					ProcessMetaDeclareSchemaScopes(metaData);
					break;
				case (byte)MetaCommand.SetSchemaScope:
					EnsureMetaVersionHasBeenRead();
					ProcessMetaSetSchemaScope(metaData);
					break;
				case (byte)MetaCommand.EnterSchemaScope:
					EnsureMetaVersionHasBeenRead();
					ProcessMetaEnterSchemaScope(metaData);
					break;
				case (byte)MetaCommand.ExitSchemaScope:
					EnsureMetaVersionHasBeenRead();
					ProcessMetaExitSchemaScope();
					break;
				case (byte)MetaCommand.Unit:
					EnsureMetaVersionHasBeenRead();
					ProcessMetaUnit(metaData);
					break;
				default:
					throw new DecompilationException("MetaCmd: Unknown MetaCommand encountered!", BicProgram.CurrentIndexInProgram);
			}
		}

		private void EnsureMetaVersionHasBeenRead()
		{
			if (!_metaVersionRead)
			{
				throw new DecompilationException("MetaCmd: Found Meta contents without first finding a Meta Language Version declaration.", BicProgram.CurrentIndexInProgram);
			}
		}

		/// <summary>
		/// A second declaration in the same program stops the run. The value is stored and traced
		/// but not used elsewhere in this class.
		/// </summary>
		private void ProcessMetaDeclareMetaVersion(Queue<byte> metaData)
		{
			if (_metaVersionRead)
			{
				throw new DecompilationException("MetaCmd: Error in format for Meta command DeclareMetaVersion. Redeclaration of Meta Language Version found. Only 1 declaration is allowed.", BicProgram.CurrentIndexInProgram);
			}

			_metaVersion = TryDequeueNextMetaDataByte(metaData, "DeclareMetaVersion");
			_metaVersionRead = true;
			Trace($"MetaCmd: {MetaCommand.DeclareMetaVersion} 0x{_metaVersion:X2}");
		}

		/// <summary>
		/// The tag count must be at least 1. With more than one tag, the rest of this payload
		/// becomes the start of the accumulation queue and parsing waits for the following META
		/// commands; with one tag it is parsed at once.
		/// </summary>
		private void ProcessMetaDeclareSchemaScopes(Queue<byte> metaData)
		{
			byte numberOfSchemaMetaTags = TryDequeueNextMetaDataByte(metaData, "DeclareSchemaScopes");
			Trace($"MetaCmd: {MetaCommand.DeclareSchemaScopes} MetaTags:{numberOfSchemaMetaTags}");

			if (numberOfSchemaMetaTags <= 0)
			{
				throw new DecompilationException("MetaCmd: Error in format for Meta command DeclareSchemaScopes. NumberOfMetaTags cannot be 0.", BicProgram.CurrentIndexInProgram);
			}

			if (numberOfSchemaMetaTags > 1)
			{
				_numberOfSequentialMetaTagsLeftForScopeDeclaration = numberOfSchemaMetaTags - 1;
				_sequentialMetaTagsForScopeDeclaration = metaData;
				return;
			}

			ProcessMetaDeclareSchemaSubScopes(metaData, true);
		}

		/// <summary>
		/// Expects a DeclareSchemaSubScopes marker, a scope count, and that many scope
		/// declarations. After a top-level declaration the scope handler is rebuilt from
		/// CurrentSchema, after the function objects have been added.
		/// </summary>
		private void ProcessMetaDeclareSchemaSubScopes(Queue<byte> metaData, bool topLevelScope)
		{
			if (TryDequeueNextMetaDataByte(metaData, "DeclareSchemaSubScopes") != (byte)MetaCommand.DeclareSchemaSubScopes)
			{
				throw new DecompilationException("MetaCmd: Error in format for Meta command DeclareSchemaSubScopes. Wrong MetaCommand found where MetaCommand DeclareSubSchemaScopes was expected.", BicProgram.CurrentIndexInProgram);
			}

			byte numberOfSchemaScopes = TryDequeueNextMetaDataByte(metaData, "DeclareSchemaSubScopes");
			Trace($"MetaCmd: DeclareSchemaSubScopes Scopes:{numberOfSchemaScopes}");

			for (int i = 0; i < numberOfSchemaScopes; i++)
			{
				ProcessMetaDeclareScope(metaData);
			}
			if (topLevelScope)
			{
				_schemaScopeHandler = new SchemaScopeHandler(CurrentSchema);
			}
		}

		/// <summary>
		/// Expects a DeclareScope marker, a type byte and a two-byte id with the high byte first,
		/// then adds a function object to CurrentSchema. Example: id bytes 0x00 0x05 give 5 on a
		/// little-endian host.
		/// </summary>
		private void ProcessMetaDeclareScope(Queue<byte> metaData)
		{
			if (TryDequeueNextMetaDataByte(metaData, "DeclareScope") != (byte)MetaCommand.DeclareScope)
			{
				throw new DecompilationException("MetaCmd: Error in format for Meta command DeclareScope. Wrong MetaCommand found where MetaCommand DeclareScope was expected.", BicProgram.CurrentIndexInProgram);
			}

			_nextScopeEnumNumber++;
			FunctionObjectType type = (FunctionObjectType)TryDequeueNextMetaDataByte(metaData, "DeclareScope");
			byte idHighByte = TryDequeueNextMetaDataByte(metaData, "DeclareScope");
			byte idLowByte = TryDequeueNextMetaDataByte(metaData, "DeclareScope");
			var id = BitConverter.ToUInt16(new[] { idLowByte, idHighByte }, 0);

			Trace($"MetaCmd: {MetaCommand.DeclareScope} EnumNo:{_nextScopeEnumNumber} Type:{type} Id:{id}");
			var functionObject = CurrentSchema.CreateAndAddFunctionObject(type, id);

			if (metaData.Count <= 0)
			{
				return;
			}

			// Nested scopes are declared inside the new function object's schema. CurrentSchema is
			// switched for the recursive call and restored afterwards, so later sibling scopes go
			// back into the outer schema.
			if (metaData.Peek() == (byte)MetaCommand.DeclareSchemaSubScopes)
			{
				var prev = CurrentSchema;
				CurrentSchema = functionObject.Schema;
				ProcessMetaDeclareSchemaSubScopes(metaData, false);
				CurrentSchema = prev;
			}
		}

		/// <summary>
		/// Moves CurrentSchema to a declared scope without touching the stack. The handler must be
		/// updated before CurrentScope.Schema is read.
		/// </summary>
		private void ProcessMetaSetSchemaScope(Queue<byte> metaData)
		{
			if (CurrentSchema == null)
			{
				throw new DecompilationException($"MetaCmd: MetaCommand {MetaCommand.SetSchemaScope} found outside of Schema!", BicProgram.CurrentIndexInProgram);
			}

			byte scopeToSetEnumNumber = TryDequeueNextMetaDataByte(metaData, "SetSchemaScope");
			Trace($"MetaCmd: {MetaCommand.SetSchemaScope} {scopeToSetEnumNumber}");

			if (!_schemaScopeHandler.ScopeExists(scopeToSetEnumNumber))
			{
				throw new DecompilationException($"MetaCmd: Error in MetaCommand {MetaCommand.SetSchemaScope}. ScopeEnumNumber {scopeToSetEnumNumber} does not belong to a declared scope.", BicProgram.CurrentIndexInProgram);
			}

			_schemaScopeHandler.SetCurrentSchemaScope(scopeToSetEnumNumber);
			CurrentSchema = _schemaScopeHandler.CurrentScope.Schema;
		}

		/// <summary>
		/// Pops the outside value, connects it to a new input connector on the function object, and
		/// pushes that connector's inner side, so commands inside the scope can use the value. The
		/// switch to the scope's schema comes last.
		/// </summary>
		private void ProcessMetaEnterSchemaScope(Queue<byte> metaData)
		{
			if (CurrentSchema == null)
			{
				throw new DecompilationException($"MetaCmd: MetaCommand {MetaCommand.EnterSchemaScope} found outside of Schema!", BicProgram.CurrentIndexInProgram);
			}

			byte scopeToEnterEnumNumber = TryDequeueNextMetaDataByte(metaData, "EnterSchemaScope");
			Trace($"MetaCmd: {MetaCommand.EnterSchemaScope} {scopeToEnterEnumNumber}");

			if (!_schemaScopeHandler.ScopeExists(scopeToEnterEnumNumber))
			{
				throw new DecompilationException($"MetaCmd: Error in MetaCommand {MetaCommand.EnterSchemaScope}. ScopeEnumNumber {scopeToEnterEnumNumber} does not belong to a declared scope.", BicProgram.CurrentIndexInProgram);
			}

			if (_stack.Count <= 0)
			{
				throw new DecompilationException($"MetaCmd: MetaCommand {MetaCommand.EnterSchemaScope} used when stack was too short! Needs 1 entry to pop and connect to function block.", BicProgram.CurrentIndexInProgram);
			}

			Connector lastOperator = _stack.Pop().Connector;
			var functionObject = _schemaScopeHandler.GetScope(scopeToEnterEnumNumber).FunctionObject;

			var externalInput = functionObject.AddInputConnector();
			CreateConnection("MetaCmd: EnterSchemaScope", lastOperator, externalInput);

			_stack.Push(externalInput.OppositeConnector.AsDecompiledConnector());

			_schemaScopeHandler.SetCurrentSchemaScope(scopeToEnterEnumNumber);
			CurrentSchema = _schemaScopeHandler.CurrentScope.Schema;
		}

		/// <summary>
		/// Not allowed at top level. Pops the value produced inside the scope, connects it to the
		/// inner side of a new output connector, pushes the outer side, and then returns
		/// CurrentSchema to the enclosing scope.
		/// </summary>
		private void ProcessMetaExitSchemaScope()
		{
			if (CurrentSchema == null)
			{
				throw new DecompilationException($"MetaCmd: MetaCommand {MetaCommand.ExitSchemaScope} found outside of Schema!", BicProgram.CurrentIndexInProgram);
			}

			Trace($"MetaCmd: {MetaCommand.ExitSchemaScope}");

			if (_schemaScopeHandler.CurrentScopeIsTopLevel)
			{
				throw new DecompilationException($"MetaCmd: MetaCommand {MetaCommand.ExitSchemaScope} used when scope is top-level Schema!", BicProgram.CurrentIndexInProgram);
			}

			if (_stack.Count <= 0)
			{
				throw new DecompilationException($"MetaCmd: MetaCommand {MetaCommand.ExitSchemaScope} used when stack was too short! Needs 1 entry to pop and connect to function block output.", BicProgram.CurrentIndexInProgram);
			}

			Connector lastOperator = _stack.Pop().Connector;

			var externalOutput = _schemaScopeHandler.CurrentScope.FunctionObject.AddOutputConnector();
			CreateConnection("MetaCmd: ExitSchemaScope", lastOperator, externalOutput.OppositeConnector);
			_stack.Push(externalOutput.AsDecompiledConnector());

			_schemaScopeHandler.ExitSchemaScope();
			CurrentSchema = _schemaScopeHandler.CurrentScope.Schema;
		}

		/// <summary>
		/// Reads four bytes and decodes them through UnitRepository, then sets the unit on the
		/// connector on top of the stack. Failures in decoding and an empty stack (Stack.Peek
		/// throws InvalidOperationException) are both rethrown with the program index.
		/// </summary>
		private void ProcessMetaUnit(Queue<byte> metaData)
		{
			if (CurrentSchema == null)
			{
				throw new DecompilationException($"MetaCmd: Meta command Unit found outside of Schema!", BicProgram.CurrentIndexInProgram);
			}

			Trace($"MetaCmd: {MetaCommand.Unit}");

			var decodedUnitArray = new[]
			{
				TryDequeueNextMetaDataByte(metaData, "Unit"),
				TryDequeueNextMetaDataByte(metaData, "Unit"),
				TryDequeueNextMetaDataByte(metaData, "Unit"),
				TryDequeueNextMetaDataByte(metaData, "Unit")
			};

			Unit unit;
			try
			{
				unit = UnitRepository.DecodeUnit(decodedUnitArray);
			}
			catch (Exception e)
			{
				throw new DecompilationException($"Trying to decompile an item with a unit that does not exists in the unit repository.", BicProgram.CurrentIndexInProgram, e);
			}

			Trace($"UNIT: {unit.Name}");
			try
			{
				_stack.Peek().Connector.Unit = unit;
			}
			catch (Exception e)
			{
				throw new DecompilationException($"Trying to peek the BIC program stack when there was no more data to read.", BicProgram.CurrentIndexInProgram, e);
			}
		}
		/// <summary>
		/// Reading past the end of a META payload stops the run and names the meta command being
		/// parsed.
		/// </summary>
		private byte TryDequeueNextMetaDataByte(Queue<byte> metaData, string metaCommandName)
		{
			if (metaData.Count <= 0)
			{
				throw new DecompilationException("MetaCmd: Error in format for Meta command " + metaCommandName + ". MetaData ended prematurely!", BicProgram.CurrentIndexInProgram);
			}

			return metaData.Dequeue();
		}

		/// <summary>
		/// Pairs a stack entry's connector with the flag that ProcessUnitScaling sets, which
		/// GetSortedConnectorConnectionInfosFromStack uses to order connections.
		/// </summary>
		internal class DecompiledConnector
		{
			public Connector Connector { get; }
			public bool IsUnitScaled { get; set; }

			public DecompiledConnector(Connector connector)
			{
				Connector = connector;
				IsUnitScaled = false;
			}
		}
	}
}
