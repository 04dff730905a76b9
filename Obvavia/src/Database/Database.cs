using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.InternalVariables;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Operators;
using Obvavia.LanguageModel.Operators.ArithmeticOperators;
using Obvavia.LanguageModel.Operators.ComparisonOperators;
using Obvavia.LanguageModel.Outputs;
using Obvavia.SignalConfig;
using Ixrano.SignalConfiguration;

namespace Obvavia.Database
{
    /// <summary>
    /// The explicit interface members convert between the interface types and the concrete
    /// language-model types, so outside callers deal only with interface types while the class
    /// works on concrete ones.
    /// </summary>
    internal class Database : IDatabase, ISignalConfigurationDatabase, IInternalVariableDatabase
    {
        readonly LanguageCompiler _compiler;
        readonly LanguageDecompiler _decompiler;
        readonly EcuDatabase _ecuDatabase;
        readonly EcuLanguageVersion _ecuLanguageVersion;
        /// <summary>
        /// The same factory instance is passed to both child databases in the constructor, so any
        /// identifier state it keeps is shared by signal configurations and internal variables. It
        /// is also what GetSizeOfAvailableDigitalIdentifierSpace and
        /// GetSignalNameSuffixForIdentifier read.
        /// </summary>
        SignalIdentifierFactory _cidFactory;

        public string EcuName { get; }
        /// <summary>
        /// The interface exposes the ECU language version as text, produced by Version.ToString of
        /// the concrete property below.
        /// </summary>
        string IDatabase.EcuLanguageVersion => EcuLanguageVersion.ToString();
        public Version EcuLanguageVersion => _ecuLanguageVersion.LanguageVersion;
        public VersionStatus EcuLanguageVersionStatus => _ecuLanguageVersion.LanguageVersionStatus;
        public string BicLanguageVersion => _ecuLanguageVersion.BicLanguageVersion.LanguageVersion.ToString();

        /// <summary>
        /// Each call copies the result into a new array, so changing the returned array does not
        /// change the lists held here.
        /// </summary>
        IOperator[] IDatabase.GetAllOperators() => GetAllOperators().Cast<IOperator>().ToArray();
        IInput[] IDatabase.GetAllInputs() => GetAllInputs().Cast<IInput>().ToArray();
        IOutput[] IDatabase.GetAllOutputs() => GetAllOutputs().Cast<IOutput>().ToArray();
        IOperator[] IDatabase.GetAvailableOperatorsInBicLanguageVersion() => GetAvailableOperatorsInBicLanguageVersion().Cast<IOperator>().ToArray();
        IInput[] IDatabase.GetAvailableInputs() => GetAvailableInputs().Cast<IInput>().ToArray();
        IOutput[] IDatabase.GetAvailableOutputs() => GetAvailableOutputs().Cast<IOutput>().ToArray();
        IOperator[] IDatabase.GetAvailableOperators() => GetAvailableOperators().Cast<IOperator>().ToArray();

        /// <summary>
        /// A new placeholder instance is made on every call rather than a shared one.
        /// </summary>
        IInput IDatabase.GetUnknownInput() => new UnknownInput();
        IOutput IDatabase.GetUnknownOutput() => new UnknownOutput();

        /// <summary>
        /// These casts expect the concrete Input, Output and Operator types; any other
        /// implementation of the interface fails with InvalidCastException, and the same holds for
        /// BicProgram below.
        /// </summary>
        bool IDatabase.GetIfAvailable(IInput inputToTest) => GetIfAvailable((Input)inputToTest);
        bool IDatabase.GetIfAvailable(IOutput outputToTest) => GetIfAvailable((Output)outputToTest);
        bool IDatabase.GetIfAvailable(IOperator operatorToTest) => GetIfAvailable((Operator)operatorToTest);
        bool IDatabase.GetIfAvailableInCurrentBicLanguageVersion(IOperator operatorToTest) => GetIfAvailableInCurrentBicLanguageVersion((Operator)operatorToTest);

