using System;
using System.Collections.Generic;
using Obvavia.Errors;
using System.Linq;
using Ixrano.Message;
using Ixrano.SignalConfiguration;

using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel.Outputs;

namespace Obvavia.SignalConfig
{
    class SignalConfigurationDatabase : ISignalConfigurationDatabase, IReadOnlySignalConfigurationDatabase
    {
        SignalIdentifierFactory _cidFactory;
        private Dictionary<SignalConfiguration, List<IMessageDefinedInputOutput>>
            _itemsPerSignalConfiguration = new Dictionary<SignalConfiguration, List<IMessageDefinedInputOutput>>();
        public IEnumerable<SignalConfiguration> SignalConfigurations { get => _itemsPerSignalConfiguration.Keys; }
        public IReadOnlyDictionary<SignalConfiguration, IEnumerable<IMessageDefinedInputOutput>> ItemsPerSignalConfiguration
        {
            get => _itemsPerSignalConfiguration.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.AsEnumerable());
        }
        public IEnumerable<Input> AllInputsFromSignalConfigurations =>
            _itemsPerSignalConfiguration
            .Where(kvp => kvp.Key.GetType() == typeof(InputCanSignalConfiguration) || kvp.Key.GetType() == typeof(InputConnectedSignalConfiguration))
            .SelectMany(kvp => kvp.Value.Cast<Input>());
        public IEnumerable<Output> AllOutputsFromSignalConfigurations =>
            _itemsPerSignalConfiguration
            .Where(kvp => kvp.Key.GetType() == typeof(OutputCanSignalConfiguration) || kvp.Key.GetType() == typeof(OutputConnectedSignalConfiguration))
            .SelectMany(kvp => kvp.Value.Cast<Output>());

