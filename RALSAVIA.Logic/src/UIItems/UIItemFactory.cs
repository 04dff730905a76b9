/*
 * Turns four kinds of source into editor blocks: language-model inputs, outputs and operators;
 * saved project items; toolbox entries dropped on a canvas; and existing blocks being copied.
 * Inputs and outputs are resolved through the SignalManager by name or ID, with an "unknown" item
 * from ToolBoxItemFactory standing in when no signal is found. A signal that resolves to the wrong
 * direction is logged as serious and rejected with InvalidDataException. Operators are resolved
 * through the OperatorManager and mapped by their type to a block class, and several types share
 * one class. Unmatched sources give null or NotSupportedException, depending on the entry point.
 */
using System;
using System.IO;
using System.Linq;
using Obvavia;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Outputs;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems.PlaceHolders;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public class UIItemFactory
    {
        #region Properties and Constructor

        /// <summary>
        /// The language manager is only used to build the ToolBoxItemFactory, which supplies the
        /// fallback unknown input and output items. The factory does not keep the language manager.
        /// </summary>
        public UIItemFactory(ILanguageManager languageManager, ItemManager itemManager)
        {
            ItemManager = itemManager;
            ToolBoxItemFactory = new ToolBoxItemFactory(languageManager);
        }

        public ItemManager ItemManager { get; internal set; }
        /// <summary>
        /// SignalManager and OperatorManager are read through ItemManager on every access.
        /// Assigning a new ItemManager therefore redirects all later lookups without rebuilding the
        /// factory.
        /// </summary>
        public SignalManager SignalManager => ItemManager.SignalManager;
        public OperatorManager OperatorManager => ItemManager.OperatorManager;
        public ToolBoxItemFactory ToolBoxItemFactory { get; set; }

        #endregion Properties and Constructor

        #region Create by BIC Language Manager item (from SPS list by checking new Operators or Inputs)

        /// <summary>
        /// Looks the input up by its language-model name. When the SignalManager has none, an
        /// unknown input built from the language item stands in, so a block is still produced. The
        /// finished block is handed the language item through SaveUniqueLanguageManagerItem.
        /// </summary>
        public UIInput CreateUIInput(IInput languageItem)
        {
            ToolBoxItemInputOutput toolBoxItem =
                SignalManager.GetSignalFromLanguageManagerIoName(languageItem.Name) ??
                ToolBoxItemFactory.CreateUnknownToolBoxItemInput(languageItem);

            // The fallback is only used when the name is missing, so this check fails when the
            // name resolves to an existing signal that is not an input. The event is logged before
            // the exception is thrown.
            if (!(toolBoxItem is ToolBoxItemInput toolBoxItemInput))
            {
                string message = "Wrong type of '" + languageItem.Name + "'. Should be toolBoxItemInput but is " +
                                 toolBoxItem.GetType();
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(message);
                throw new InvalidDataException(message);
            }

            UIInput retVal = new UIInput(toolBoxItemInput);
            retVal.SaveUniqueLanguageManagerItem(languageItem);
            return retVal;
        }

        /// <summary>
        /// Does the same as CreateUIInput for outputs: the same name lookup, an unknown-output
        /// fallback, and the same logged type check, but it requires an output item.
        /// </summary>
        public UIOutput CreateUIOutput(IOutput languageItem)
        {
            ToolBoxItemInputOutput toolBoxItem =
                SignalManager.GetSignalFromLanguageManagerIoName(languageItem.Name) ??
                ToolBoxItemFactory.CreateUnknownToolBoxItemOutput(languageItem);

            if (!(toolBoxItem is ToolBoxItemOutput toolBoxItemOutput))
            {
                string message = "Wrong type of '" + languageItem.Name + "'. Should be toolBoxItemOutput but is " +
                                 toolBoxItem.GetType();
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(message);
                throw new InvalidDataException(message);
            }

            var retVal = new UIOutput(toolBoxItemOutput);
            retVal.SaveUniqueLanguageManagerItem(languageItem);
            return retVal;
        }

        /// <summary>
        /// Maps the language model's OperatorType to a block class, with the toolbox item taken
        /// from OperatorManager by the operator's name. Several types share a class: And and Or
        /// both become UILogicGate, Latch and RSFlipFlop both become UISetReset, and Toggle and
        /// TFlipFlop both become UIToggle.
        /// </summary>
        public UIOperator CreateUIItem(IOperator languageItem)
        {
            UIOperator retVal;
            var toolBoxItem = OperatorManager.GetOperator(languageItem.Name);
            switch (languageItem.OperatorType)
            {
                case OperatorType.Or:
                case OperatorType.And:
                    retVal = new UILogicGate(toolBoxItem);
                    break;
                case OperatorType.Not:
                    retVal = new UINOT(toolBoxItem);
                    break;
                case OperatorType.Toggle:
                    retVal = new UIToggle(toolBoxItem);
                    break;
                case OperatorType.Branch:
                    retVal = new UIBranch(toolBoxItem);
                    break;
                case OperatorType.OnDelayTimer:
                case OperatorType.OffDelayTimer:
                case OperatorType.Timer:
                    retVal = new UITimer(toolBoxItem);
                    break;
                case OperatorType.Constant:
                    retVal = new UIConstant(toolBoxItem);
                    break;
                case OperatorType.SetReset:
                    retVal = new UISetReset(toolBoxItem);
                    break;
                case OperatorType.EqualTo:
                case OperatorType.GreaterThanOrEqualTo:
                case OperatorType.GreaterThan:
                case OperatorType.LessThanOrEqualTo:
                case OperatorType.LessThan:
                case OperatorType.NotEqualTo:
                    retVal = new UICompare(toolBoxItem);
                    break;
                case OperatorType.Add:
                case OperatorType.Subtract:
                case OperatorType.Multiply:
                case OperatorType.Divide:
                    retVal = new UIArithmetic(toolBoxItem);
                    break;
                case OperatorType.StepwiseLinearConversion:
                    retVal = new UIStepwiseLinearConversion(toolBoxItem);
                    break;
                case OperatorType.Switch:
                    retVal = new UISwitch(toolBoxItem);
                    break;
                case OperatorType.PulseGenerator:
                    retVal = new UIPulseGenerator(toolBoxItem);
                    break;
                case OperatorType.SampleAndHoldWithPersistent:
                    retVal = new UISampleAndHold(toolBoxItem);
                    break;
                case OperatorType.SetResetWithPersistent:
                    retVal = new UISetReset(toolBoxItem);
                    break;
                case OperatorType.ToggleWithPersistent:
                    retVal = new UIToggle(toolBoxItem);
                    break;
                case OperatorType.BooleanSwitch:
                    retVal = new UIBooleanSwitch(toolBoxItem);
                    break;
                case OperatorType.PushButtonWithPersistent:
                    retVal = new UIPushButton(toolBoxItem);
                    break;
                default:
                    // Unlike CreateOperator, an unsupported type throws here without writing a log
                    // entry.
                    throw new NotSupportedException("The operator " + languageItem.Name + " is not supported!");
            }

            // This is only reached for a supported type, so every operator this method returns
            // carries its language item.
            retVal.SaveUniqueLanguageManagerItem(languageItem);
            return retVal;
        }

        #endregion Create by BIC Language Manager item (from SPS list by checking new Operators or Inputs)

        #region Create UI item via deserialized item

        /// <summary>
        /// Converts deserialized item to UI item. If it is input sets it input/output
        /// input is set from SignalManager and output is transformed if it is pwm output
        /// operator is checked at OperatorManager and a new BICSP operator item is created
        /// </summary>
        public UIItem CreateUIItem(ISItem deserializedItem)
        {
            // Dispatches on the runtime interface of the saved item. Any other ISItem kind, or a
            // null item, matches no case and falls through to return null instead of throwing, so
            // callers must handle a null block.
            switch (deserializedItem)
            {
                case ISInput deserializedInput:
                    return CreateInput(deserializedInput);
                case ISOutput deserializedOutput:
                    return CreateOutput(deserializedOutput);
                case ISOperator deserializedOperator:
                    return CreateOperator(deserializedOperator);
            }

            return null;
        }

        /// <summary>
        /// Resolves the signal from the saved ID. For IntegerGetInput the lookup key is the ID with
        /// "GET" appended, so a saved item with ID "X" is looked up as "XGET". A missing signal is
        /// replaced by a parameterless unknown input, so loading continues.
        /// </summary>
        private UIInput CreateInput(ISInput deserializedInput)
        {
            var id = deserializedInput.ID;
            ToolBoxItem toolBoxItem = null;
            if (deserializedInput.Type == ItemType.INTERNAL_GET_SIGNAL)
            {
                toolBoxItem = SignalManager.GetSignal(id + "GET") ?? ToolBoxItemFactory.CreateUnknownToolBoxItemInput();
            }
            else
            {
                toolBoxItem = SignalManager.GetSignal(id) ?? ToolBoxItemFactory.CreateUnknownToolBoxItemInput();
            }

            // This rejects a signal that was found under the key but is not an input. The message
            // uses the saved ID, not the suffixed key.
            if (!(toolBoxItem is ToolBoxItemInput toolBoxItemInput))
            {
                string message = "Wrong type of '" + id + "'. Should be toolBoxItemInput but is " +
                                 toolBoxItem.GetType();
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(message);
                throw new InvalidDataException(message);
            }

            return new UIInput(deserializedInput, toolBoxItemInput);
        }

        /// <summary>
        /// For IntegerSetOutput the lookup key is the ID with "SET" appended; otherwise the plain
        /// ID is used. A missing signal falls back to a parameterless unknown output.
        /// </summary>
        private UIOutput CreateOutput(ISOutput deserializedOutput)
        {
            var id = deserializedOutput.ID;
            ToolBoxItem toolBoxItem = null;
            if (deserializedOutput.Type == ItemType.INTERNAL_SET_SIGNAL)
            {
                toolBoxItem = SignalManager.GetSignal(id + "SET") ?? ToolBoxItemFactory.CreateUnknownToolBoxItemOutput();
            }
            else
            {
                toolBoxItem = SignalManager.GetSignal(id) ?? ToolBoxItemFactory.CreateUnknownToolBoxItemOutput();
            }

            if (!(toolBoxItem is ToolBoxItemOutput toolBoxItemOutput))
            {
                string message = "Wrong type of '" + id + "'. Should be toolBoxItemOutput but is " +
                                 toolBoxItem.GetType();
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(message);
                throw new InvalidDataException(message);
            }

            // Transform to analogue PWM or generic output pin
            if (toolBoxItem.BicItem is IOutputPin outputPin)
            {
                // The pin is changed in place on the BicItem of the looked-up toolbox item before
                // the block is built, so the new block sees the reshaped pin. A saved PWM output
                // becomes an analogue PWM pin only when the pin supports it and still has exactly
                // one input connector; otherwise it is left alone.
                if (deserializedOutput.IsPwm)
                {
                    if (outputPin.HasAnaloguePwmSupport() && outputPin.InputConnectors.Length == 1)
                    {
                        outputPin.TransformToAnaloguePwmOutputPin();
                    }
                }
                else if (outputPin.InputConnectors.Length == 2)
                {
                    // A saved non-PWM output whose pin has two input connectors is turned into a
                    // generic pin. With any other count nothing changes. A BicItem that is not an
                    // IOutputPin skips both steps.
                    outputPin.TransformToGenericOutputPin();
                }
            }

            return new UIOutput(deserializedOutput, toolBoxItemOutput);
        }

        /// <summary>
        /// Looks the operator up by the saved ID and dispatches on the toolbox item's ItemType, not
        /// on the saved data. If OperatorManager returns null, ItemType is null, no case matches,
        /// and the method logs and throws NotSupportedException.
        /// </summary>
        private UIOperator CreateOperator(ISOperator deserializedOperator)
        {
            var toolBoxItem = OperatorManager.GetOperator(deserializedOperator.ID);
            switch (toolBoxItem?.ItemType)
            {
                case ItemType.AND:
                case ItemType.OR:
                    return new UILogicGate(deserializedOperator, toolBoxItem);
                case ItemType.TOGGLE:
                case ItemType.TOGGLEWITHPERSISTENT:
                    return new UIToggle(deserializedOperator, toolBoxItem);
                case ItemType.NOT:
                    return new UINOT(deserializedOperator, toolBoxItem);
                case ItemType.BRANCH:
                    return new UIBranch(deserializedOperator, toolBoxItem);
                case ItemType.ONDELAYTIMER:
                case ItemType.OFFDELAYTIMER:
                case ItemType.TIMER:
                    return new UITimer(deserializedOperator, toolBoxItem);
                case ItemType.SETRESET:
                    return new UISetReset(deserializedOperator, toolBoxItem);
                case ItemType.SETRESETWITHPERSISTENT:
                    return new UISetReset(deserializedOperator, toolBoxItem);
                case ItemType.CONSTANT:
                    return new UIConstant(deserializedOperator, toolBoxItem);
                case ItemType.EQUALTO:
                case ItemType.NOTEQUALTO:
                case ItemType.GREATERTHANOREQUALTO:
                case ItemType.GREATERTHAN:
                case ItemType.LESSTHANOREQUALTO:
                case ItemType.LESSTHAN:
                    return new UICompare(deserializedOperator, toolBoxItem);
                case ItemType.SUBTRACT:
                case ItemType.MULTIPLY:
                case ItemType.DIVIDE:
                case ItemType.ADD:
                    return new UIArithmetic(deserializedOperator, toolBoxItem);
                case ItemType.STEPWISELINEARCONVERSION:
                    return new UIStepwiseLinearConversion(deserializedOperator, toolBoxItem);
                case ItemType.ANALOGUESWITCH:
                    return new UISwitch(deserializedOperator, toolBoxItem);
                case ItemType.PULSEGENERATOR:
                    return new UIPulseGenerator(deserializedOperator, toolBoxItem);
                case ItemType.SAMPLEANDHOLDWITHPERSISTENT:
                    return new UISampleAndHold(deserializedOperator, toolBoxItem);
                case ItemType.BOOLEANSWITCH:
                    return new UIBooleanSwitch(deserializedOperator,toolBoxItem);
                case ItemType.PUSHBUTTONWITHPERSISTENT:
                case ItemType.PUSHBUTTON:
                    return new UIPushButton(deserializedOperator, toolBoxItem);
            }

            // This is reached both for an ID that OperatorManager does not know and for a known
            // item type with no case above.
            var message = "The operator " + deserializedOperator.ID + " is not supported!";
            LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(message);
            throw new NotSupportedException(message);
        }

        #endregion Create UI item via deserialized item

        #region Create UI item from toolbox item OR uiItem copy


        /// <summary>
        /// Creates UI item from toolbox item (when dragging new item from toolbox into design window)
        /// </summary>
        /// <param name="item">toolbox item</param>
        /// <param name="designerCanvas"> Is used for FuntionObject ixrano defined (only): adding new instance to schema</param>
        public UIItem CreateUIItem(ToolBoxItem item, DesignerCanvas designerCanvas)
        {
            // The operator cases here match those of CreateOperator. Inputs and outputs are built
            // directly from the dragged item with no SignalManager lookup, and they are cast to
            // the input or output item class that the constructors need.
            switch (item.ItemType)
            {
                // Operators
                // Logic gates
                case ItemType.AND:
                case ItemType.OR:
                    return new UILogicGate(item);
                // T Flip Flop
                case ItemType.TOGGLE:
                case ItemType.TOGGLEWITHPERSISTENT:
                    return new UIToggle(item);
                // NOT
                case ItemType.NOT:
                    return new UINOT(item);
                // Branch
                case ItemType.BRANCH:
                    return new UIBranch(item);
                // Timers
                case ItemType.ONDELAYTIMER:
                case ItemType.OFFDELAYTIMER:
                case ItemType.TIMER:
                    return new UITimer(item);
                // RS Flip flop
                case ItemType.SETRESET:
                    return new UISetReset(item);
                case ItemType.SETRESETWITHPERSISTENT:
                    return new UISetReset(item);
                // Push buttons
                case ItemType.PUSHBUTTONWITHPERSISTENT:
                case ItemType.PUSHBUTTON:
                    return new UIPushButton(item);
                // Constant
                case ItemType.CONSTANT:
                    return new UIConstant(item);
                // Compare integers
                case ItemType.EQUALTO:
                case ItemType.NOTEQUALTO:
                case ItemType.GREATERTHANOREQUALTO:
                case ItemType.GREATERTHAN:
                case ItemType.LESSTHANOREQUALTO:
                case ItemType.LESSTHAN:
                    return new UICompare(item);
                // Arithmetic
                case ItemType.SUBTRACT:
                case ItemType.MULTIPLY:
                case ItemType.DIVIDE:
                case ItemType.ADD:
                    return new UIArithmetic(item);
                // Stepwise Linear Conversion
                case ItemType.STEPWISELINEARCONVERSION:
                    return new UIStepwiseLinearConversion(item);
                // Switch
                case ItemType.ANALOGUESWITCH:
                    return new UISwitch(item);
                // PulseGenerator
                case ItemType.PULSEGENERATOR:
                    return new UIPulseGenerator(item);
                // Sample And Hold
                case ItemType.SAMPLEANDHOLDWITHPERSISTENT:
                    return new UISampleAndHold(item);
                //Boolean switch
                case ItemType.BOOLEANSWITCH:
                    return new UIBooleanSwitch(item);
                // Inputs
                case ItemType.DIGITAL_INPUT:
                case ItemType.DIGITAL_INFOSIGNAL:
                case ItemType.VALUE_INPUT:
                case ItemType.ANALOG_INPUT:
                case ItemType.ANALOG_INFO_SIGNAL:
                case ItemType.VALUE_INFO_SIGNAL:
                case ItemType.INTERNAL_GET_SIGNAL:
                    return new UIInput(item as ToolBoxItemInput);
                // Outputs
                case ItemType.DIGITAL_OUTPUT:
                case ItemType.DIGITAL_CONTROL_SIGNAL:
                case ItemType.VALUE_OUTPUT:
                case ItemType.ANALOG_OUTPUT:
                case ItemType.ANALOG_CONTROL_SIGNAL:
                case ItemType.VALUE_CONTROL_SIGNAL:
                case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
                case ItemType.DIGITAL_OR_VALUE_OUTPUT:
                case ItemType.DIGITAL_SOFTWARE_OUTPUT:
                case ItemType.VALUE_SOFTWARE_OUTPUT:
                case ItemType.INTERNAL_SET_SIGNAL:
                    return new UIOutput(item as ToolBoxItemOutput);
                // Function Objects
                case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED:
                case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED_SWITCH:
                    // Only the predefined function-object item class is handled. For any other
                    // item of these two types, including a user-defined one, the switch breaks and
                    // null is returned.
                    if (item is ToolBoxItemIxranoDefinedFunctionObject)
                    {
                        var toolBoxItem = item as ToolBoxItemIxranoDefinedFunctionObject;
                        // The function object is created and added to the canvas schema first,
                        // keyed by the toolbox item's function-object UniqueId, so the block is
                        // constructed around an instance that is already registered.
                        // designerCanvas is only dereferenced on this path, so the other cases can
                        // be called without a canvas.
                        IFunctionObject fo = designerCanvas.Schema.CreateAndAddFunctionObject(FunctionObjectType.IxranoDefined, toolBoxItem.FunctionObject.UniqueId);

                        // This is tested inside the outer check, so a switch variant becomes
                        // UISwitchFunctionObjectIxranoDefined and every other predefined item
                        // becomes the plain function-object block. Both receive the same schema
                        // instance and the trailing false.
                        if (item is ToolBoxItemIxranoDefinedSwitchFunctionObject)
                        {
                            return new UISwitchFunctionObjectIxranoDefined(item as ToolBoxItemIxranoDefinedSwitchFunctionObject, fo, designerCanvas, false);
                        }

                        return new UIFunctionObjectIxranoDefined(toolBoxItem, fo, designerCanvas, false);
                    }
                    break;
            }

            // Any ItemType without a case, as well as an unmatched function object, gives null.
            return null;
        }

        /// <summary>
        /// Builds a new block of the same runtime class through that class's copy constructor. Only
        /// the function-object blocks take designerCanvas. The first matching pattern wins, so any
        /// class added here must stay above its base class if it has one, as the switch function
        /// object sits above the plain one.
        /// </summary>
        public UIItem CreateUIItem(UIItem uiItem, DesignerCanvas designerCanvas)
        {
            switch (uiItem)
            {
                case UIInput uiInput:
                    return new UIInput(uiInput);
                case UIOutput uiOutput:
                    return new UIOutput(uiOutput);
                case UILogicGate uiLogicGate:
                    return new UILogicGate(uiLogicGate);
                case UIToggle uiToggle:
                    return new UIToggle(uiToggle);
                case UINOT uiNot:
                    return new UINOT(uiNot);
                case UITimer uiTimer:
                    return new UITimer(uiTimer);
                case UISetReset uiSetReset:
                    return new UISetReset(uiSetReset);
                case UIConstant uiConstant:
                    return new UIConstant(uiConstant);
                case UIBranch uiBranch:
                    return new UIBranch(uiBranch);
                case UICompare uiCompare:
                    return new UICompare(uiCompare);
                case UIArithmetic uiArithmetic:
                    return new UIArithmetic(uiArithmetic);
                case UIStepwiseLinearConversion uiStepWiseLinearConversion:
                    return new UIStepwiseLinearConversion(uiStepWiseLinearConversion);
                case UIPlaceholderInput uiPlaceholderInput:
                    return new UIPlaceholderInput(uiPlaceholderInput);
                case UIPlaceholderOutput uiPlaceholderOutput:
                    return new UIPlaceholderOutput(uiPlaceholderOutput);
                case UISwitchFunctionObjectIxranoDefined uiSwitchFunctionObjectIxranoDefined:
                    return new UISwitchFunctionObjectIxranoDefined(uiSwitchFunctionObjectIxranoDefined, designerCanvas);
                case UIFunctionObjectIxranoDefined uiFunctionObjectIxranoDefined:
                    return new UIFunctionObjectIxranoDefined(uiFunctionObjectIxranoDefined, designerCanvas);
                case UISwitch uiSwitch:
                    return new UISwitch(uiSwitch);
                case UISampleAndHold uiSampleAndHold:
                    return new UISampleAndHold(uiSampleAndHold);
                case UIPulseGenerator uiPulseGenerator:
                    return new UIPulseGenerator(uiPulseGenerator);
                case UIPushButton uiPushButton:
                    return new UIPushButton(uiPushButton);
                case UIBooleanSwitch uiBooleanSwitch:
                    return new UIBooleanSwitch(uiBooleanSwitch);
            }


            // A block class with no case above is not copied, and the caller receives null.
            return null;
        }

        #endregion
    }
}