        VersionStatus IDatabase.CheckBicProgramCompatibility(IBicProgram bicProgram) => CheckBicProgramCompatibility((BicProgram)bicProgram);

        /// <summary>
        /// Filled once in the constructor with the ECU inputs and outputs whose signals are
        /// available. Signal-configuration and internal-variable items are not stored here; they
        /// are added when queried.
        /// </summary>
        readonly List<Input> _availableInputs = new List<Input>();
        readonly List<Output> _availableOutputs = new List<Output>();

        /// <summary>
        /// _completeListOfOperators holds one instance of each operator type listed in the
        /// constructor, regardless of version. _availableOperators holds the subset usable on this
        /// ECU and is set in the constructor.
        /// </summary>
        readonly List<Operator> _completeListOfOperators = new List<Operator>();
        readonly List<Operator> _availableOperators = new List<Operator>();

        /// <summary>
        /// availableSignalsIds and availableOperators are read only while this constructor runs, so
        /// later changes to those collections do not alter the available lists.
        /// </summary>
        public Database(string ecuName, EcuLanguageVersion ecuLanguageVersion, EcuDatabase ecuDatabase, IReadOnlyCollection<uint> availableSignalsIds, LanguageCompiler compiler, LanguageDecompiler decompiler, IReadOnlyCollection<string> availableOperators)
        {
            EcuName = ecuName;
            _compiler = compiler;
            _decompiler = decompiler;
            _ecuLanguageVersion = ecuLanguageVersion;
            _ecuDatabase = ecuDatabase;
            _cidFactory = new SignalIdentifierFactory();
            SignalConfigurationDatabase = new SignalConfigurationDatabase(_cidFactory);
            InternalVariableDatabase = new InternalVariableDatabase(_cidFactory);

            _completeListOfOperators.Add(new NotOperator());
            _completeListOfOperators.Add(new OrOperator(2));
            _completeListOfOperators.Add(new AndOperator(2));
            _completeListOfOperators.Add(new BranchOperator(2));
            _completeListOfOperators.Add(new ToggleOperator());
            _completeListOfOperators.Add(new SetResetOperator());
            _completeListOfOperators.Add(new Constant());
            _completeListOfOperators.Add(new TimerOperator());
            _completeListOfOperators.Add(new GreaterThanOperator());
            _completeListOfOperators.Add(new GreaterThanOrEqualToOperator());
            _completeListOfOperators.Add(new LessThanOperator());
            _completeListOfOperators.Add(new LessThanOrEqualToOperator());
            _completeListOfOperators.Add(new NotEqualToOperator());
            _completeListOfOperators.Add(new EqualToOperator());
            _completeListOfOperators.Add(new AddOperator(2));
            _completeListOfOperators.Add(new SubtractOperator());
            _completeListOfOperators.Add(new MultiplyOperator(2));
            _completeListOfOperators.Add(new DivideOperator());
            _completeListOfOperators.Add(new StepwiseLinearConversionOperator());
            _completeListOfOperators.Add(new OnDelayTimerOperator());
            _completeListOfOperators.Add(new OffDelayTimerOperator());
            _completeListOfOperators.Add(new AnalogueSwitchOperator(1));
            _completeListOfOperators.Add(new PulseGeneratorOperator());
            _completeListOfOperators.Add(new ToggleWithPersistentOperator());
            _completeListOfOperators.Add(new SetResetWithPersistentOperator());
            _completeListOfOperators.Add(new SampleAndHoldWithPersistentOperator());
            _completeListOfOperators.Add(new BooleanSwitchOperator());
            _completeListOfOperators.Add(new PushButtonWithPersistentOperator());

            // The operators defined by the BIC language version are the upper bound: the ECU's
            // operator names can only narrow them and never add an operator outside the version.
            var availableOperatorsInBicLanguageVersion = GetAvailableOperatorsInBicLanguageVersion();

            // An empty name list from the ECU means no restriction, and every operator of the BIC
            // language version becomes available. Otherwise an operator is kept only if its Name
            // equals one of the given strings exactly, with case counting; unknown names are
            // ignored. Example: version operators Not, Or and And with the list ["And", "Xor"]
            // leave only And.
            if (availableOperators.Any())
            {
                foreach (var operatorInBic in availableOperatorsInBicLanguageVersion)
                {
                    if (availableOperators.Any(operatorInEcu => operatorInBic.Name == operatorInEcu))
                    {
                        _availableOperators.Add(operatorInBic);
                    }
                }
            }
            else
            {
                // Replaces the field's initial empty list; this is allowed because a readonly
                // field may be assigned inside a constructor.
                _availableOperators = new List<Operator>(availableOperatorsInBicLanguageVersion);
            }

            var allInputs = _ecuDatabase.GetAllInputs();

            foreach (var input in allInputs)
            {
                // An input counts as available if any one of its signal representations has an
                // identifier in the given set. For example, representations 0x1A2B and 0x1A2C with
                // available ids {0x1A2B} keep the input. With an empty id set, no ECU input or
                // output is available.
                if (input.AllSignalRepresentations.Any(signalRepresentation => availableSignalsIds.Contains(signalRepresentation.Identifier)))
                    _availableInputs.Add(input);
            }

            var allOutputs = _ecuDatabase.GetAllOutputs();

            foreach (var output in allOutputs)
            {
                if (output.AllSignalRepresentations.Any(signalRepresentation =>
                    availableSignalsIds.Contains(signalRepresentation.Identifier)))
                    _availableOutputs.Add(output);
            }
        }