        public SignalConfigurationDatabase(SignalIdentifierFactory signalIdentifierFactory)
        {
            _cidFactory = signalIdentifierFactory;
        }
        /// <summary>
        /// Adds a new signal configuration. This will automatically allocate new CIDs to it, based on the 
        /// CID Factory (loaded from the .uno input file).
        /// </summary>
        /// <param name="signalConfiguration">The signal configuration to add</param>
        /// <exception cref="NotEnoughIdentifiersException">if the CID factory doesn't have enough CIDs left.</exception>
        public void AddSignalConfiguration(SignalConfiguration signalConfiguration)
        {
            if (_itemsPerSignalConfiguration.ContainsKey(signalConfiguration))
            {
                return;
            }
            List<ushort> cidList = new List<ushort>();
            try
            {
                //Iterate through each item in the parameter value collection.
                //If it has a data type of int64, allocate a digital CID.
                //Otherwise, allocate an analogue CID.
                //This order is not the same order as the items are generated in,
                //since they are generated one at a time.
                foreach (ParameterValue pv in signalConfiguration.MessageDefinition.Parameters.Cast<ParameterValue>())
                {
                    if (pv.Scaling.PhysicalDataType == DataType.Boolean)
                    {
                        cidList.Add(_cidFactory.AllocateDigitalIdentifier());
                    }
                    else
                    {
                        cidList.Add(_cidFactory.AllocateAnalogueIdentifier());
                    }
                }
                AddSignalConfiguration(signalConfiguration, cidList, true);
            }
            catch (NotEnoughIdentifiersException)
            {
                RemoveSignalConfiguration(signalConfiguration);
                foreach(ushort cid in cidList)
                {
                    _cidFactory.DeallocateIdentifier(cid);
                }
                throw;
            }
        }
        /// <summary>
        /// Adds a new signal configuration. This will automatically allocate new CIDs to it, based on the 
        /// CID Factory (loaded from the .uno input file), unless the CIDs are already allocated.
        /// </summary>
        /// <param name="signalConfiguration">The signal configuration to add</param>
        /// <param name="cidList">The list of CIDs to add the signal configuration to. The order of the CIDs
        /// matters, and determines what order the CIDs are added in to in the Input/Output class.  It also must be the same ordering as the parameters appear in the <paramref name="signalConfiguration"/> parameter properties.
        /// </param>
        /// <exception cref="NotEnoughIdentifiersException">if the CID factory doesn't have enough CIDs left.</exception>
        /// <exception cref="SignalIdentifierAlreadyExistsException">if one of the CIDs in <paramref name="cidList"/> is already present,
        ///  and <paramref name="allocateNewCids"/> is false</exception>
        public void AddSignalConfiguration(SignalConfiguration signalConfiguration, IEnumerable<ushort> cidList, bool allocateNewCids=false)
        {
            if (_itemsPerSignalConfiguration.ContainsKey(signalConfiguration))
            {
                return;
            }
            var cidQueue = new List<ushort>(cidList);
            //We cannot reallocate CIDs that are already allocated.
            if(!allocateNewCids && cidQueue.Any(cid => _cidFactory.IsIdentifierAllocated(cid)))
            {
                //Because we might be trying to merge the configurations for rescaling,
                //which will prompt a proper error. I.e, don't check this in the SignalIdentifierFactory.
                throw new SignalIdentifierAlreadyExistsException();
            }
            List<IMessageDefinedInputOutput> ios = null;
            switch (signalConfiguration)
            {
                case InputCanSignalConfiguration inputCan:
                    ushort messageReceivedCid = AllocateDigitalCidOrGetNew(allocateNewCids ? null : inputCan.MessageReceivedCid);
                    ushort signalStatusCid = AllocateDigitalCidOrGetNew(allocateNewCids ? null : inputCan.SignalStatusCid);
                    //Set these regardless, in case they were reallocated just above.
                    inputCan.MessageReceivedCid = messageReceivedCid;
                    inputCan.SignalStatusCid = signalStatusCid;
                    ios = CreateInputsFromSignalConfiguration(inputCan, cidQueue);
                    //Create the input for the received message, identifying valid message receptions.
                    MessageDefinedInput receivedMessageInput = new MessageDefinedInput(GetSignalNameForCid(messageReceivedCid), "MessageReceived", true, messageReceivedCid, signalConfiguration);
                    MessageDefinedInput signalStatusInput = new MessageDefinedInput(GetSignalNameForCid(signalStatusCid), "SignalStatus", true, signalStatusCid, signalConfiguration);
                    ios.Add(receivedMessageInput);
                    ios.Add(signalStatusInput);
                    break;
                case InputConnectedSignalConfiguration inputConnected:
                    ushort triggerCid = AllocateDigitalCidOrGetNew(allocateNewCids ? null : inputConnected.MessageReceivedCid);
                    //Set this regardless, in case it was reallocated just above.
                    inputConnected.MessageReceivedCid = triggerCid;
                    ios = CreateInputsFromSignalConfiguration(inputConnected, cidQueue);
                    MessageDefinedInput triggerInput = new MessageDefinedInput(GetSignalNameForCid(triggerCid), "MessageReceived", true, triggerCid, signalConfiguration);
                    ios.Add(triggerInput);
                    break;
                case OutputCanSignalConfiguration outputCan:
                    ios = CreateOutputsFromSignalConfiguration(outputCan, cidQueue);
                    break;
                case OutputConnectedSignalConfiguration outputConnected:
                    ushort indicatorCid = AllocateDigitalCidOrGetNew(allocateNewCids ? null : outputConnected.TriggerCid);
                    outputConnected.TriggerCid = indicatorCid;
                    ios = CreateOutputsFromSignalConfiguration(outputConnected, cidQueue);
                    //Create also an output for the message trigger.
                    MessageDefinedOutput indicatorOutput = new MessageDefinedOutput(GetSignalNameForCid(indicatorCid), "MessageTrigger", true, indicatorCid, signalConfiguration);
                    ios.Add(indicatorOutput);
                    break;
                default:
                    throw new InvalidProgramException();
            }
            _itemsPerSignalConfiguration.Add(signalConfiguration, ios);
        }
        /// <summary>
        /// Removes a signal configuration.
        /// </summary>
        /// <param name="signalConfiguration">The signal configuration to remove</param>
        public void RemoveSignalConfiguration(SignalConfiguration signalConfiguration)
        {
            if (!_itemsPerSignalConfiguration.ContainsKey(signalConfiguration))
            {
                return;
            }
            foreach (var definedInputOutput in _itemsPerSignalConfiguration[signalConfiguration])
            {
                DeallocateSignalIdentifier(Convert.ToUInt16(definedInputOutput.SignalIdentifier));
            }
            _itemsPerSignalConfiguration.Remove(signalConfiguration);
        }
        public void LoadFrom(IReadOnlySignalConfigurationDatabase database)
        {
            ClearAll();
            foreach(SignalConfiguration signalConfiguration in database.SignalConfigurations)
            {
                var cidList = database.ItemsPerSignalConfiguration[signalConfiguration]
                    .Where(io => io.IsDefinedFromParameter)
                    .Select(io => Convert.ToUInt16(io.SignalIdentifier));
                AddSignalConfiguration(signalConfiguration, cidList);
            }
        }
        public IReadOnlyDictionary<string, string> MergeWith(IReadOnlySignalConfigurationDatabase other)
        {
            var alreadyHere = SignalConfigurations.ToList();
            try
            {
                //First, try to deallocate the CIDs for the configurations
                //that are not common between the databases. This will ensure any
                //maximum number of CIDs will be respected.
                //This also must be "added" first, to get the proper order of new 
                //CID allocation.
                foreach (SignalConfiguration sig in other.SignalConfigurations)
                {
                    switch (sig)
                    {
                        case InputCanSignalConfiguration inputCan:
                            inputCan.MessageReceivedCid = null;
                            inputCan.SignalStatusCid = null;
                            break;
                        case OutputCanSignalConfiguration outputCan:
                            outputCan.TriggerCid = 0xFFFF;
                            break;
                        case InputConnectedSignalConfiguration inputConnected:
                            inputConnected.MessageReceivedCid = null;
                            break;
                        case OutputConnectedSignalConfiguration outputConnected:
                            outputConnected.TriggerCid = null;
                            break;
                        default:
                            break;
                    }
                    AddSignalConfiguration(sig);
                }
            }
            catch (NotEnoughIdentifiersException)
            {
                //Cleanup the added items if the operation fails.
                foreach (SignalConfiguration sig in other.SignalConfigurations.Except(alreadyHere))
                {
                    RemoveSignalConfiguration(sig);
                }
                throw;
            }
            //Note: this doesn't contain all items, since only the common items are in this dictionary.
            var commonIOs = new Dictionary<ushort, ushort>();
            foreach (SignalConfiguration sig in other.SignalConfigurations)
            {
                foreach(KeyValuePair<ushort, ushort> oldAndNewIos in other.ItemsPerSignalConfiguration[sig].Zip(this.ItemsPerSignalConfiguration[sig],
                    (oldItem, newItem) => { return new KeyValuePair<ushort, ushort>(Convert.ToUInt16(oldItem.SignalIdentifier), Convert.ToUInt16(newItem.SignalIdentifier)); }))
                {
                    commonIOs[oldAndNewIos.Key] = oldAndNewIos.Value;
                }
            }
            return commonIOs.ToDictionary(kvp => GetSignalNameForCid(kvp.Key), kvp => GetSignalNameForCid(kvp.Value));
        }

