/*
 * Makes toolbox items from language manager items: the item type follows the kind of the language
 * item and, for signals, whether it carries an analogue value. Signals the database does not know
 * get an "unknown" item.
 */
using System.Linq;
using Obvavia;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    /// <summary>
    /// Keeps the language manager only to reach the database's unknown input and output. The
    /// type-mapping methods are static, so callers can classify a language item without a factory
    /// instance.
    /// </summary>
    public class ToolBoxItemFactory
    {
        private readonly ILanguageManager _languageManager;

        public ToolBoxItemFactory(ILanguageManager languageManager)
        {
            _languageManager = languageManager;
        }

        /// <summary>
        /// Wraps the database's own unknown input. No resource description is attached, so the
        /// presentation text stays the language item's name.
        /// </summary>
        public ToolBoxItemInput CreateUnknownToolBoxItemInput()
        {
            return CreateUnknownToolBoxItemInput(_languageManager.Database.GetUnknownInput());
        }

        /// <summary>
        /// The type is forced to UNKNOWN_INPUT whatever the item's InputType says, unlike
        /// CreateToolBoxItemInput, which classifies it.
        /// </summary>
        public ToolBoxItemInput CreateUnknownToolBoxItemInput(IInput languageItem)
        {
            return new ToolBoxItemInput(languageItem.Name, ItemType.UNKNOWN_INPUT, languageItem);
        }

        /// <summary>
        /// Counterpart of the unknown input: wraps the database's unknown output with no resource
        /// description.
        /// </summary>
        public ToolBoxItemOutput CreateUnknownToolBoxItemOutput()
        {
            return CreateUnknownToolBoxItemOutput(_languageManager.Database.GetUnknownOutput());
        }

        public ToolBoxItemOutput CreateUnknownToolBoxItemOutput(IOutput languageItem)
        {
            return new ToolBoxItemOutput(languageItem.Name, ItemType.UNKNOWN_OUTPUT, languageItem);
        }

        /// <summary>
        /// The resource description may be null, as SignalManager passes whatever FindIo returns.
        /// When it carries an Io, the base constructor takes its NamePresentation (or the name) as
        /// the original presentation text.
        /// </summary>
        public ToolBoxItemInput CreateToolBoxItemInput(IInput input, IRalsaviaIo ralsaviaIo)
        {
            return new ToolBoxItemInput(input.Name, GetItemType(input), input, ralsaviaIo);
        }

        public ToolBoxItemOutput CreateToolBoxItemOutput(IOutput output, IRalsaviaIo ralsaviaIo)
        {
            return new ToolBoxItemOutput(output.Name, GetItemType(output), output, ralsaviaIo);
        }

        /// <summary>
        /// Operators get no resource description here. OperatorManager sets their presentation
        /// text, description and group description afterwards from the resource operator list.
        /// </summary>
        public ToolBoxItem CreateToolBoxItemOperator(IOperator op)
        {
            return new ToolBoxItem(op.Name, GetItemType(op.OperatorType), op);
        }

        /// <summary>
        /// True as soon as one connector carries an Analogue or Potentiometer signal. An empty
        /// array gives false, so a signal without connectors counts as digital. The array must not
        /// be null, as Any throws on null.
        /// </summary>
        private static bool IsAnalogue(IConnector[] connectors)
        {
            return connectors.Any(c => c.SignalType == SignalType.Analogue || c.SignalType == SignalType.Potentiometer);
        }

        /// <summary>
        /// An input delivers its value on its output connectors, so those decide analogue or
        /// digital. For example, an InputPin with one Potentiometer connector gives ANALOG_INPUT,
        /// and an InformationSignal with only digital connectors gives DIGITAL_INFOSIGNAL. The
        /// connectors are checked before the switch, even for kinds that ignore the result.
        /// </summary>
        public static ItemType GetItemType(IInput input)
        {
            bool analogue = IsAnalogue(input.OutputConnectors);
            switch (input.InputType)
            {
                case InputType.InputPin:
                    return analogue ? ItemType.ANALOG_INPUT : ItemType.DIGITAL_INPUT;
                case InputType.InformationSignal:
                    return analogue ? ItemType.ANALOG_INFO_SIGNAL : ItemType.DIGITAL_INFOSIGNAL;
                case InputType.MessageInput:
                    return analogue ? ItemType.VALUE_SOFTWARE_INPUT : ItemType.DIGITAL_SOFTWARE_INPUT;
                // Internal get signals have one type whether or not a connector is analogue.
                case InputType.InternalVariableGetSignal:
                    return ItemType.INTERNAL_GET_SIGNAL;
                default:
                    return ItemType.UNKNOWN_INPUT;
            }
        }

        /// <summary>
        /// Mirrors the input case, but an output receives its value, so its input connectors
        /// decide. For example, a ControlSignal with an Analogue connector gives
        /// ANALOG_CONTROL_SIGNAL.
        /// </summary>
        public static ItemType GetItemType(IOutput output)
        {
            bool analogue = IsAnalogue(output.InputConnectors);
            switch (output.OutputType)
            {
                case OutputType.OutputPin:
                    return analogue ? ItemType.ANALOG_OUTPUT : ItemType.DIGITAL_OUTPUT;
                case OutputType.ControlSignal:
                    return analogue ? ItemType.ANALOG_CONTROL_SIGNAL : ItemType.DIGITAL_CONTROL_SIGNAL;
                case OutputType.MessageOutput:
                    return analogue ? ItemType.VALUE_SOFTWARE_OUTPUT : ItemType.DIGITAL_SOFTWARE_OUTPUT;
                case OutputType.InternalVariableSetSignal:
                    return ItemType.INTERNAL_SET_SIGNAL;
                default:
                    return ItemType.UNKNOWN_OUTPUT;
            }
        }

        /// <summary>
        /// Maps each listed operator type one to one. The operator type Switch becomes
        /// ANALOGUESWITCH, while BooleanSwitch has its own type.
        /// </summary>
        public static ItemType GetItemType(OperatorType operatorType)
        {
            switch (operatorType)
            {
                case OperatorType.And: return ItemType.AND;
                case OperatorType.Or: return ItemType.OR;
                case OperatorType.Not: return ItemType.NOT;
                case OperatorType.Branch: return ItemType.BRANCH;
                case OperatorType.Toggle: return ItemType.TOGGLE;
                case OperatorType.SetReset: return ItemType.SETRESET;
                case OperatorType.Constant: return ItemType.CONSTANT;
                case OperatorType.Timer: return ItemType.TIMER;
                case OperatorType.GreaterThan: return ItemType.GREATERTHAN;
                case OperatorType.GreaterThanOrEqualTo: return ItemType.GREATERTHANOREQUALTO;
                case OperatorType.LessThan: return ItemType.LESSTHAN;
                case OperatorType.LessThanOrEqualTo: return ItemType.LESSTHANOREQUALTO;
                case OperatorType.NotEqualTo: return ItemType.NOTEQUALTO;
                case OperatorType.EqualTo: return ItemType.EQUALTO;
                case OperatorType.Multiply: return ItemType.MULTIPLY;
                case OperatorType.Divide: return ItemType.DIVIDE;
                case OperatorType.Add: return ItemType.ADD;
                case OperatorType.Subtract: return ItemType.SUBTRACT;
                case OperatorType.StepwiseLinearConversion: return ItemType.STEPWISELINEARCONVERSION;
                case OperatorType.OnDelayTimer: return ItemType.ONDELAYTIMER;
                case OperatorType.OffDelayTimer: return ItemType.OFFDELAYTIMER;
                case OperatorType.Switch: return ItemType.ANALOGUESWITCH;
                case OperatorType.PulseGenerator: return ItemType.PULSEGENERATOR;
                case OperatorType.ToggleWithPersistent: return ItemType.TOGGLEWITHPERSISTENT;
                case OperatorType.SampleAndHoldWithPersistent: return ItemType.SAMPLEANDHOLDWITHPERSISTENT;
                case OperatorType.SetResetWithPersistent: return ItemType.SETRESETWITHPERSISTENT;
                case OperatorType.BooleanSwitch: return ItemType.BOOLEANSWITCH;
                case OperatorType.PushButtonWithPersistent: return ItemType.PUSHBUTTONWITHPERSISTENT;
                // Any operator type not listed above, including any added to the enum later, ends
                // up as COMPARE rather than an unknown type.
                default: return ItemType.COMPARE;
            }
        }
    }
}