        internal void Verify(BodyworkInterfaceConfiguration bodyworkInterfaceConfiguration)
        {
            SignalConfigurationDatabase.Verify(bodyworkInterfaceConfiguration);
        }

        public SignalConfigurationDatabase SignalConfigurationDatabase { get; }
        public InternalVariableDatabase InternalVariableDatabase { get; }
        /// <summary>
        /// Returns the stored list rather than a copy; the explicit IDatabase version above copies
        /// it into an array.
        /// </summary>
        public IEnumerable<Operator> GetAllOperators() => _completeListOfOperators;
        /// <summary>
        /// Unlike GetAvailableInputs, this is not copied into an array, and it includes every ECU
        /// input whether or not its signals are available.
        /// </summary>
        public IEnumerable<Input> GetAllInputs() => _ecuDatabase.GetAllInputs().Concat(SignalConfigurationDatabase.AllInputsFromSignalConfigurations).Concat(InternalVariableDatabase.InternalVariableGetItem);

        public IEnumerable<Output> GetAllOutputs() =>
            _ecuDatabase.GetAllOutputs().Concat(SignalConfigurationDatabase.AllOutputsFromSignalConfigurations).Concat(InternalVariableDatabase.InternalVariableSetItem);

        /// <summary>
        /// Comes from the BicLanguageVersion built for this ECU language version, so it can differ
        /// from both the complete list and the ECU-filtered list.
        /// </summary>
        public IEnumerable<Operator> GetAvailableOperatorsInBicLanguageVersion()
        {
            return _ecuLanguageVersion.BicLanguageVersion.AvailableOperators;
        }

        /// <summary>
        /// Copied into an array on each call, so the result is a snapshot. Signal-configuration and
        /// internal-variable inputs are always included and are not filtered by the signal
        /// identifiers.
        /// </summary>
        public IEnumerable<Input> GetAvailableInputs() => _availableInputs.Concat(SignalConfigurationDatabase.AllInputsFromSignalConfigurations).Concat(InternalVariableDatabase.InternalVariableGetItem).ToArray();
        public IEnumerable<Output> GetAvailableOutputs() => _availableOutputs.Concat(SignalConfigurationDatabase.AllOutputsFromSignalConfigurations).Concat(InternalVariableDatabase.InternalVariableSetItem).ToArray();
        public IEnumerable<Operator> GetAvailableOperators() => _availableOperators.ToArray();
        public UnknownInput GetUnknownInput() => new UnknownInput();
        public UnknownOutput GetUnknownOutput() => new UnknownOutput();

