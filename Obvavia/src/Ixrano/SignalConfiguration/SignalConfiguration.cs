using System;
using Ixrano.Message;

namespace Ixrano.SignalConfiguration
{
    /// <summary>
    /// A signal configuration: a named message definition whose parameters become inputs or outputs of
    /// the BIC language (see Obvavia.SignalConfig.SignalConfigurationDatabase).
    /// </summary>
    public abstract class SignalConfiguration
    {
        protected SignalConfiguration(string name, MessageDefinition messageDefinition)
        {
            Name = name;
            MessageDefinition = messageDefinition;
        }

        public string Name { get; }

        public MessageDefinition MessageDefinition { get; }

        public override string ToString() => Name;
    }

    /// <summary>
    /// A signal configuration of a message on the external CAN bus.
    /// </summary>
    public abstract class CanSignalConfiguration : SignalConfiguration
    {
        protected CanSignalConfiguration(string name, MessageDefinition messageDefinition, uint pgn, uint cycleTime)
            : base(name, messageDefinition)
        {
            Pgn = pgn;
            CycleTime = cycleTime;
        }

        public uint Pgn { get; }

        public uint CycleTime { get; }
    }

    /// <summary>
    /// A message received from the external CAN bus.
    /// </summary>
    public class InputCanSignalConfiguration : CanSignalConfiguration
    {
        public InputCanSignalConfiguration(string name, MessageDefinition messageDefinition, uint pgn, uint cycleTime, byte sourceAddress)
            : base(name, messageDefinition, pgn, cycleTime)
        {
            SourceAddress = sourceAddress;
        }

        public byte SourceAddress { get; }

        /// <summary>
        /// Signal identifier of the input telling that the message was received.
        /// </summary>
        public ushort? MessageReceivedCid { get; set; }

        /// <summary>
        /// Signal identifier of the input telling the status of the message's signals.
        /// </summary>
        public ushort? SignalStatusCid { get; set; }
    }

    /// <summary>
    /// A message sent on the external CAN bus.
    /// </summary>
    public class OutputCanSignalConfiguration : CanSignalConfiguration
    {
        public OutputCanSignalConfiguration(string name, MessageDefinition messageDefinition, uint pgn, uint cycleTime)
            : base(name, messageDefinition, pgn, cycleTime)
        {
        }

        public byte TargetAddress { get; set; }

        public ushort? TriggerCid { get; set; }
    }

    /// <summary>
    /// A message exchanged with a connected bodywork, identified by the id of its definition.
    /// </summary>
    public abstract class ConnectedSignalConfiguration : SignalConfiguration
    {
        protected ConnectedSignalConfiguration(string name, MessageDefinition messageDefinition, Guid id)
            : base(name, messageDefinition)
        {
            Id = id;
        }

        public Guid Id { get; }
    }

    /// <summary>
    /// A message received from a connected bodywork.
    /// </summary>
    public class InputConnectedSignalConfiguration : ConnectedSignalConfiguration
    {
        public InputConnectedSignalConfiguration(string name, MessageDefinition messageDefinition, Guid id)
            : base(name, messageDefinition, id)
        {
        }

        public ushort? MessageReceivedCid { get; set; }
    }

    /// <summary>
    /// A message sent to a connected bodywork.
    /// </summary>
    public class OutputConnectedSignalConfiguration : ConnectedSignalConfiguration
    {
        public OutputConnectedSignalConfiguration(string name, MessageDefinition messageDefinition, Guid id)
            : base(name, messageDefinition, id)
        {
        }

        public ushort? TriggerCid { get; set; }
    }
}
