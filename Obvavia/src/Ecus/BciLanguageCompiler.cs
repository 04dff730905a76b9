/*
 * Turns a bodywork interface configuration into a flat byte program. The program starts with an
 * optional signal configuration block. Each schema then gets a header with its input and output
 * declarations, optional scope declarations, the compiled body and an end marker, and a bye marker
 * closes the program. The body is built by walking backwards from every output through its
 * connectors, so the values a command consumes are emitted before it, in stack-machine order;
 * nested function object schemas are entered and left through meta records. While emitting, the
 * compiler allocates input, output, persistent and temporary registers, hands out operator IDs per
 * kind, and mirrors each command on an emulated stack to find the deepest stack use. The header
 * bytes for register counts and stack size start as zero placeholders and are patched after the
 * body. So the header must be written before the body and the updates made after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Operators;
using Obvavia.LanguageModel.Operators.ArithmeticOperators;
using Obvavia.LanguageModel.Operators.ComparisonOperators;
using Obvavia.LanguageModel.Outputs;
using Obvavia.SignalConfig;
using Obvavia.Utilities;
using Ixrano.Units;
using Ixrano.Units.Repository;

namespace Obvavia.Ecus
{
    /// <summary>
    /// This class produces BCI code from the language of the diagram
    /// It produces BCI code in diagram order (from outputs and then recursivley down)
    /// </summary>
    internal class BciLanguageCompiler : LanguageCompiler
    {
        /// <summary>
        /// Maps a signal type to the representation type whose identifier is written after a driver
        /// byte. The input pin and control signal paths look up this map; a type with no entry
        /// makes them throw instead of writing an identifier.
        /// </summary>
        protected static IReadOnlyDictionary<SignalType, SignalRepresentationType> SignalTypeToRepresentation = new Dictionary<SignalType, SignalRepresentationType>
        {
            {SignalType.Digital, SignalRepresentationType.Digital},
            {SignalType.Instrument, SignalRepresentationType.Instrument},
            {SignalType.Potentiometer, SignalRepresentationType.Potentiometer},
            {SignalType.Analogue, SignalRepresentationType.Analogue}
        };

        /// <summary>
        /// The program being built. Every Insert method appends to it in emission order, and the
        /// header placeholders are patched in place by index, so nothing may be inserted before a
        /// recorded placeholder index while a schema is open.
        /// </summary>
        private readonly List<byte> _programCode = new List<byte>(2500);
        /// <summary>
        /// Input registers keyed by input name. Inputs with the same name in nested schemas share
        /// one register, because declaration de-duplicates by name and ILOAD looks up by name.
        /// </summary>
        private readonly RegisterSet<string> _inputs = new RegisterSet<string>();
        /// <summary>
        /// Output registers keyed by the unique id of the output's input connector, not by the
        /// output itself. This lets an analogue PWM output pin hold two registers, one for each of
        /// its two connectors.
        /// </summary>
        private readonly RegisterSet<Guid> _outputs = new RegisterSet<Guid>();
        /// <summary>
        /// Registers that keep operator state between ECU cycles. Each stateful operator allocates
        /// its register when it is compiled, and the set's maximum allocation count becomes the
        /// persistent-register byte in the schema header.
        /// </summary>
        private readonly RegisterSet<OperatorWithState> _persistentRegisters = new RegisterSet<OperatorWithState>();
        /// <summary>
        /// Registers that hold a branch operator's value for its later consumers. A register is
        /// allocated at RSTORE and freed once every output connector of the branch has been
        /// visited, so later branches can reuse it.
        /// </summary>
        private readonly RegisterSet<BranchOperator> _temporaryRegisters = new RegisterSet<BranchOperator>();
        /// <summary>
        /// Highest entry count seen on the emulated stack in the current schema; it is written into
        /// the stack-size header byte.
        /// </summary>
        private int _maxStackDepth;
        /// <summary>
        /// Only the number of entries matters here; the pushed character is a marker. Its count
        /// after each command mirrors the ECU stack depth.
        /// </summary>
        private readonly Stack<char> _emulatedStack = new Stack<char>();
        /// <summary>
        /// Created anew for each schema in Compile and set to null between schemas. The meta scope
        /// records read its current scope number, so those methods are only valid while a schema is
        /// being compiled.
        /// </summary>
        private SchemaScopeHandler _schemaScopeHandler;
        /// <summary>
        /// Makes sure the meta version record is written at most once per program. It is reset in
        /// ResetForNewBic, not per schema.
        /// </summary>
        private bool _hasDeclaredMetaVersion;
        /// <summary>
        /// Records the order in which an analogue PWM output pin's frequency and duty-cycle
        /// connectors got their registers. InsertOutputPinDeclaration writes its driver and
        /// identifier pairs in the same order for that pin.
        /// </summary>
        private List<ConnectorUsage> _analoguePwmConnectorOrder = new List<ConnectorUsage>();

        /// <summary>
        /// Four independent ID counters: digital or analogue, and intermittent or persistent. An
        /// operator's ID is the value its counter held when the operator was compiled.
        /// </summary>
        private byte _nextDigitalOpWithIntermittentStateId;
        private byte _nextAnalogueOpWithIntermittentStateId;
        private byte _nextDigitalOpWithPersistentStateId;
        private byte _nextAnalogueOpWithPersistentStateId;

        /// <summary>
        /// Returns the selected counter's current value, then increments it (post-increment).
        /// Example: two persistent digital operators get 0 and 1, and the first analogue
        /// intermittent operator still gets 0. Being bytes, the counters wrap from 255 back to 0 in
        /// the default unchecked context.
        /// </summary>
        private byte NextId(bool isDigital, bool isPersistent)
        {
            if (isDigital)
            {
                if (isPersistent)
                    return _nextDigitalOpWithPersistentStateId++;
                else
                    return _nextDigitalOpWithIntermittentStateId++;
            }
            else
            {
                if (isPersistent)
                    return _nextAnalogueOpWithPersistentStateId++;
                else
                    return _nextAnalogueOpWithIntermittentStateId++;
            }
        }

        /// <summary>
        /// Clears everything for a new program, then the per-schema state. Visited marks, the ID
        /// counters and the meta version flag are cleared only here, so they carry on across all
        /// schemas of one compile.
        /// </summary>
        private void ResetForNewBic()
        {
            _programCode.Clear();
            VisitedItems.Clear();
            _hasDeclaredMetaVersion = false;
            _nextDigitalOpWithIntermittentStateId = 0;
            _nextAnalogueOpWithIntermittentStateId = 0;
            _nextDigitalOpWithPersistentStateId = 0;
            _nextAnalogueOpWithPersistentStateId = 0;
            ResetForNewSchema();
        }

        /// <summary>
        /// Clears the state that belongs to one schema: the scope handler, all register sets, the
        /// PWM connector order and the emulated stack with its depth. Compile calls it after each
        /// schema's end marker, when the header has already been patched.
        /// </summary>
        private void ResetForNewSchema()
        {
            _schemaScopeHandler = null;
            _persistentRegisters.Clear();
            _temporaryRegisters.Clear();
            _inputs.Clear();
            _outputs.Clear();
            _analoguePwmConnectorOrder.Clear();
            _emulatedStack.Clear();
            _maxStackDepth = 0;
        }

        /// <summary>
        /// Entry point. Output layout: optional signal configuration, then one
        /// BeginSchema…EndSchema block per schema in configuration order, then Bye. The trace
        /// callback is set first so that every later Trace call reaches it. A null database just
        /// skips the signal configuration block.
        /// </summary>
        public override IEnumerable<byte> Compile(TraceCallback traceCallback, Obvavia.LanguageModel.BodyworkInterfaceConfiguration bodyworkInterfaceConfiguration, Obvavia.Database.Database database = null)
        {
            SetTraceCallback(traceCallback);

            ResetForNewBic();

            if (database?.SignalConfigurationDatabase != null)
            {
                // The signal configuration block is placed before any schema, right after the
                // reset.
                InsertSignalConfiguration(database.SignalConfigurationDatabase, traceCallback);
            }

            foreach (var schema in bodyworkInterfaceConfiguration.Schemas)
            {
                // The scope handler is built from the schema now being compiled. The meta scope
                // methods used by the body depend on it.
                _schemaScopeHandler = new SchemaScopeHandler(schema);

                Trace("");
                // Writes the header with three zero placeholders and reports their positions. The
                // body below may append to the program but never changes those positions.
                InsertBeginSchema(schema, out var persistentRegistersIndexInCode, out var temporaryRegistersIndexInCode, out var stackSizeIndexInCode);
                // Scope declarations are only emitted when the schema contains function objects. A
                // flat schema therefore gets no meta version record unless it later emits a unit.
                if (schema.FunctionObjects.Length > 0)
                {
                    InsertMetaDeclareSchemaScopes(_schemaScopeHandler.CurrentScope);
                }
                // Compiles every output of this schema and of its nested function object schemas.
                // The bytes are appended after the header and declarations.
                StartRecursiveCompileFromOutputs(schema);

                Trace("");
                // The register sets and stack depth now hold their maxima for the whole body, so
                // the placeholders can be filled.
                UpdateNumberOfPersistentRegisters(persistentRegistersIndexInCode);
                UpdateNumberOfTemporaryRegisters(temporaryRegistersIndexInCode);
                UpdateStackSize(stackSizeIndexInCode);

                // Throws if the emulated stack is not empty, which catches any imbalance between
                // the values pushed and the values stored.
                InsertEndSchema();

                ResetForNewSchema();
            }

            InsertBye();

            // The caller receives a copy of the program as an array, so a later Compile, which
            // clears the list, does not change it.
            return _programCode.ToArray();
        }

        /// <summary>
        /// Emits the SignalConfiguration command byte followed by whatever the serializer produces.
        /// An empty configuration list writes nothing, not even the command byte.
        /// </summary>
        private void InsertSignalConfiguration(Obvavia.SignalConfig.SignalConfigurationDatabase database, TraceCallback traceCallback)
        {
            if (!database.SignalConfigurations.Any())
            {
                return;
            }

            var serializer = new SignalConfigurationSerializer(database, traceCallback);
            // The serialized bytes are materialized before anything is appended to the program.
            var signalConfigurationCode = serializer.Serialize().ToList();

            _programCode.Add((byte)Command.SignalConfiguration);
            _programCode.AddRange(signalConfigurationCode);
        }

        /// <summary>
        /// Outputs of a schema are compiled first, then each function object's inner schema,
        /// recursively and depth-first. AccumulateAllOutputsInSchema uses the same order when it
        /// allocates the output registers.
        /// </summary>
        private void StartRecursiveCompileFromOutputs(LanguageModel.Schema schema)
        {
            foreach (var output in schema.Outputs)
            {
                Trace("");
                Trace("Start Recursion from: " + output.Name);
                CompileRecursivelyFromItem(output);
                Trace("End Recursion");
            }

            foreach (var functionObject in schema.FunctionObjects)
            {
                StartRecursiveCompileFromOutputs(functionObject.Schema);
            }
        }

        /// <summary>
        /// Emits the code that leaves the value feeding this input connector on top of the stack,
        /// then scales it to the connector's unit if needed. Only input connectors are accepted,
        /// because the walk always goes from a consumer back to its source.
        /// </summary>
        private void CompileRecursivelyFromConnector(Connector inputConnector)
        {
            if (inputConnector.Direction != ConnectorDirection.Input)
            {
                throw new InternalErrorException("Recursive compile tried to start from a connector that was not an input");
            }

            // The source is the connector at the other end of the connection wired into this
            // input.
            var sourceConnector = inputConnector.ConnectedTo.Source;

            // An external connector of a function object that has an opposite connector means the
            // value comes from inside that function object. Compilation continues from the
            // opposite connector in the inner schema, then an exit record returns the ECU to the
            // outer scope.
            if (sourceConnector.OppositeConnector != null && sourceConnector.Type == ConnectorType.ItemExternal)
            {
                CompileRecursivelyFromConnector(sourceConnector.OppositeConnector);
                InsertMetaExitSchemaScope();
            }
            else if (sourceConnector.OppositeConnector != null && sourceConnector.Type == ConnectorType.SchemaInternal)
            {
                // An internal connector means the value comes from outside the function object's
                // schema. The outer source is compiled first, then an enter record switches to the
                // function object's schema, whose items consume the value.
                CompileRecursivelyFromConnector(sourceConnector.OppositeConnector);
                if (sourceConnector.Parent is FunctionObject functionObject)
                {
                    InsertMetaEnterSchemaScope(functionObject.Schema);
                }
                else
                {
                    throw new InternalErrorException("Found SchemaInternal connector that did not have a IFunctionObject as parent when compiling");
                }
            }
            else
            {
                // An ordinary item connection: the source item itself is compiled.
                CompileRecursivelyFromItem((LanguageItem)sourceConnector.Parent);
            }

            // Scaling is only added when both units share the same physical quantity, compared by
            // their exponent vectors. The stepwise linear conversion is skipped because it emits
            // its points from GetUnitScaledDataPoints instead.
            if (inputConnector.Parent is StepwiseLinearConversionOperator == false
                && ConnectorUnitsAreSamePhysicalQuantity(sourceConnector, inputConnector))
            {
                InsertUnitScalingCommand(sourceConnector.Unit, inputConnector.Unit);
            }
        }

        /// <summary>
        /// Two units match when both are non-null, both have a physical quantity, and their
        /// exponent sequences are equal element by element. Any null along the way gives false, so
        /// no scaling is inserted.
        /// </summary>
        private static bool ConnectorUnitsAreSamePhysicalQuantity(Connector sourceConnector, Connector destinationConnector)
        {
            return sourceConnector?.Unit?.PhysicalQuantity != null
                && destinationConnector?.Unit?.PhysicalQuantity != null
                && sourceConnector.Unit.PhysicalQuantity.Exponents.SequenceEqual(destinationConnector.Unit.PhysicalQuantity.Exponents);
        }

        /// <summary>
        /// Converts the source-to-destination factor and offset into integer terms applied to the
        /// value on top of the stack. The terms are emitted in the order multiply, offset, divide,
        /// so the ECU computes (value × multiplier + offset) ÷ divider.
        /// </summary>
        private void InsertUnitScalingCommand(Ixrano.Units.Unit sourceUnit, Ixrano.Units.Unit destinationUnit)
        {
            if (sourceUnit == null || destinationUnit == null)
            {
                throw new CompilationException("Cannot convert between unit and null.");
            }

            // Factor and offset come from the units alone, so the same pair of units always
            // produces the same terms.
            var scalingFactor = Calculation.CalculateScalingFactor(sourceUnit, destinationUnit);
            var scalingOffset = Calculation.CalculateScalingOffset(sourceUnit, destinationUnit);

            try
            {
                // Reduces the factor and offset to a multiplier, an additive offset and a divider
                // that fit the integer scaling commands.
                Calculation.CalculateReducedCrossMultipliedTerms(scalingFactor, scalingOffset, out var multiplier, out var additionOffset, out var divider);

                // Identity terms are skipped. When the multiplier is 1, the offset is 0 and the
                // divider is 1, no scaling bytes are emitted at all.
                if (multiplier != 1)
                {
                    InsertUnitScalingCommandAndValue(Command.ScaleMult, multiplier);
                }

                if (additionOffset != 0)
                {
                    InsertUnitScalingCommandAndValue(Command.ScaleOffset, additionOffset);
                }

                if (divider != 1)
                {
                    InsertUnitScalingCommandAndValue(Command.ScaleDiv, divider);
                }
            }
            catch (OverflowException e)
            {
                // An OverflowException from the reduction means some term does not fit a signed
                // 32-bit integer. It is rethrown as a compilation error that carries the factor
                // and offset.
                throw new CompilationException(
                    $"Can't calculate terms from fractions: Factor = {scalingFactor}, Offset = {scalingOffset}. " +
                    $"Terms can not be converted to signed 32-bit integer values.", e);
            }
        }

        /// <summary>
        /// Emits code for one item after its inputs. Function objects are never reached here,
        /// because connector handling steps through their schemas instead. Only branch operators
        /// reuse an earlier result; any other item is emitted again each time it is reached.
        /// </summary>
        private void CompileRecursivelyFromItem(LanguageItem item)
        {
            Trace($"-- Start processing item: {item.Name}");
            if (item is FunctionObject)
            {
                throw new InternalErrorException("Found function object in the wrong recursive compile function.");
            }

            if (item is Input)
            {
                // The input's value is loaded from its declared register. A scope record comes
                // first, so the ECU knows which schema the load belongs to.
                SetIsVisited(item, false);
                InsertMetaSetSchemaScope(item);
                InsertILoad((Input)item);
            }
            else if (item is Output)
            {
                // Each input connector of an output is compiled and stored at once, so the stack
                // never holds more than one pending output value from this output.
                SetIsVisited(item, false);
                foreach (var connector in item.InputConnectors)
                {
                    CompileRecursivelyFromConnector(connector);
                    InsertOStore(connector);
                }
                // For outputs the scope record follows the stores, whereas other items place it
                // before their command.
                InsertMetaSetSchemaScope(item);
            }
            else if (item is Operator)
            {
                // A branch that has already been compiled does not recompute its value. It reloads
                // the value from the temporary register filled by the RSTORE of its first visit.
                if (IsVisited(item) && item is BranchOperator)
                {
                    SetIsVisited(item, true);
                    var numberOfVisits = GetNumberOfVisits(item);

                    // A count above the number of output connectors cannot come from valid wiring,
                    // because each output connector is followed at most once.
                    if (numberOfVisits > (item as BranchOperator).OutputConnectors.LongLength)
                    {
                        throw new InternalErrorException(
                            "More visits to a branch than output connectors. There must be an algorithm error!");
                    }
                    else
                    {
                        InsertMetaSetSchemaScope(item);
                        InsertRLoad((BranchOperator)item);
                        // After the visit that brings the count to the number of output
                        // connectors, the temporary register is freed for reuse. Example: with
                        // three output connectors, the register is freed on the visit where the
                        // count reaches three.
                        if (numberOfVisits == ((BranchOperator)item).OutputConnectors.LongLength)
                        {
                            Trace($"-- Freeing register for branch");
                            _temporaryRegisters.FreeRegister((BranchOperator)item);
                        }
                    }
                }
                else if (item is AnalogueSwitchOperator)
                {
                    // The analogue switch pushes its inputs in a special order. Connectors whose
                    // usage is neither Default nor Select are compiled in reverse, then connector
                    // 1, then connector 0, so connector 0's value ends on top.
                    SetIsVisited(item, false);
                    foreach (var connector in ((AnalogueSwitchOperator)item).InputConnectors
                                 .Where(c => c.ConnectorUsage != ConnectorUsage.Default && c.ConnectorUsage != ConnectorUsage.Select).Reverse())
                    {
                        CompileRecursivelyFromConnector(connector);
                    }
                    CompileRecursivelyFromConnector(((AnalogueSwitchOperator)item).InputConnectors[1]);
                    CompileRecursivelyFromConnector(((AnalogueSwitchOperator)item).InputConnectors[0]);
                    InsertMetaSetSchemaScope(item);
                    // The count passed on excludes connectors 0 and 1. The stack emulator pops
                    // those two separately and accepts 1 to 10 for the remaining count.
                    InsertAnalogueSwitchOperator((AnalogueSwitchOperator)item, ((AnalogueSwitchOperator)item).InputConnectors.Length - 2);
                }
                else if (item is BooleanSwitchOperator)
                {
                    // Connectors are pushed in index order, so connector 2's value is on top when
                    // BOOLEAN_SWITCH runs.
                    SetIsVisited(item, false);
                    CompileRecursivelyFromConnector(((BooleanSwitchOperator)item).InputConnectors[0]);
                    CompileRecursivelyFromConnector(((BooleanSwitchOperator)item).InputConnectors[1]);
                    CompileRecursivelyFromConnector(((BooleanSwitchOperator)item).InputConnectors[2]);
                    InsertMetaSetSchemaScope(item);
                    InsertBooleanSwitchOperator();
                }
                else
                {
                    // All remaining operators: every input connector is compiled in index order,
                    // then one command follows. So the last connector's value is on top of the
                    // stack.
                    SetIsVisited(item, false);
                    foreach (var connector in ((Operator)item).InputConnectors)
                    {
                        CompileRecursivelyFromConnector(connector);
                    }

                    InsertMetaSetSchemaScope(item);

                    switch (item)
                    {
                        // First visit of a branch. Its input value is stored to a fresh temporary
                        // register but stays on the stack, so the consumer that caused this visit
                        // uses it directly.
                        case BranchOperator branchOperator:
                            InsertRStore(branchOperator);
                            break;
                        case AndOperator _:
                            // And, Or, Add and Multiply carry their input count as an operand
                            // byte, and the emulator requires at least two.
                            InsertAndOperator(item.InputConnectors.Length);
                            break;
                        case OrOperator _:
                            InsertOrOperator(item.InputConnectors.Length);
                            break;
                        case NotOperator _:
                            InsertNotOperator();
                            break;
                        // Stateful operators wrap their command in PLOAD/PSTORE of their own
                        // persistent register.
                        case ToggleOperator operatorAsToggle:
                            InsertToggleOperator(operatorAsToggle);
                            break;
                        case SetResetOperator operatorAsSetReset:
                            InsertSetResetOperator(operatorAsSetReset);
                            break;
                        case TimerOperator operatorAsTimer:
                            InsertTimerOperator(operatorAsTimer);
                            break;
                        case GreaterThanOperator _:
                            InsertGreaterThanOperator();
                            break;
                        case GreaterThanOrEqualToOperator _:
                            InsertGreaterThanOrEqualToOperator();
                            break;
                        case LessThanOperator _:
                            InsertLessThanOperator();
                            break;
                        case LessThanOrEqualToOperator _:
                            InsertLessThanOrEqualToOperator();
                            break;
                        case NotEqualToOperator _:
                            InsertNotEqualToOperator();
                            break;
                        case EqualToOperator _:
                            InsertEqualToOperator();
                            break;
                        // A constant has no inputs, so the loop above compiles nothing for it.
                        case Constant constant:
                            InsertConstant(constant);
                            break;
                        case AddOperator _:
                            InsertAddOperator(item.InputConnectors.Length);
                            break;
                        case SubtractOperator _:
                            InsertSubtractOperator();
                            break;
                        case MultiplyOperator _:
                            InsertMultiplyOperator(item.InputConnectors.Length);
                            break;
                        case DivideOperator _:
                            InsertDivideOperator();
                            break;
                        // Unit scaling for the stepwise conversion's input is suppressed in
                        // CompileRecursivelyFromConnector.
                        case StepwiseLinearConversionOperator stepwiseOp:
                            InsertStepwiseLinearConversionOperator(stepwiseOp);
                            break;
                        case OnDelayTimerOperator onDelayOperator:
                            InsertOnDelayTimerOperator(onDelayOperator);
                            break;
                        case OffDelayTimerOperator offDelayOperator:
                            InsertOffDelayTimerOperator(offDelayOperator);
                            break;
                        case AnalogueSwitchOperator _:
                            // Analogue and boolean switches are handled in their own branches
                            // above, so reaching them in this switch is treated as an internal
                            // error.
                            throw new InternalErrorException("Analogue switch operator should never be processed here.");
                        case PulseGeneratorOperator pulseGeneratorOperator:
                            InsertPulseGeneratorOperator(pulseGeneratorOperator);
                            break;
                        case ToggleWithPersistentOperator persistentToggleOperator:
                            InsertPersistentToggleOperator(persistentToggleOperator);
                            break;
                        case SetResetWithPersistentOperator persistentSetResetOperator:
                            InsertPersistentSetResetOperator(persistentSetResetOperator);
                            break;
                        case SampleAndHoldWithPersistentOperator persistentSampleAndHoldOperator:
                            InsertPersistentSampleAndHoldOperator(persistentSampleAndHoldOperator);
                            break;
                        case BooleanSwitchOperator _:
                            throw new InternalErrorException("Boolean switch operator should not be processed here.");
                        case PushButtonWithPersistentOperator persistentPushButtonOperator:
                            InsertPersistentPushButtonOpertator(persistentPushButtonOperator);
                            break;
                        default:
                            // Any operator type without a case here stops compilation.
                            throw new InternalErrorException("Unknown operator encountered!");
                    }
                }
            }
            else
            {
                throw new InternalErrorException("An unknown type of language item encountered");
            }

            Trace($"-- End processing item: {item.Name}");
        }

        /// <summary>
        /// Writes the schema header: BeginSchema, input count, output count, then three placeholder
        /// bytes for persistent registers, temporary registers and stack size. It then writes one
        /// declaration per input and per output, covering this schema and every nested function
        /// object schema. The out parameters are the program positions that Compile later patches.
        /// </summary>
        private void InsertBeginSchema(Obvavia.LanguageModel.Schema schema, out int persistentRegistersIndexInCode,
            out int temporaryRegistersIndexInCode, out int stackSizeIndexInCode)
        {
            Trace("BEGIN_SCHEMA");
            _programCode.Add((byte) Command.BeginSchema);

            // Inputs are gathered across nested schemas and de-duplicated by name, so an input
            // used at several levels gets one register and one declaration.
            var uniqueInputsList = new List<string>();
            var uniqueInputs = new List<Input>();
            AccumulateAllUniqueInputsInSchema(schema, ref uniqueInputsList, ref uniqueInputs);

            var totalOutputsInThisAndSubSchemas = new List<Output>();
            AccumulateAllOutputsInSchema(schema, ref totalOutputsInThisAndSubSchemas);

            var nInputs = uniqueInputs.Count;
            Trace($"-- Inputs: { nInputs } ");
            // Counts are written as single bytes, so only the low eight bits are kept; 256 inputs
            // would be written as 0.
            _programCode.Add((byte)nInputs);

            // Each analogue PWM output pin counts twice, because it holds one register for
            // frequency and one for duty cycle. Example: three outputs, one of them such a pin,
            // give an output count of 4.
            var extraOutputsFromAnaloguePwmOutputPins = totalOutputsInThisAndSubSchemas.OfType<OutputPin>().Count(outputPin => outputPin.IsTransformedToAnaloguePwmOutputPin);

            var nOutputs = totalOutputsInThisAndSubSchemas.Count + extraOutputsFromAnaloguePwmOutputPins;
            Trace($"-- Outputs: {nOutputs}");
            _programCode.Add((byte)nOutputs);

            // Each placeholder's position is recorded before its zero byte is added, so the
            // recorded index points at that byte.
            persistentRegistersIndexInCode = _programCode.Count;
            Trace($"-- Adding placeholder for Persistent Registers");
            _programCode.Add(0);
            temporaryRegistersIndexInCode = _programCode.Count;
            Trace($"-- Adding placeholder for Temporary Registers");
            _programCode.Add(0);
            stackSizeIndexInCode = _programCode.Count;
            Trace($"-- Adding placeholder for Stack Size");
            _programCode.Add(0);

            Trace($"-- Declaring Inputs");
            // Registers are allocated in de-duplicated order, so the first input gathered gets
            // index 0, and so on.
            foreach (var input in uniqueInputs)
            {
                var signalRepresentations = input.AllSignalRepresentations.ToList();

                // A name already registered here means the de-duplication above let a duplicate
                // through, and compilation stops.
                if (_inputs.FindIndexOfRegister(input.Name, out uint index))
                {
                    throw new InternalErrorException("Found duplicate input when declaring registers. The uniqueness of the inputs should have been fixed earlier.");
                }
                _inputs.AllocateRegister(input.Name, out index);

                Trace($"-- -- Index {index} = {input.Name}");
                // Each input type decides which driver byte and identifier bytes follow. The
                // declaration format therefore depends on the type, and the ECU must read it in
                // the same way.
                switch (input.InputType)
                {
                    case InputType.InformationSignal:
                        HandleInformationSignalDriverAssignment(input, signalRepresentations);
                        break;
                    case InputType.InputPin:
                        HandleInputPinDriverAssignment(input, signalRepresentations);
                        break;
                    case InputType.MessageInput:
                        Trace($"Here should be input dragons. Cid: {signalRepresentations.First().Identifier:X}");
                        InsertMessageDefinedIoDeclaration(input as IMessageDefinedInputOutput);
                        break;
                    case InputType.InternalVariableGetSignal:
                        InsertInternalVariableIoDeclaration(input as IInternalVariableGetSet);
                        break;
                    default:
                        throw new InternalErrorException("Found input " + input.Name + " that is of unknown InputType when compiling");
                }
            }

            Trace($"-- Declaring Outputs");
            // Output registers are allocated in the accumulated order: this schema's outputs
            // first, then nested schemas depth-first. CompileRecursivelyFromItem relies on the
            // same registers through the connector ids.
            foreach (var output in totalOutputsInThisAndSubSchemas)
            {
                var signalRepresentations = output.AllSignalRepresentations.ToList();

                var connectorsForOutputValueEvaluation = output.InputConnectors;

                // An analogue PWM output pin evaluates only its frequency and duty-cycle
                // connectors, in that order. First throws if either is missing.
                if (output is OutputPin outputPin && outputPin.IsTransformedToAnaloguePwmOutputPin)
                {
                    connectorsForOutputValueEvaluation = new[]
                    {
                        output.InputConnectors.First(c => c.ConnectorUsage == ConnectorUsage.Frequency),
                        output.InputConnectors.First(c => c.ConnectorUsage == ConnectorUsage.DutyCycle),
                    };
                    // The order is saved so that the output pin declaration below writes its
                    // frequency and duty-cycle entries in register order. It is overwritten for
                    // each such pin, which is fine because the declaration follows at once.
                    _analoguePwmConnectorOrder = connectorsForOutputValueEvaluation.Select(connector => connector.ConnectorUsage).ToList();
                }

                foreach (var outputValueEvaluationConnector in connectorsForOutputValueEvaluation)
                {
                    // One register per evaluated connector, keyed by the connector's unique id.
                    // InsertOStore finds its register through that id.
                    _outputs.AllocateRegister(outputValueEvaluationConnector.UniqueId, out var index);

                    Trace($"-- -- Index {index} = {output.Name}{(outputValueEvaluationConnector.ConnectorUsage == ConnectorUsage.Implied ? "" : $" ({outputValueEvaluationConnector.ConnectorUsage})")}");
                }

                // Declaration bytes are chosen by output type, just like the input switch above.
                switch (output.OutputType)
                {
                    case OutputType.ControlSignal:
                        InsertControlSignalDeclaration(output, signalRepresentations);
                        break;
                    case OutputType.OutputPin:
                        InsertOutputPinDeclaration(output as OutputPin, signalRepresentations);
                        break;
                    case OutputType.MessageOutput:
                        Trace($"Here should be output dragons. Cid: {signalRepresentations.First().Identifier:X}");
                        InsertMessageDefinedIoDeclaration(output as IMessageDefinedInputOutput);
                        break;
                    case OutputType.InternalVariableSetSignal:
                        InsertInternalVariableIoDeclaration(output as IInternalVariableGetSet);
                        break;
                    default:
                        throw new InternalErrorException("Found output " + output.Name + " that is of unknown OutputType when compiling");
                }
            }
        }

        /// <summary>
        /// An empty emulated stack at schema end means every value pushed in the body was consumed
        /// by a store or by an operator.
        /// </summary>
        private void InsertEndSchema()
        {
            Trace("END_SCHEMA");
            if (_emulatedStack.Count != 0)
            {
                throw new InternalErrorException("Non-empty stack when ending a schema during compilation!");
            }
            _programCode.Add((byte)Command.EndSchema);
        }

        /// <summary>
        /// Marks the end of the whole program, after the last schema.
        /// </summary>
        private void InsertBye()
        {
            Trace("BYE");
            _programCode.Add((byte)Command.Bye);
        }

        /// <summary>
        /// AND and OR take their input count as an operand byte. The emulator pops that many values
        /// and pushes one result.
        /// </summary>
        private void InsertAndOperator(int numberOfInputs)
        {
            Trace($"AND {numberOfInputs}");

            _programCode.Add((byte)Command.And);
            _programCode.Add((byte)numberOfInputs);
            EmulateEcuStack(Command.And, numberOfInputs);
        }

        private void InsertOrOperator(int numberOfInputs)
        {
            Trace($"OR {numberOfInputs}");

            _programCode.Add((byte) Command.Or);
            _programCode.Add((byte)numberOfInputs);
            EmulateEcuStack(Command.Or, numberOfInputs);
        }

        /// <summary>
        /// NOT consumes one value and pushes one.
        /// </summary>
        private void InsertNotOperator()
        {
            Trace("NOT");

            _programCode.Add((byte) Command.Not);
            EmulateEcuStack(Command.Not);
        }

        /// <summary>
        /// Toggle: the operator's state is loaded from its persistent register, TOGGLE uses it
        /// together with the input, and the new state is stored back. On the emulated stack the
        /// three steps together turn one input into one result. The ID comes from the digital
        /// intermittent counter.
        /// </summary>
        private void InsertToggleOperator(ToggleOperator toggleOperator)
        {
            toggleOperator.Id = NextId(true, false);
            _persistentRegisters.AllocateRegister(toggleOperator, out var indexOfRegister);

            Trace($"PLOAD {indexOfRegister}");
            _programCode.Add((byte) Command.PLoad);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PLoad);

            Trace($"TOGGLE, ID:{toggleOperator.Id}");
            _programCode.Add((byte)Command.Toggle);
            _programCode.Add(toggleOperator.Id);
            EmulateEcuStack(Command.Toggle);

            Trace($"PSTORE {indexOfRegister}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PStore);
        }

        /// <summary>
        /// Same load, command, store pattern as the plain toggle. IsPersistent picks both the ID
        /// counter and whether TOGGLE or PERSISTENT TOGGLE is emitted.
        /// </summary>
        private void InsertPersistentToggleOperator(ToggleWithPersistentOperator persistentToggleOperator)
        {
            persistentToggleOperator.Id = NextId(true, persistentToggleOperator.IsPersistent);
            _persistentRegisters.AllocateRegister(persistentToggleOperator, out var indexOfRegister);

            Trace($"PLOAD {indexOfRegister}");
            _programCode.Add((byte) Command.PLoad);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PLoad);

            if (persistentToggleOperator.IsPersistent == false)
            {
                Trace($"TOGGLE, ID:{persistentToggleOperator.Id}");
                _programCode.Add((byte)Command.Toggle);
                _programCode.Add(persistentToggleOperator.Id);
                EmulateEcuStack(Command.Toggle);
            }
            else
            {
                Trace($"PERSISTENT TOGGLE, ID:{persistentToggleOperator.Id}");
                _programCode.Add((byte)Command.PersistentToggle);
                _programCode.Add(persistentToggleOperator.Id);
                EmulateEcuStack(Command.PersistentToggle);
            }

            Trace($"PSTORE {indexOfRegister}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PStore);
        }

        /// <summary>
        /// ILOAD operand is the input's register index, found by name. The command byte is appended
        /// before the lookup; if the lookup fails, the exception abandons the whole compile.
        /// </summary>
        private void InsertILoad(Input input)
        {
            _programCode.Add((byte) Command.Iload);

            if (!_inputs.FindIndexOfRegister(input.Name, out uint registerIndex))
            {
                throw new InternalErrorException("Trying to load an input that is not declared");
            }
            else
            {
                Trace($"ILOAD {registerIndex}");
                _programCode.Add((byte)registerIndex);
                EmulateEcuStack(Command.Iload);
            }
        }

        /// <summary>
        /// OSTORE pops the value on top into the output register of this connector. Only connectors
        /// owned by an Output are accepted, since output registers exist only for those.
        /// </summary>
        private void InsertOStore(Connector inputConnectorForOutput)
        {
            if (!(inputConnectorForOutput.Parent is Output))
            {
                throw new InternalErrorException("Trying to insert OStore with connector that doesn't belong to an Output");
            }

            _programCode.Add((byte) Command.OStore);

            if (!_outputs.FindIndexOfRegister(inputConnectorForOutput.UniqueId, out uint registerIndex))
            {
                throw new InternalErrorException("Trying to load an output that is not declared");
            }
            else
            {
                Trace($"OSTORE {registerIndex}");
                _programCode.Add((byte)registerIndex);
                EmulateEcuStack(Command.OStore);
            }
        }

        /// <summary>
        /// The temporary register is allocated on the branch's first visit. The emulator leaves the
        /// stack unchanged, because the value stays for its current consumer.
        /// </summary>
        private void InsertRStore(BranchOperator item)
        {
            _programCode.Add((byte) Command.RStore);
            _temporaryRegisters.AllocateRegister(item, out uint registerToUse);
            Trace($"RSTORE {registerToUse}");
            _programCode.Add((byte) registerToUse);
            EmulateEcuStack(Command.RStore);
        }

        /// <summary>
        /// RLOAD pushes the branch value saved by the earlier RSTORE. A branch without an allocated
        /// register is an internal error.
        /// </summary>
        private void InsertRLoad(BranchOperator item)
        {
            _programCode.Add((byte) Command.RLoad);

            if (!_temporaryRegisters.FindIndexOfRegister(item, out uint registerIndex))
            {
                throw new InternalErrorException("Trying to load a temporary register that is not declared");
            }
            else
            {
                Trace($"RLOAD {registerIndex}");
                _programCode.Add((byte)registerIndex);
                EmulateEcuStack(Command.RLoad);
            }
        }

        /// <summary>
        /// Set-reset uses the same load, command, store pattern. Its ID comes from the digital
        /// intermittent counter and is assigned after the register is allocated. On the emulated
        /// stack two inputs become one result.
        /// </summary>
        private void InsertSetResetOperator(SetResetOperator setResetOperator)
        {
            _persistentRegisters.AllocateRegister(setResetOperator, out var indexOfRegister);

            Trace($"PLOAD {indexOfRegister}");
            _programCode.Add((byte) Command.PLoad);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PLoad);

            setResetOperator.Id = NextId(true, false);
            Trace($"SET-RESET, ID:{setResetOperator.Id}");
            _programCode.Add((byte)Command.SetReset);
            _programCode.Add(setResetOperator.Id);

            EmulateEcuStack(Command.SetReset);

            Trace($"PSTORE {indexOfRegister}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PStore);
        }

        /// <summary>
        /// The persistent variant of set-reset. IsPersistent picks both the ID counter and whether
        /// SET-RESET or PERSISTENT SET-RESET is emitted.
        /// </summary>
        private void InsertPersistentSetResetOperator(SetResetWithPersistentOperator setResetWithPersistentOperator)
        {
            setResetWithPersistentOperator.Id = NextId(true, setResetWithPersistentOperator.IsPersistent);
            _persistentRegisters.AllocateRegister(setResetWithPersistentOperator, out var indexOfRegister);

            Trace($"PLOAD {indexOfRegister}");
            _programCode.Add((byte) Command.PLoad);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PLoad);

            if (setResetWithPersistentOperator.IsPersistent == false)
            {
                Trace($"SET-RESET, ID:{setResetWithPersistentOperator.Id}");
                _programCode.Add((byte)Command.SetReset);
                _programCode.Add(setResetWithPersistentOperator.Id);
                EmulateEcuStack(Command.SetReset);
            }
            else
            {
                Trace($"PERSISTENT SET-RESET, ID:{setResetWithPersistentOperator.Id}");
                _programCode.Add((byte)Command.PersistentSetReset);
                _programCode.Add(setResetWithPersistentOperator.Id);
                EmulateEcuStack(Command.PersistentSetReset);
            }

            Trace($"PSTORE {indexOfRegister}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PStore);
        }

        /// <summary>
        /// CONSTANT is followed by the value as four big-endian bytes and then a unit meta record
        /// for its output connector. The emulator pushes one value.
        /// </summary>
        private void InsertConstant(Constant constant)
        {
            Trace($"CONSTANT, VALUE: {constant.Value}");
            _programCode.Add((byte) Command.Constant);

            InsertIntegerValue(constant.Value);
            InsertMetaUnit(constant.OutputConnectors[0].Unit);

            EmulateEcuStack(Command.Constant);
        }

        /// <summary>
        /// Timer: load state, TIMER with an analogue intermittent ID, store state. On the emulated
        /// stack two inputs become one result.
        /// </summary>
        private void InsertTimerOperator(TimerOperator timerOperator)
        {
            _persistentRegisters.AllocateRegister(timerOperator, out var indexOfRegister);

            Trace($"PLOAD {indexOfRegister}");
            _programCode.Add((byte) Command.PLoad);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PLoad);

            timerOperator.Id = NextId(false, false);
            Trace($"TIMER, ID:{timerOperator.Id}");
            _programCode.Add((byte)Command.Timer);
            _programCode.Add(timerOperator.Id);

            EmulateEcuStack(Command.Timer);

            Trace($"PSTORE {indexOfRegister}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PStore);
        }

        /// <summary>
        /// On-delay timer: same layout and stack effect as the plain timer, with its own command
        /// byte.
        /// </summary>
        private void InsertOnDelayTimerOperator(OnDelayTimerOperator onDelayTimerOperator)
        {
            _persistentRegisters.AllocateRegister(onDelayTimerOperator, out var indexOfRegister);

            Trace($"PLOAD {indexOfRegister}");
            _programCode.Add((byte)Command.PLoad);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PLoad);

            onDelayTimerOperator.Id = NextId(false, false);
            Trace($"ONDELAY, ID:{onDelayTimerOperator.Id}");
            _programCode.Add((byte)Command.OnDelayTimer);
            _programCode.Add(onDelayTimerOperator.Id);

            EmulateEcuStack(Command.OnDelayTimer);

            Trace($"PSTORE {indexOfRegister}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PStore);
        }

        /// <summary>
        /// Off-delay timer: same layout and stack effect as the plain timer, with its own command
        /// byte.
        /// </summary>
        private void InsertOffDelayTimerOperator(OffDelayTimerOperator offDelayTimerOperator)
        {
            _persistentRegisters.AllocateRegister(offDelayTimerOperator, out var indexOfRegister);

            Trace($"PLOAD {indexOfRegister}");
            _programCode.Add((byte)Command.PLoad);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PLoad);

            offDelayTimerOperator.Id = NextId(false, false);
            Trace($"OFFDELAY, ID:{offDelayTimerOperator.Id}");
            _programCode.Add((byte)Command.OffDelayTimer);
            _programCode.Add(offDelayTimerOperator.Id);

            EmulateEcuStack(Command.OffDelayTimer);

            Trace($"PSTORE {indexOfRegister}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PStore);
        }

        /// <summary>
        /// The comparisons take no operand bytes. The emulator pops two values and pushes one
        /// result for each of them.
        /// </summary>
        private void InsertGreaterThanOperator()
        {
            Trace("GREATER_THAN");
            _programCode.Add((byte) Command.GreaterThan);
            EmulateEcuStack(Command.GreaterThan);
        }

        private void InsertGreaterThanOrEqualToOperator()
        {
            Trace("GREATER_THAN_OR_EQUAL");
            _programCode.Add((byte) Command.GreaterThanOrEqualTo);
            EmulateEcuStack(Command.GreaterThanOrEqualTo);
        }

        private void InsertLessThanOperator()
        {
            Trace("LESS_THAN");
            _programCode.Add((byte) Command.LessThan);
            EmulateEcuStack(Command.LessThan);
        }

        private void InsertLessThanOrEqualToOperator()
        {
            Trace("LESS_THAN_OR_EQUAL");
            _programCode.Add((byte) Command.LessThanOrEqualTo);
            EmulateEcuStack(Command.LessThanOrEqualTo);
        }

        private void InsertNotEqualToOperator()
        {
            Trace("NOT_EQUAL");
            _programCode.Add((byte) Command.NotEqualTo);
            EmulateEcuStack(Command.NotEqualTo);
        }

        private void InsertEqualToOperator()
        {
            Trace("EQUAL");
            _programCode.Add((byte) Command.EqualTo);
            EmulateEcuStack(Command.EqualTo);
        }

        /// <summary>
        /// Writes one scaling command followed by its 4-byte value. Multiply and divide by an exact
        /// power of ten are written in the shorter power-of-ten form instead. The offset always
        /// uses the full form.
        /// </summary>
        private void InsertUnitScalingCommandAndValue(Command unitScalingCommand, int value)
        {
            if (unitScalingCommand == Command.ScaleMult || unitScalingCommand == Command.ScaleDiv)
            {
                // Example: a multiplier of 1000 yields power 3 and goes through the power-of-ten
                // path; a multiplier of 7 yields no power and takes the full form below.
                var power = Calculation.GetPowerIfNumberIsPowerOfTen(value);
                if (power != null)
                {
                    InsertUnitScalingMultPowTenCommandAndValue(unitScalingCommand, (int) power);
                    return;
                }
            }

            Trace($"Inserting unit scaling command {Enum.GetName(typeof(Command), unitScalingCommand)}, value {value}");
            _programCode.Add((byte)unitScalingCommand);
            InsertIntegerValue(value);
            EmulateEcuStack(unitScalingCommand);
        }

        /// <summary>
        /// Writes ScaleMultPowTen with a signed power byte: positive for multiply, negated for
        /// divide. Example: dividing by 100 gives power 2, which is written as byte 254, meaning
        /// −2. A power of 0 writes nothing.
        /// </summary>
        private void InsertUnitScalingMultPowTenCommandAndValue(Command unitScalingCommand, int power)
        {
            byte value = (byte)power;
            if (value == 0) return;
            // The negation wraps in the byte: 3 becomes 253, the two's-complement form of −3.
            if (unitScalingCommand == Command.ScaleDiv) value = (byte)-value;

            // For the trace only: a byte with its top bit set is shown as its negative value, e.g.
            // 253 is shown as −3.
            var stringValue = (value & 0x80) == 0 ? value.ToString() : (Convert.ToInt32(value) - 256).ToString();
            Trace($"Inserting unit scaling command {Enum.GetName(typeof(Command), unitScalingCommand)}, power {stringValue}");
            _programCode.Add((byte)Command.ScaleMultPowTen);
            _programCode.Add(value);
            EmulateEcuStack(Command.ScaleMultPowTen);
        }

        /// <summary>
        /// ADD carries its input count as an operand byte, like AND and OR.
        /// </summary>
        private void InsertAddOperator(int numberOfInputs)
        {
            Trace($"ADD {numberOfInputs}");

            _programCode.Add((byte) Command.Add);
            _programCode.Add((byte)numberOfInputs);
            EmulateEcuStack(Command.Add, numberOfInputs);
        }

        /// <summary>
        /// SUB and DIV have no count byte and always consume exactly two values.
        /// </summary>
        private void InsertSubtractOperator()
        {
            Trace("SUB");

            _programCode.Add((byte) Command.Subtract);
            EmulateEcuStack(Command.Subtract, 2);
        }

        private void InsertMultiplyOperator(int numberOfInputs)
        {
            Trace($"MUL {numberOfInputs}");

            _programCode.Add((byte) Command.Multiply);
            _programCode.Add((byte)numberOfInputs);
            EmulateEcuStack(Command.Multiply, numberOfInputs);
        }

        private void InsertDivideOperator()
        {
            Trace("DIV");

            _programCode.Add((byte) Command.Divide);
            EmulateEcuStack(Command.Divide, 2);
        }

        /// <summary>
        /// Writes the point count as one byte, then each unit-scaled (x, y) pair as two 4-byte
        /// big-endian integers, then a unit record for the output. Example: three points give 1 + 1
        /// + 24 bytes before the unit record.
        /// </summary>
        private void InsertStepwiseLinearConversionOperator(StepwiseLinearConversionOperator slcOp)
        {
            var nPoints = slcOp.DataPoints.ToList().Count();

            Trace($"STEPWISE_LINEAR_CONVERSION, {nPoints} POINTS");

            _programCode.Add((byte) Command.StepwiseLinearConversion);
            _programCode.Add((byte)nPoints);

            foreach (var (x, y) in slcOp.GetUnitScaledDataPoints())
            {
                InsertIntegerValue(x);
                InsertIntegerValue(y);
            }

            InsertMetaUnit(slcOp.OutputConnectors[0].Unit);
            EmulateEcuStack(Command.StepwiseLinearConversion);
        }

        /// <summary>
        /// The push button needs two persistent registers. The operator itself is the key for one,
        /// and a shallow clone is the key for the second. The negative-edge register is loaded
        /// first, so the positive-edge state is on top when the command runs.
        /// </summary>
        private void InsertPersistentPushButtonOpertator(PushButtonWithPersistentOperator pushButtonWithPersistentOperator)
        {
            var positiveEdgeStoreClone = pushButtonWithPersistentOperator;
            var  negativeEdgeClone = pushButtonWithPersistentOperator.ShallowClone();

            // The ID comes from the digital counter, persistent or intermittent according to
            // IsPersistent.
            pushButtonWithPersistentOperator.Id = NextId(true, pushButtonWithPersistentOperator.IsPersistent);
            _persistentRegisters.AllocateRegister(positiveEdgeStoreClone, out var indexOfPositiveEdgeStoreClone);
            _persistentRegisters.AllocateRegister(negativeEdgeClone, out var indexOfNegativeEdgeClone);

            Trace($"PLOAD {indexOfPositiveEdgeStoreClone}");
            Trace($"PLOAD {indexOfNegativeEdgeClone}");
            _programCode.Add((byte)Command.PLoad);
            _programCode.Add((byte)indexOfNegativeEdgeClone);
            _programCode.Add((byte)Command.PLoad);
            _programCode.Add((byte)indexOfPositiveEdgeStoreClone);
            // On the emulated stack the two PLOADs push two entries, the command pops three and
            // pushes two, and the two PSTOREs pop two.
            EmulateEcuStack(Command.PLoad);
            EmulateEcuStack(Command.PLoad);

            if (pushButtonWithPersistentOperator.IsPersistent == false)
            {
                Trace($"PUSH-BUTTON, ID:{pushButtonWithPersistentOperator.Id}");
                _programCode.Add((byte)Command.PushButtton);
                _programCode.Add(pushButtonWithPersistentOperator.Id);
                EmulateEcuStack(Command.PushButtton);
            }
            else
            {
                Trace($"PERSISTENT PUSH-BUTTON, ID:{pushButtonWithPersistentOperator.Id}");
                _programCode.Add((byte)Command.PersistentPushButton);
                _programCode.Add(pushButtonWithPersistentOperator.Id);
                EmulateEcuStack(Command.PersistentPushButton);
            }

            // Stores run in reverse order of the loads, positive edge first, so each popped value
            // returns to the register it was loaded from.
            Trace($"PSTORE {indexOfPositiveEdgeStoreClone}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfPositiveEdgeStoreClone);
            Trace($"PSTORE {indexOfNegativeEdgeClone}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfNegativeEdgeClone);
            EmulateEcuStack(Command.PStore);
            EmulateEcuStack(Command.PStore);
        }

        /// <summary>
        /// Writes the integer as four big-endian bytes whatever the host order. Example: 300
        /// (0x0000012C) is written as 00 00 01 2C.
        /// </summary>
        private void InsertIntegerValue(int value)
        {
            var valueBytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(valueBytes);
            }
            _programCode.AddRange(valueBytes);
        }

        /// <summary>
        /// Sample-and-hold: load state, command, store state. Its ID comes from the analogue
        /// counter selected by IsPersistent. On the emulated stack three inputs become one result.
        /// </summary>
        private void InsertPersistentSampleAndHoldOperator(SampleAndHoldWithPersistentOperator sampleAndHoldWithPersistentOperator)
        {
            sampleAndHoldWithPersistentOperator.Id = NextId(false, sampleAndHoldWithPersistentOperator.IsPersistent);
            _persistentRegisters.AllocateRegister(sampleAndHoldWithPersistentOperator, out var indexOfRegister);

            Trace($"PLOAD {indexOfRegister}");
            _programCode.Add((byte)Command.PLoad);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PLoad);

            if (sampleAndHoldWithPersistentOperator.IsPersistent == false)
            {
                Trace($"SAMPLE-AND-HOLD, ID:{sampleAndHoldWithPersistentOperator.Id}");
                _programCode.Add((byte)Command.SampleAndHold);
                _programCode.Add(sampleAndHoldWithPersistentOperator.Id);
                EmulateEcuStack(Command.SampleAndHold);
            }
            else
            {
                Trace($"PERSISTENT SAMPLE-AND-HOLD, ID:{sampleAndHoldWithPersistentOperator.Id}");
                _programCode.Add((byte)Command.PersistentSampleAndHold);
                _programCode.Add(sampleAndHoldWithPersistentOperator.Id);
                EmulateEcuStack(Command.PersistentSampleAndHold);
            }

            Trace($"PSTORE {indexOfRegister}");
            _programCode.Add((byte)Command.PStore);
            _programCode.Add((byte)indexOfRegister);
            EmulateEcuStack(Command.PStore);
        }

        /// <summary>
        /// Writes the count of inputs beyond the first two, then every data point as a 4-byte
        /// big-endian integer. The emulator pops the first two inputs plus that count and pushes
        /// one result.
        /// </summary>
        private void InsertAnalogueSwitchOperator(AnalogueSwitchOperator switchOperator, int numberOfInputConnectors)
        {
            var dataPoints = switchOperator.DataPoints.ToList();

            Trace($"ANALOGUE SWITCH {numberOfInputConnectors}");

            _programCode.Add((byte) Command.AnalogueSwitch);
            _programCode.Add((byte)numberOfInputConnectors);

            foreach (var point in dataPoints)
            {
                InsertIntegerValue(point);
            }

            EmulateEcuStack(Command.AnalogueSwitch, numberOfInputConnectors);
        }

        /// <summary>
        /// BOOLEAN_SWITCH takes no operands. It consumes the three values pushed in connector order
        /// and leaves one.
        /// </summary>
        private void InsertBooleanSwitchOperator()
        {
            Trace("BOOLEAN_SWITCH");

            _programCode.Add((byte) Command.BooleanSwitch);
            EmulateEcuStack(Command.BooleanSwitch);
        }

        /// <summary>
        /// The pulse generator has no persistent register, only an analogue intermittent ID. It
        /// consumes one value and pushes one.
        /// </summary>
        private void InsertPulseGeneratorOperator(PulseGeneratorOperator pulseGeneratorOperator)
        {
            pulseGeneratorOperator.Id = NextId(false, false);
            Trace($"PULSE_GENERATOR, ID:{pulseGeneratorOperator.Id}");
            _programCode.Add((byte)Command.PulseGenerator);
            _programCode.Add(pulseGeneratorOperator.Id);
            EmulateEcuStack(Command.PulseGenerator);
        }

        /// <summary>
        /// A meta record is MetaData, a length byte counting the bytes after it, a meta command,
        /// then its payload. This one declares meta version 0, so its length is 2.
        /// </summary>
        private void InsertMetaDeclareMetaVersion()
        {
            _programCode.Add((byte)Command.MetaData);
            _programCode.Add(2);
            _programCode.Add((byte)MetaCommand.DeclareMetaVersion);
            _programCode.Add(0);
            Trace("META");
            Trace($"MetaCmd: {nameof(MetaCommand.DeclareMetaVersion)} 0x{(byte)MetaCommand.DeclareMetaVersion:X2}");
        }

        /// <summary>
        /// Scope declarations and unit records call this before writing. The first of them in a
        /// program gets the version record, and later calls do nothing.
        /// </summary>
        private void EnsureMetaVersionHasBeenDeclared()
        {
            if (_hasDeclaredMetaVersion) { return; }
            InsertMetaDeclareMetaVersion();
            _hasDeclaredMetaVersion = true;
        }

        /// <summary>
        /// Builds the whole scope tree into a temporary buffer, then splits it into as many
        /// MetaData records as needed. Each record can carry at most 255 bytes after its length
        /// byte.
        /// </summary>
        private void InsertMetaDeclareSchemaScopes(SchemaScope topLevelScope)
        {
            EnsureMetaVersionHasBeenDeclared();

            var tempProgramCode = new List<byte>();
            Trace("");
            Trace($"Processing Scope Declaration");
            InsertMetaDeclareSchemaSubScopes(topLevelScope, tempProgramCode);
            // The 2 accounts for the meta command byte and the record-count byte that are put in
            // front of the buffer below.
            var totalLength = tempProgramCode.Count + 2;
            var nSchemaScopes = 0u;
            // Counts how many 255-byte records the payload will need. Example: a 300-byte buffer
            // makes 302 bytes, the loop runs once (302 → 47), and the final increment gives 2
            // records.
            while (totalLength > 0xFF)
            {
                totalLength -= 0xFF;
                nSchemaScopes += 1;
            }
            nSchemaScopes += 1;

            try
            {
                // Convert.ToByte throws OverflowException above 255, and that exception is turned
                // into an internal error.
                tempProgramCode.Insert(0, Convert.ToByte(nSchemaScopes));
            }
            catch (OverflowException)
            {
                throw new InternalErrorException("Found scope with more than 255 subscopes");
            }
            tempProgramCode.Insert(0, (byte)MetaCommand.DeclareSchemaScopes);
            Trace($"MetaCmd: { nameof(MetaCommand.DeclareSchemaScopes) } MetaTags:{ nSchemaScopes }");
            // Cuts the prefixed buffer into records: full 255-byte chunks with length byte 0xFF,
            // then one final shorter chunk. Example: 302 bytes become a 255-byte record and a
            // 47-byte record.
            do
            {
                var programTable = new List<byte>{(byte)Command.MetaData};
                if (tempProgramCode.Count > 0xFF)
                {
                    programTable.Add(0xFF);
                    programTable.InsertRange(programTable.Count, tempProgramCode.GetRange(0, 0xFF));
                    tempProgramCode.RemoveRange(0, 0xFF);
                }
                else
                {
                    programTable.Add((byte)tempProgramCode.Count);
                    programTable.InsertRange(programTable.Count, tempProgramCode);
                    tempProgramCode.Clear();
                }
                _programCode.InsertRange(_programCode.Count, programTable);
                Trace("META");
            } while (tempProgramCode.Count > 0);
        }

        /// <summary>
        /// Writes a sub-scope marker and the number of direct sub-scopes, then each sub-scope's
        /// declaration. Nested scopes appear depth-first inside their parent.
        /// </summary>
        private void InsertMetaDeclareSchemaSubScopes(SchemaScope scope, List<byte> tempProgramCode)
        {
            tempProgramCode.Add((byte)MetaCommand.DeclareSchemaSubScopes);
            try
            {
                tempProgramCode.Add(Convert.ToByte(scope.SubScopes.Count));
            }
            catch (OverflowException)
            {
                throw new InternalErrorException("Found scope with more than 255 subscopes");
            }
            Trace($"MetaCmd: {nameof(MetaCommand.DeclareSchemaSubScopes)} Scopes:{scope.SubScopes.Count}");
            foreach (var subscope in scope.SubScopes)
            {
                InsertMetaDeclareScope(subscope, tempProgramCode);
            }
        }

        /// <summary>
        /// Declares one scope by its function object's type byte and two identifier bytes, then
        /// recurses into its own sub-scopes when it has any.
        /// </summary>
        private void InsertMetaDeclareScope(SchemaScope scope, List<byte> tempProgramCode)
        {
            tempProgramCode.Add((byte)MetaCommand.DeclareScope);
            tempProgramCode.Add((byte)scope.FunctionObject.Type);
            // Byte 1 and then byte 0 of BitConverter's output. On a little-endian host this writes
            // the low 16 bits high byte first, e.g. 0x1234 becomes 12 34.
            byte[] idbyteArray = BitConverter.GetBytes(scope.FunctionObject.Identifier);
            tempProgramCode.Add(idbyteArray[1]);
            tempProgramCode.Add(idbyteArray[0]);
            Trace($"MetaCmd: {nameof(MetaCommand.DeclareScope)} EnumNo:{scope.EnumNumber} Type:{scope.FunctionObject.Type.ToString()} Id:{scope.FunctionObject.Identifier}");

            if (scope.SubScopes.Count > 0)
            {
                InsertMetaDeclareSchemaSubScopes(scope, tempProgramCode);
            }
        }

        /// <summary>
        /// Emits a SetSchemaScope record with the item's scope number only when
        /// SetCurrentSchemaScope returns true. The item must belong directly to a Schema.
        /// </summary>
        private void InsertMetaSetSchemaScope(LanguageItem item)
        {
            if (!(item.Parent is LanguageModel.Schema schema))
            {
                throw new InternalErrorException("Compilation found item that did not have LanguageModel.ISchema parent");
            }
            if (_schemaScopeHandler.SetCurrentSchemaScope(schema))
            {
                _programCode.Add((byte)Command.MetaData);
                _programCode.Add(2);
                _programCode.Add((byte)MetaCommand.SetSchemaScope);
                _programCode.Add(_schemaScopeHandler.CurrentScope.EnumNumber);
                Trace("META");
                Trace($"MetaCmd: {nameof(MetaCommand.SetSchemaScope)} {_schemaScopeHandler.CurrentScope.EnumNumber}");
            }
        }

        /// <summary>
        /// Updates the handler first, so the record carries the scope number of the schema being
        /// entered.
        /// </summary>
        private void InsertMetaEnterSchemaScope(LanguageModel.Schema schema)
        {
            _schemaScopeHandler.EnterSchemaScope(schema);
            _programCode.Add((byte)Command.MetaData);
            _programCode.Add(2);
            _programCode.Add((byte)MetaCommand.EnterSchemaScope);
            _programCode.Add(_schemaScopeHandler.CurrentScope.EnumNumber);
            Trace("META");
            Trace($"MetaCmd: {nameof(MetaCommand.EnterSchemaScope)} {_schemaScopeHandler.CurrentScope.EnumNumber}");
        }

        /// <summary>
        /// The exit record has no operand, so its length byte is 1.
        /// </summary>
        private void InsertMetaExitSchemaScope()
        {
            _schemaScopeHandler.ExitSchemaScope();
            _programCode.Add((byte)Command.MetaData);
            _programCode.Add(1);
            _programCode.Add((byte)MetaCommand.ExitSchemaScope);
            Trace("META");
            Trace($"MetaCmd: {nameof(MetaCommand.ExitSchemaScope)}");
        }

        /// <summary>
        /// Encodes the unit first, so that a unit missing from the repository fails before any
        /// bytes are written. Any exception from the encoder becomes a CompilationException. The
        /// record then takes the first four encoded bytes, which gives a length byte of 5.
        /// </summary>
        private void InsertMetaUnit(Ixrano.Units.Unit unit)
        {
            byte[] unitBytes;
            try
            {
                unitBytes = UnitRepository.EncodeUnit(unit);
            }
            catch (Exception e)
            {
                throw new CompilationException("Trying to compile an item with a unit that does not exists in the unit repository.", e);
            }

            EnsureMetaVersionHasBeenDeclared();
            _programCode.Add((byte)Command.MetaData);
            _programCode.Add(5);
            _programCode.Add((byte)MetaCommand.Unit);
            _programCode.Add(unitBytes[0]);
            _programCode.Add(unitBytes[1]);
            _programCode.Add(unitBytes[2]);
            _programCode.Add(unitBytes[3]);
            Trace("META");
            Trace($"MetaCmd: Unit: {unit.Name}");
        }

        /// <summary>
        /// Information signal inputs: digital and instrument inputs get the generic internal
        /// driver, and analogue inputs get the engine speed driver. Each driver byte is followed by
        /// the identifier of the matching representation. Unknown or unhandled types throw.
        /// </summary>
        private void HandleInformationSignalDriverAssignment(Input input, List<SignalRepresentation> signalRepresentations)
        {
            var signalType = InputOutputAnalyzer.GetSignalType(input);
            switch (signalType)
            {
                case SignalType.Digital:
                    AssignInputDriver(InputDrivers.GenericInternalSignal);
                    InsertItemIdentifier(input, signalRepresentations, signalType, SignalRepresentationType.Digital);
                    break;
                case SignalType.Instrument:
                    AssignInputDriver(InputDrivers.GenericInternalSignal);
                    InsertItemIdentifier(input, signalRepresentations, signalType, SignalRepresentationType.Instrument);
                    break;
                case SignalType.Analogue:
                    AssignInputDriver(InputDrivers.EngineSpeedSignal);
                    InsertItemIdentifier(input, signalRepresentations, signalType, SignalRepresentationType.Analogue);
                    break;
                case SignalType.Unknown:
                    throw new InternalErrorException("Found input of unknown signal type when trying to assign input driver when compiling");
                default:
                    throw new ArgumentOutOfRangeException("inputSignalType is not handled by the compiler when inserting infromation signal");
            }
        }

        /// <summary>
        /// Writes a driver byte chosen by IsDigital, then the signal identifier as a 16-bit value
        /// in big-endian order. Types other than the two message-defined classes throw.
        /// </summary>
        private void InsertMessageDefinedIoDeclaration(IMessageDefinedInputOutput io)
        {
            switch (io)
            {
                case LanguageModel.Outputs.MessageDefinedOutput _:
                    _programCode.Add(io.IsDigital ? (byte) InputDrivers.GenericInternalSignal : (byte) OutputDrivers.GenericAnalogueSignal);
                    break;
                case LanguageModel.Inputs.MessageDefinedInput _:
                    _programCode.Add(io.IsDigital ? (byte) InputDrivers.GenericInternalSignal : (byte) OutputDrivers.GenericAnalogueSignal);
                    break;
                default:
                    throw new InternalErrorException("Found no handling for the type of IMessageDefinedInputOutput " + io.GetType().Name);
            }

            // BitConverter gives host byte order, and reversing it yields big-endian on a
            // little-endian host. Example: 0x0102 is written as 01 02.
            _programCode.AddRange(BitConverter.GetBytes(Convert.ToUInt16(io.SignalIdentifier)).Reverse());
        }

        /// <summary>
        /// Internal variables: a set signal gets the internal set driver, a get signal gets the
        /// generic internal input driver, and both are followed by the big-endian 16-bit
        /// identifier.
        /// </summary>
        private void InsertInternalVariableIoDeclaration(IInternalVariableGetSet io)
        {
            switch (io)
            {
                case LanguageModel.Outputs.InternalVariableSetSignal _:
                    _programCode.Add((byte) OutputDrivers.InternalSetSignal);
                    break;
                case LanguageModel.Inputs.InternalVariableGetSignal _:
                    _programCode.Add((byte) InputDrivers.GenericInternalSignal);
                    break;
                default:
                    throw new InternalErrorException("Found no handling for the type of IMessageDefinedInputOutput " + io.GetType().Name);
            }

            _programCode.AddRange(BitConverter.GetBytes(Convert.ToUInt16(io.SignalIdentifier)).Reverse());
        }

        /// <summary>
        /// Appends a single driver byte. The identifier bytes must be appended straight after it by
        /// the caller.
        /// </summary>
        private void AssignInputDriver(InputDrivers inputDriver)
        {
            Trace($"-- -- -- Assigning {inputDriver} driver");
            _programCode.Add((byte)inputDriver);
        }

        /// <summary>
        /// Finds the first representation of the requested type and writes its identifier as byte 1
        /// then byte 0 of BitConverter's output. A missing representation stops compilation.
        /// </summary>
        private void InsertItemIdentifier(LanguageItem item, IEnumerable<SignalRepresentation> signalRepresentations, SignalType signalType, SignalRepresentationType signalRepresentationType)
        {
            Trace($"-- -- -- Adding {signalType} identifier for item");
            var signalRepresentation = signalRepresentations.FirstOrDefault(sr => sr.Type == signalRepresentationType);
            if (signalRepresentation == null)
            {
                throw new InternalErrorException($"Could not find {signalRepresentationType} signal representation for item {item.Name}");
            }
            var signalIdentifierUShort = BitConverter.GetBytes(signalRepresentation.Identifier);
            _programCode.Add(signalIdentifierUShort[1]);
            _programCode.Add(signalIdentifierUShort[0]);
        }

        /// <summary>
        /// Input pin driver. Digital pins get the external digital driver. Analogue pins get a
        /// resistance range driver or the mid-range driver. Potentiometer pins are resolved by the
        /// output they feed. Any other signal type returns with no bytes written.
        /// </summary>
        private void HandleInputPinDriverAssignment(Input input, List<SignalRepresentation> signalRepresentations)
        {
            var signalType = InputOutputAnalyzer.GetSignalType(input);
            if (signalType == SignalType.Unknown) throw new InternalErrorException("Found input of unknown signal type when trying to assign input driver when compiling");

            if (signalType == SignalType.Digital)
            {
                Trace("-- -- -- Assigning Generic Driver for External Digital Signals");
                _programCode.Add((byte) InputDrivers.GenericExternalDigitalSignal);
            }
            else if (signalType == SignalType.Analogue)
            {
                Trace("-- -- -- Assigning Analogue driver");
                // Only resistance input pins choose by range: Low gives the low-range driver, and
                // any other range gives the high-range driver.
                if (input is ResistanceInputPin resistanceInputPin)
                {
                    if (resistanceInputPin.ResistanceRange == ResistanceRange.Low)
                    {
                        _programCode.Add((byte) InputDrivers.AnalogueResistanceLowRange);
                    }
                    else
                    {
                        _programCode.Add((byte) InputDrivers.AnalogueResistanceHighRange);
                    }
                }
                else
                {
                    _programCode.Add((byte) InputDrivers.AnalogueMidRange);
                }
            }
            else if (signalType == SignalType.Potentiometer)
            {
                // A potentiometer pin must feed an Output directly. The driver is chosen from that
                // output's name, and only one name is accepted.
                var connectedOutput = FindLanguageItemConnectedToOutputConnector(input.OutputConnectors[0]) as Output;
                if (connectedOutput == null)
                {
                    throw new InternalErrorException(
                        "Found InputPin that was not connected directly to output when compiling!");
                }

                Trace($"-- -- -- Assigning {signalType} driver for output: {connectedOutput.Name}");
                switch (connectedOutput.Name)
                {
                    case "BWE-EngineSpeedAnalogueControl1":
                        _programCode.Add((byte) InputDrivers.EngineSpeedSignal);
                        break;
                    default:
                        throw new InternalErrorException("Found output: " + connectedOutput.Name +
                                                         " with unknown driver connected to InputPin when assigning InputPin driver!");
                }
            }
            else
            {
                return;
            }

            // The identifier is written only for types that reached a driver above. The map turns
            // the signal type into the representation type to look up.
            if (!SignalTypeToRepresentation.TryGetValue(signalType, out var signalRepresentationType))
            {
                throw new InternalErrorException($"Can not handle signal type {signalType} when inserting Input Pin.");
            }
            InsertItemIdentifier(input, signalRepresentations, signalType, signalRepresentationType);
        }

        /// <summary>
        /// Control signal outputs: digital gets the generic internal digital driver, potentiometer
        /// accepts one specific output name, and analogue gets the generic analogue driver. Each is
        /// followed by the mapped identifier.
        /// </summary>
        private void InsertControlSignalDeclaration(Output output, List<SignalRepresentation> signalRepresentations)
        {
            var signalType = InputOutputAnalyzer.GetSignalType(output);
            if (signalType == SignalType.Unknown) throw new InternalErrorException("Found output of unknown signal type when trying to assign output driver when compiling");

            if (signalType == SignalType.Digital)
            {
                Trace("-- -- -- Assigning Generic Digital Driver for Internal Signals");
                _programCode.Add((byte) OutputDrivers.GenericInternalDigitalSignal);
            }
            else if (signalType == SignalType.Potentiometer)
            {
                Trace($"-- -- -- Assigning fixed instrument driver for control signal: {output.Name}");
                switch (output.Name)
                {
                    case "BWE-EngineSpeedAnalogueControl1":
                        _programCode.Add((byte) OutputDrivers.EngineSpeedInternalAnalogueSignal);
                        break;
                    default:
                        throw new InternalErrorException("Found Output " + output.Name +
                                                         " with unknown driver when assigning potentiometer control signal driver!");
                }
            }
            else if (signalType == SignalType.Analogue)
            {
                Trace("-- -- -- Assigning Generic Analogue Driver for Internal Signals");
                _programCode.Add((byte) OutputDrivers.GenericAnalogueSignal);
            } else
            {
                // There is no driver for Instrument control signals
                return;
            }

            if (!SignalTypeToRepresentation.TryGetValue(signalType, out var signalRepresentationType))
            {
                throw new InternalErrorException($"Can not handle signal type {signalType} when inserting Control Signal.");
            }
            InsertItemIdentifier(output, signalRepresentations, signalType, signalRepresentationType);
        }

        /// <summary>
        /// Output pin declaration. Digital pins get a high- or low-side driver and one identifier.
        /// Instrument pins get a driver chosen by the input wired to them and two identifiers.
        /// Analogue pins write entries only when transformed to PWM.
        /// </summary>
        private void InsertOutputPinDeclaration(OutputPin output, List<SignalRepresentation> signalRepresentations)
        {
            var signalType = InputOutputAnalyzer.GetSignalType(output);
            switch (signalType)
            {
                case SignalType.Unknown:
                    throw new InternalErrorException("Found output of unknown signal type when trying to assign output driver when compiling");
                case SignalType.Digital:
                    // Only high-side and low-side are mapped, so any other electrical
                    // characteristic throws in AssignOutputPinDriver.
                    AssignOutputPinDriver(output.ElectricalCharacteristic, new Dictionary<ElectricalCharacteristic, OutputDrivers>
                    {
                        {ElectricalCharacteristic.HighSide, OutputDrivers.GenericDigitalSignalHighSide},
                        { ElectricalCharacteristic.LowSide, OutputDrivers.GenericDigitalSignalLowSide },
                    });
                    InsertOutputPinIdentifier(output, signalRepresentations, signalType, SignalRepresentationType.Digital);
                    break;
                case SignalType.Instrument:
                    // An instrument output pin must be wired straight from an Input. That input's
                    // name and the pin's electrical characteristic select the driver.
                    var connectedInput = FindLanguageItemConnectedToInputConnector(output.InputConnectors[0]) as Input;
                    if (connectedInput == null)
                    {
                        throw new InternalErrorException("Found instrument OutputPin that was not connected directly to input when compiling!");
                    }
                    Trace($"-- -- -- Assigning instrument {output.ElectricalCharacteristic} driver for Input: {connectedInput.Name}");
                    switch (connectedInput.Name)
                    {
                        case "BWE-EngineOilPressure":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.EngineOilPressureHighSide);
                            }
                            else if (output.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
                            {
                                _programCode.Add((byte)OutputDrivers.EngineOilPressureLowSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break; 
                        case "BWE-EngineCoolantTemperature":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.EngineCoolantTempPressureHighSide);
                            }
                            else if (output.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
                            {
                                _programCode.Add((byte)OutputDrivers.EngineCoolantTempPressureLowSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break; 
                        case "BWE-FuelLevel":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.FuelLevelHighSide);
                            }
                            else if (output.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
                            {
                                _programCode.Add((byte)OutputDrivers.FuelLevelLowSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break; 
                        case "BWE-EngineLoad":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.EngineLoadPercentHighSide);
                            }
                            else if (output.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
                            {
                                _programCode.Add((byte)OutputDrivers.EngineLoadPercentLowSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break; 
                        case "BWE-PressureInServiceBrakeCircuit1":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.ServiceBrakeAirPressure1HighSide);
                            }
                            else if (output.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
                            {
                                _programCode.Add((byte)OutputDrivers.ServiceBrakeAirPressure1LowSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break; 
                        case "BWE-PressureInServiceBrakeCircuit2":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.ServiceBrakeAirPressure2HighSide);
                            }
                            else if (output.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
                            {
                                _programCode.Add((byte)OutputDrivers.ServiceBrakeAirPressure2LowSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break;
                        case "BWE-TransmissionOilTemperature":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.TransmissionOilTempHighSide);
                            }
                            else if (output.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
                            {
                                _programCode.Add((byte)OutputDrivers.TransmissionOilTempLowSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break; 
                        case "BWE-RetarderOilTemperature":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.RetarderOilTempHighSide);
                            }
                            else if (output.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
                            {
                                _programCode.Add((byte)OutputDrivers.RetarderOilTempLowSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break;
                        case "BWE-TrailerWeight":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.TrailerWeightHighSide);
                            }
                            else if (output.ElectricalCharacteristic == ElectricalCharacteristic.LowSide)
                            {
                                _programCode.Add((byte)OutputDrivers.TrailerWeightLowSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break;
                        // This signal and the two below accept a single characteristic: high-side
                        // here, push-pull for the next two. Any other throws.
                        case "BWE-EngineSpeed":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.HighSide)
                            {
                                _programCode.Add((byte)OutputDrivers.EngineSpeedHighSide);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break;
                        case "BWE-DistanceCounter":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.PushPull)
                            {
                                _programCode.Add((byte)OutputDrivers.VehicleDistancePushPull);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break;
                        case "BWE-VehicleSpeed":
                            if (output.ElectricalCharacteristic == ElectricalCharacteristic.PushPull)
                            {
                                _programCode.Add((byte)OutputDrivers.VehicleSpeedPushPull);
                            }
                            else
                            {
                                throw new InternalErrorException("Trying to assign driver with electrical characteristic " + output.ElectricalCharacteristic.ToString() + " to OutputPin " + output.Name + " for signal " + connectedInput.Name);
                            }
                            break;
                        default:
                            {
                                throw new InternalErrorException("Found illegal Input " + connectedInput.Name + " connected to OutputPin when assigning analogue OutputPin driver!");
                            }
                    }

                    // Instrument pins write the PWM frequency identifier before the duty-cycle
                    // identifier.
                    InsertOutputPinIdentifier(output, signalRepresentations, signalType,
                        SignalRepresentationType.InstrumentPwmFrequency);
                    InsertOutputPinIdentifier(output, signalRepresentations, signalType,
                        SignalRepresentationType.InstrumentPwmDutyCycle);
                    break;
                case SignalType.Analogue:
                    // Each recorded connector gets its own driver byte and identifier, in register
                    // order. A non-PWM analogue output pin writes no declaration bytes here.
                    if (output.IsTransformedToAnaloguePwmOutputPin)
                    {
                        var analogueOutputPinDriverLookup = new Dictionary<ElectricalCharacteristic, OutputDrivers>()
                        {
                            { ElectricalCharacteristic.HighSide, OutputDrivers.AnaloguePwmHighSide },
                            { ElectricalCharacteristic.LowSide, OutputDrivers.AnaloguePwmLowSide },
                        };

                        foreach (var connectorUsage in _analoguePwmConnectorOrder)
                        {
                            var signalRepresentationType = connectorUsage == ConnectorUsage.Frequency ? SignalRepresentationType.AnaloguePwmFrequency : SignalRepresentationType.AnaloguePwmDutyCycle;
                            AssignOutputPinDriver(output.ElectricalCharacteristic, analogueOutputPinDriverLookup);
                            InsertOutputPinIdentifier(output, signalRepresentations, signalType, signalRepresentationType);
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("outputSignalType is not handled by the compiler when inserting output pin");
            }
        }

        /// <summary>
        /// Looks up the driver for the pin's electrical characteristic and writes it as one byte. A
        /// missing entry stops compilation.
        /// </summary>
        private void AssignOutputPinDriver(ElectricalCharacteristic outputElectricalCharacteristic, IReadOnlyDictionary<ElectricalCharacteristic, OutputDrivers> electircalCharacteristicDriverPairs)
        {
            if (electircalCharacteristicDriverPairs.TryGetValue(outputElectricalCharacteristic, out var outputPinDriver))
            {
                Trace($"-- -- -- Assigning {outputPinDriver} driver for output pin");
                _programCode.Add((byte)outputPinDriver);
            }
            else
            {
                throw new InternalErrorException($"Found analogue OutputPin with {outputElectricalCharacteristic.ToString()} electrical characteristic. There is no driver for this.");
            }
        }

        /// <summary>
        /// Same lookup and byte order as InsertItemIdentifier; only the error text differs.
        /// </summary>
        private void InsertOutputPinIdentifier(LanguageItem output, IEnumerable<SignalRepresentation> signalRepresentations, SignalType signalType,
            SignalRepresentationType signalRepresentationType)
        {
            Trace($"-- -- -- Adding {signalType} identifier for output pin");
            var signalRepresentation = signalRepresentations.FirstOrDefault(sr => sr.Type == signalRepresentationType);
            if (signalRepresentation == null)
            {
                throw new InternalErrorException($"Could not find {signalRepresentationType} signal representation for output pin {output.Name}");
            }
            var signalIdentifierUShort = BitConverter.GetBytes(signalRepresentation.Identifier);
            _programCode.Add(signalIdentifierUShort[1]);
            _programCode.Add(signalIdentifierUShort[0]);
        }

        /// <summary>
        /// Returns the source item wired into an input connector. An unconnected connector or a
        /// connection without a source item throws.
        /// </summary>
        protected LanguageItem FindLanguageItemConnectedToInputConnector(Connector inputConnector)
        {
            var languageItemConnectedToInputConnector = inputConnector.ConnectedTo?.SourceItem;
            if (languageItemConnectedToInputConnector == null)
            {
                throw new InternalErrorException("Could not find LanguageItem connected to input connector when compiling");
            }
            return (LanguageItem)languageItemConnectedToInputConnector;
        }

        /// <summary>
        /// Returns the destination item wired to an output connector. An unconnected connector
        /// throws.
        /// </summary>
        protected LanguageItem FindLanguageItemConnectedToOutputConnector(Connector outputConnector)
        {
            var languageItemConnectedToOutputConnector = outputConnector.ConnectedTo?.DestinationItem;
            if (languageItemConnectedToOutputConnector == null)
            {
                throw new InternalErrorException("Could not find LanguageItem connected to output connector when compiling");
            }
            return (LanguageItem)languageItemConnectedToOutputConnector;
        }

        /// <summary>
        /// Depth-first over nested schemas: an input is kept only if its name was not seen before,
        /// then all of this schema's input names are recorded. Inputs at outer levels therefore
        /// come first in the result.
        /// </summary>
        private static void AccumulateAllUniqueInputsInSchema(LanguageModel.Schema schema, ref List<string> uniqueNameList, ref List<Input> uniqueInputs)
        {
            // Ref parameters cannot be captured in a lambda, so the list is aliased through a
            // local. It is the same list object, which AddRange enumerates right away.
            var accumulatedNames = uniqueNameList;
            uniqueInputs.AddRange(schema.UniqueInputs.Where(input => !accumulatedNames.Contains(input.Name)));
            uniqueNameList.AddRange(schema.UniqueInputs.Select(input => input.Name));

            foreach (var functionObject in schema.FunctionObjects)
            {
                AccumulateAllUniqueInputsInSchema(functionObject.Schema, ref uniqueNameList, ref uniqueInputs);
            }
        }

        /// <summary>
        /// Outer outputs come first, then each function object's schema depth-first.
        /// StartRecursiveCompileFromOutputs visits schemas in the same order.
        /// </summary>
        private static void AccumulateAllOutputsInSchema(LanguageModel.Schema schema, ref List<Output> totalOutputs)
        {
            totalOutputs.AddRange(schema.Outputs);
            foreach (var functionObject in schema.FunctionObjects)
            {
                AccumulateAllOutputsInSchema(functionObject.Schema, ref totalOutputs);
            }
        }

        /// <summary>
        /// Patches the persistent-register placeholder with the highest count allocated at once.
        /// Only its low eight bits fit the byte.
        /// </summary>
        private void UpdateNumberOfPersistentRegisters(int persistentRegistersIndexInCode)
        {
            uint numberOfRegisters = _persistentRegisters.MaxNumberOfAllocatedRegisters;
            Trace($"Updating Persistent Registers used to: {numberOfRegisters}");
            _programCode[persistentRegistersIndexInCode] = (byte) numberOfRegisters;
        }

        /// <summary>
        /// Patches the temporary-register placeholder. Because branch registers are freed and
        /// reused, this is the peak number in use, not the number of branches.
        /// </summary>
        private void UpdateNumberOfTemporaryRegisters(int temporaryRegistersIndexInCode)
        {
            uint numRegisters = _temporaryRegisters.MaxNumberOfAllocatedRegisters;
            Trace($"Updating Temporary Registers used to: {numRegisters}");
            _programCode[temporaryRegistersIndexInCode] = (byte)numRegisters;
        }

        /// <summary>
        /// Patches the stack-size placeholder with the deepest emulated stack of the schema.
        /// </summary>
        private void UpdateStackSize(int stackSizeIndexInCode)
        {
            int stackSize = GetStackSize();
            Trace($"Updating Stack Size used to: {stackSize}");
            _programCode[stackSizeIndexInCode] = (byte)stackSize;
        }

        private int GetStackSize()
        {
            return _maxStackDepth;
        }

        /// <summary>
        /// Only emulates the BC-ECUs stack as long as the longest path is taken and something that returns to the NEXT
        /// instruction is returned in all jumps. This is currently fine according to the specification of the BC-ECU,
        /// as no BCI instruction that does not return to the next instruction has been added yet. If that ever changes,
        /// and if it is possible to insert those in the internal code of the compiler, we have to handle that at a later
        /// stage.
        /// </summary>
        private void EmulateEcuStack(Command command, int numberOfInputs = -1)
        {
            // Adjusts the emulated entry count by what each command pops and pushes. If a command
            // pops more than the stack holds, Stack.Pop throws InvalidOperationException, which
            // ends compilation.
            switch (command)
            {
                case Command.Iload:
                    _emulatedStack.Push('S');
                    break;
                case Command.RLoad:
                    _emulatedStack.Push('S');
                    break;
                // RSTORE copies the top value into a register without popping it. The branch's
                // first consumer still reads it from the stack.
                case Command.RStore:
                    break;
                // OSTORE and PSTORE each remove the value they store.
                case Command.OStore:
                    _emulatedStack.Pop();
                    break;
                case Command.PLoad:
                    _emulatedStack.Push('S');
                    break;
                case Command.PStore:
                    _emulatedStack.Pop();
                    break;
                // Variadic operators pop their input count and push one result. Example: AND 3
                // with three values on the stack leaves one.
                case Command.And:
                case Command.Or:
                case Command.Add:
                case Command.Multiply:
                    if (numberOfInputs < 2) throw new InternalErrorException($"Trying to compile {command} command with: {numberOfInputs} inputs. " +
                                                                             $"The {command} operator needs at least two input connectors.");

                    for (var i = 0; i < numberOfInputs; i++)
                    {
                        _emulatedStack.Pop();
                    }
                    _emulatedStack.Push('S');
                    break;
                // Fixed binary operators ignore numberOfInputs and always pop two.
                case Command.Subtract:
                case Command.Divide:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    break;
                case Command.Not:
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    break;
                // Stateful commands pop their inputs plus the loaded state and push two; the
                // following PSTORE pops one of them. Toggle: pops 2, pushes 2.
                case Command.Toggle:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    _emulatedStack.Push('S');
                    break;
                // Set-reset pops three (two inputs and state) and pushes two.
                case Command.SetReset:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    _emulatedStack.Push('S');
                    break;
                case Command.Constant:
                    _emulatedStack.Push('S');
                    break;
                // All three timers pop three values and push two, like set-reset.
                case Command.Timer:
                case Command.OnDelayTimer:
                case Command.OffDelayTimer:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    _emulatedStack.Push('S');
                    break;
                case Command.EqualTo:
                case Command.NotEqualTo:
                case Command.GreaterThan:
                case Command.GreaterThanOrEqualTo:
                case Command.LessThan:
                case Command.LessThanOrEqualTo:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    break;
                // Every scaling form replaces the top value in place, so the depth does not
                // change.
                case Command.ScaleMultPowTen:
                case Command.ScaleMult:
                case Command.ScaleDiv:
                case Command.ScaleOffset:
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    break;
                case Command.StepwiseLinearConversion:
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    break;
                // Sample-and-hold, persistent or not, pops four and pushes two.
                case Command.SampleAndHold:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    _emulatedStack.Push('S');
                    break;
                // Pops the two leading inputs and then the extra count, pushing one result.
                // Example: a count of 2 pops four values in total.
                case Command.AnalogueSwitch:
                    if (numberOfInputs < 1 || numberOfInputs > 10) throw new InternalErrorException($"Trying to compile {command} command with: {numberOfInputs} inputs. " +
                                                                                                    $"The {command} operator needs at least one input connector, and at most ten input connecters.");
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    for (var i = 0; i < numberOfInputs; i++)
                    {
                        _emulatedStack.Pop();
                    }
                    _emulatedStack.Push('S');
                    break;
                // The pulse generator replaces one value with one.
                case Command.PulseGenerator:
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    break;
                case Command.PersistentToggle:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    _emulatedStack.Push('S');
                    break;
                case Command.PersistentSampleAndHold:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    _emulatedStack.Push('S');
                    break;
                case Command.PersistentSetReset:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    _emulatedStack.Push('S');
                    break;
                // BOOLEAN_SWITCH turns three values into one.
                case Command.BooleanSwitch:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    break;
                // Both push button commands pop three and push two.
                case Command.PersistentPushButton:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    _emulatedStack.Push('S');
                    break;
                case Command.PushButtton:
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Pop();
                    _emulatedStack.Push('S');
                    _emulatedStack.Push('S');
                    break;
                // Every command the compiler emits must have a case here. A new command without
                // one fails at compile time, before the stack size can be computed.
                default:
                    throw new CompilationException(
                        $"No implementation found for emulating ECU stack with command: {command}");
            }

            // Depth is sampled after each command. The pops within a command come before its
            // pushes, so intermediate depths never exceed the final one.
            if (_emulatedStack.Count > _maxStackDepth)
            {
                _maxStackDepth = _emulatedStack.Count;
            }
        }


    }
}