        /// <summary>
        /// Availability is decided by Name alone, so a different instance with the same name counts
        /// as available; each call rebuilds the available array before searching.
        /// </summary>
        public bool GetIfAvailable(Input inputToTest)
        {
            return GetAvailableInputs().Any(availableInput => availableInput.Name == inputToTest.Name);
        }

        public bool GetIfAvailable(Output outputToTest)
        {
            return GetAvailableOutputs().Any(availableOutput => availableOutput.Name == outputToTest.Name);
        }

        /// <summary>
        /// Checks the ECU-filtered operator list. GetIfAvailableInCurrentBicLanguageVersion below
        /// instead checks everything the language version defines and ignores the ECU's
        /// restriction.
        /// </summary>
        public bool GetIfAvailable(Operator operatorToTest)
        {
            return _availableOperators.Any(availableOperator => availableOperator.Name == operatorToTest.Name);
        }

        public bool GetIfAvailableInCurrentBicLanguageVersion(Operator operatorToTest)
        {
            return GetAvailableOperatorsInBicLanguageVersion().Any(availableOperator => availableOperator.Name == operatorToTest.Name);
        }

        /// <summary>
        /// Returns NoSupport for a program made for another ECU, with names compared ignoring case
        /// so "bci2" matches "BCI2". Otherwise the status that the ECU database assigns to the
        /// program's own language version decides.
        /// </summary>
        public VersionStatus CheckBicProgramCompatibility(BicProgram bicProgram)
        {
            //If the BIC Program is programmed for a different ECU it is incompatible
            if (!bicProgram.EcuName.Equals(EcuName, StringComparison.InvariantCultureIgnoreCase))
            {
                return VersionStatus.NoSupport;
            }

            var bicProgramLanguageVersion = _ecuDatabase.CreateEcuLanguageVersion(bicProgram.EcuLanguageVersion);
            return bicProgramLanguageVersion.LanguageVersionStatus;
        }

        public IReadOnlyDictionary<uint, ConnectorUsage> UsagesForIdentifiers => _ecuDatabase.UsagesForIdentifiers;

        /// <summary>
        /// Checks the status of this database's own language version, fixed at construction; every
        /// successful call returns the same compiler instance.
        /// </summary>
        public LanguageCompiler GetLanguageCompiler()
        {
            if (EcuLanguageVersionStatus == VersionStatus.NoSupport)
            {
                throw new NoCompilerSupportException("Could not find a suitable compiler to use");
            }

            return _compiler;
        }

        public LanguageDecompiler GetLanguageDecompiler(Version ecuLanguageVersion)
        {
            var decompilerVersion = _ecuDatabase.CreateEcuLanguageVersion(ecuLanguageVersion);
            if (decompilerVersion.LanguageVersionStatus == VersionStatus.NoSupport)
            {
                throw new NoDecompilerSupportException("Could not find a suitable decompiler to use");
            }
            return _decompiler;
        }

        /// <summary>
        /// The signal configurations are the key set of the per-configuration item dictionary, so a
        /// configuration appears here exactly when it has an entry there; internal variables below
        /// follow the same rule.
        /// </summary>
        IEnumerable<SignalConfiguration> ISignalConfigurationDatabase.SignalConfigurations => SignalConfigurationDatabase.ItemsPerSignalConfiguration.Keys;

        IReadOnlyDictionary<SignalConfiguration, IEnumerable<IMessageDefinedInputOutput>> ISignalConfigurationDatabase.ItemsPerSignalConfiguration => SignalConfigurationDatabase.ItemsPerSignalConfiguration;

        IEnumerable<InternalVariable> IInternalVariableDatabase.InternalVariables => InternalVariableDatabase.ItemsPerInternalVariable.Keys;

        IReadOnlyDictionary<InternalVariable, IEnumerable<IInternalVariableGetSet>> IInternalVariableDatabase.ItemsPerInternalVariable => InternalVariableDatabase.ItemsPerInternalVariable;