        public IReadOnlySignalConfigurationDatabase ShallowReadonlyCopy(IEnumerable<SignalConfiguration> includedSignalConfigurations = null)
        {
            if(includedSignalConfigurations == null)
            {
                return AsReadonly();
            }
            SignalConfigurationDatabase db = new SignalConfigurationDatabase(_cidFactory);
            foreach(var config in includedSignalConfigurations)
            {
                if (!_itemsPerSignalConfiguration.Keys.Contains(config))
                {
                    //Precondition violation. Should never happen.
                    throw new Exception();
                }
                List<IMessageDefinedInputOutput> inputsAndOutputs = _itemsPerSignalConfiguration[config];
                db._itemsPerSignalConfiguration.Add(config, inputsAndOutputs);
            }
            return db;
        }
        /// <summary>
        /// Converts this signal configuration database to a read-only signal configuration database.
        /// </summary>
        /// <returns></returns>
        public IReadOnlySignalConfigurationDatabase AsReadonly()
        {
            return this;
        }
        /// <summary>
        /// Clears all the signal configurations in this database.
        /// </summary>
        public void ClearAll()
        {
            foreach (var signalConfiguration in SignalConfigurations.ToList())
            {
                RemoveSignalConfiguration(signalConfiguration);
            }
            _itemsPerSignalConfiguration = new Dictionary<SignalConfiguration, List<IMessageDefinedInputOutput>>();
        }
        /// <summary>
        /// Verify the validity of this signal configuration, in respect to 
        /// database limitations.
        /// </summary>
        /// <param name="bodyworkInterfaceConfiguration">The bwic containing this signal configuration.</param>
        public void Verify(BodyworkInterfaceConfiguration bodyworkInterfaceConfiguration)
        {
            if (SignalConfigurations.Count() > 24)
            {
                bodyworkInterfaceConfiguration.AddError(
                    new BicProgramError(LanguageErrorType.CommonBicProgram, 35, "The BIC program contains more signal configurations than allowed."));
            }
            if (ItemsPerSignalConfiguration.SelectMany(kvp => kvp.Value).Count() > 64)
            {
                bodyworkInterfaceConfiguration.AddError(
                    new BicProgramError(LanguageErrorType.EcuSpecificBicProgram, 5, "The BIC program contains more configurable signals than allowed."));
            }
        }
        /// <summary>
        /// If <paramref name="cid"/> is null, allocates a new digital CID. If not, allocates that
        /// CID to the given value.
        /// </summary>
        /// <param name="cid">The CID to allocate a digital CID from, if it exists..</param>
        /// <exception cref="SignalIdentifierAlreadyExistsException">if <paramref name="cid"/> is not null,
        /// and already exists.</exception>
        /// <returns>The cid in <paramref name="cid"/> if it is not null, and a new digital Cid otherwise.</returns>
        private ushort AllocateDigitalCidOrGetNew(ushort? cid)
        {
            if (cid.HasValue)
            {
                _cidFactory.AllocateIdentifier(cid.Value);
            }
            else
            {
                cid = _cidFactory.AllocateDigitalIdentifier();
            }
            return cid.Value;
        }
        private void DeallocateSignalIdentifier(ushort signalIdentifier)
        {
            _cidFactory.DeallocateIdentifier(signalIdentifier);
        }
        /// <summary>
        /// Creates input objects from a signal configuration. This does not add the configuration to this signal configuration database.
        /// </summary>
        /// <param name="signalConfiguration"></param>
        /// <param name="cidList">The list of CIDs to assign to the newly created inputs. One input is assigned a CID; the <see cref="Queue{T}"/> will be first-in-first-out.</param>
        /// <returns>The created list of inputs.</returns>
        private List<IMessageDefinedInputOutput> CreateInputsFromSignalConfiguration(SignalConfiguration signalConfiguration, IEnumerable<ushort> cidList)
        {
            Queue<ushort> cidQueue = new Queue<ushort>(cidList);
            return signalConfiguration.MessageDefinition.Parameters.OfType<ParameterValue>()
                        .Select(parameter => CreateInputFromParameter(parameter, cidQueue.Dequeue(), signalConfiguration))
                        .Cast<IMessageDefinedInputOutput>().ToList();
        }
        /// <summary>
        /// Creates an input from a parameter. This does not add the configuration to this signal configuration database..
        /// </summary>
        /// <param name="parameter">The parameter to create an input from.</param>
        /// <param name="cid">The new cid for this input.</param>
        /// <param name="signalConfiguration">The signal configuration this parameter came from.</param>
        /// <returns></returns>
        private MessageDefinedInput CreateInputFromParameter(ParameterValue parameter, ushort cid, SignalConfiguration signalConfiguration)
        {
            MessageDefinedInput input = new MessageDefinedInput(GetSignalNameForCid(cid), parameter, cid, signalConfiguration);
            AllocateCidFromIo(input);
            return input;
        }
        /// <summary>
        /// Creates output objects from a signal configuration. This does not add the configuration to this signal configuration database.
        /// </summary>
        /// <param name="signalConfiguration"></param>
        /// <param name="cidList">The list of CIDs to assign to the newly created outputs. One output is assigned a CID; the <see cref="Queue{T}"/> will be first-in-first-out.</param>
        /// <returns>The created list of outputs.</returns>
        private List<IMessageDefinedInputOutput> CreateOutputsFromSignalConfiguration(SignalConfiguration signalConfiguration, IEnumerable<ushort> cidList)
        {
            Queue<ushort> cidQueue = new Queue<ushort>(cidList);
            return signalConfiguration.MessageDefinition.Parameters.OfType<ParameterValue>()
                        .Select(parameter => CreateOutputFromParameter(parameter, cidQueue.Dequeue(), signalConfiguration))
                        .Cast<IMessageDefinedInputOutput>().ToList();
        }
        /// <summary>
        /// Creates an output from a parameter. This does not add the configuration to this signal configuration database..
        /// </summary>
        /// <param name="parameter">The parameter to create an output from.</param>
        /// <param name="cid">The new cid for this output.</param>
        /// <param name="signalConfiguration">The signal configuration this parameter came from.</param>
        /// <returns>The created output.</returns>
        private MessageDefinedOutput CreateOutputFromParameter(ParameterValue parameter, ushort cid, SignalConfiguration signalConfiguration)
        {
            MessageDefinedOutput output = new MessageDefinedOutput(GetSignalNameForCid(cid), parameter, cid, signalConfiguration);
            AllocateCidFromIo(output);
            return output;
        }

        /// <summary>
        /// Allocates an already set CID, by using the signal identifier, to the CID factory.
        /// </summary>
        /// <param name="io">The input/output item to allocate the CID. Take the CID from the signal identifier.</param>
        /// <exception cref="SignalIdentifierAlreadyExistsException">if the CID from the signal identifier is already allocated.</exception>
        private void AllocateCidFromIo(IMessageDefinedInputOutput io)
        {
            _cidFactory.AllocateIdentifier(Convert.ToUInt16(io.SignalIdentifier));
        }
        private string GetSignalNameForCid(ushort cid)
        {
            return _cidFactory.GetSignalNameForIdentifier(cid);
        }

    }
    public class SignalIdentifierAlreadyExistsException : Exception
    {
        public SignalIdentifierAlreadyExistsException()
        {

        }
    }
}