        /// <summary>
        /// Reads the factory that both child databases were given at construction.
        /// </summary>
        public int GetSizeOfAvailableDigitalIdentifierSpace()
        {
            return _cidFactory.GetAvailableDigitalIdentifierSpace();
        }

        /// <summary>
        /// This and the remaining internal-variable and signal-configuration members only forward
        /// to the child databases, where any checking or merging takes place.
        /// </summary>
        void IInternalVariableDatabase.AddInternalVariable(InternalVariable internalVariable)
        {
            InternalVariableDatabase.AddInternalVariable(internalVariable);
        }

        IReadOnlyDictionary<string, string> IInternalVariableDatabase.MergeInternalVariableDatabase(IEnumerable<InternalVariable> incomingInternalVariables)
        {
            return InternalVariableDatabase.MergeInternalVariableDatabase(incomingInternalVariables);
        }
        public bool CheckIfPresentationNameAreTaken(string newPresentationName)
        {
            return InternalVariableDatabase.CheckIfPresentationNameAreTaken(newPresentationName);
        }
        public string CreateUniqueVersionOfPresentationName(InternalVariable internalVariable, string newPresentationName)
        {
            return InternalVariableDatabase.CreateUniqueVersionOfPresentationName(internalVariable, newPresentationName);
        }
        public InternalVariable UpdateInternalVariablePresentationName(InternalVariable internalVariable, string newName)
        {
            return InternalVariableDatabase.UpdateInternalVariablePresentationName(internalVariable, newName);
        }

        void IInternalVariableDatabase.RemoveInternalVariable(InternalVariable internalVariable)
        {
            InternalVariableDatabase.RemoveInternalVariable(internalVariable);
        }

        IReadOnlyInternalVariableDatabase IInternalVariableDatabase.InternalVariableDatabaseAsShallowReadonlyCopy()
        {
            return InternalVariableDatabase.InternalVariableDatabaseAsShallowReadonlyCopy();
        }

        IReadOnlyInternalVariableDatabase IInternalVariableDatabase.AsReadonly()
        {
            return InternalVariableDatabase.AsReadonly();
        }
        void IInternalVariableDatabase.LoadFrom(IEnumerable<InternalVariable> other)
        {
            InternalVariableDatabase.LoadFrom(other);
        }

        void ISignalConfigurationDatabase.AddSignalConfiguration(SignalConfiguration signalConfiguration)
        {
            SignalConfigurationDatabase.AddSignalConfiguration(signalConfiguration);
        }

        void ISignalConfigurationDatabase.RemoveSignalConfiguration(SignalConfiguration signalConfiguration)
        {
            SignalConfigurationDatabase.RemoveSignalConfiguration(signalConfiguration);
        }

        void ISignalConfigurationDatabase.LoadFrom(IReadOnlySignalConfigurationDatabase other)
        {
            SignalConfigurationDatabase.LoadFrom(other);
        }

        IReadOnlyDictionary<string, string> ISignalConfigurationDatabase.MergeWith(IReadOnlySignalConfigurationDatabase other)
        {
            return SignalConfigurationDatabase.MergeWith(other);
        }

        IReadOnlySignalConfigurationDatabase ISignalConfigurationDatabase.ShallowReadonlyCopy(IEnumerable<SignalConfiguration> includedSignalConfigurations)
        {
            return SignalConfigurationDatabase.ShallowReadonlyCopy(includedSignalConfigurations);
        }

        IReadOnlySignalConfigurationDatabase ISignalConfigurationDatabase.AsReadonly()
        {
            return SignalConfigurationDatabase.AsReadonly();
        }

        /// <summary>
        /// Delegates to the shared identifier factory; the id here is a 16-bit value, narrower than
        /// the uint identifiers used to decide signal availability.
        /// </summary>
        public int GetSignalNameSuffixForIdentifier(ushort id)
        {
            return _cidFactory.GetSignalNameSuffixForIdentifier(id);
        }
    }
}
