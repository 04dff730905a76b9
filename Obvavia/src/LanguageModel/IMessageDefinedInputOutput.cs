using Ixrano.SignalConfiguration;
using Ixrano.Units.Interface;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a defined message input/output.
    /// </summary>
    public interface IMessageDefinedInputOutput : IInputOutput
    {
        /// <summary>
        /// Retrieves what identifier the CAN message has been configured with.
        /// </summary>
        uint SignalIdentifier { get; }

        /// <summary>
        /// Is true if the message is a digital message.
        /// </summary>
        bool IsDigital { get; }

        /// <summary>
        /// Is true if the message type is not defined in this database, 
        /// but is defined from a signal configuration parameter.
        /// </summary>
        bool IsDefinedFromParameter { get; }

        /// <summary>
        /// Retrieves the name that the customer sees in the program.
        /// In regards to features this is the presentation name configured by the user.
        /// </summary>
        string PresentationName { get; }

        /// <summary>
        /// Retrieves message name, units and type (analog or digital) as defined in the Elektra signal configuration.
        /// </summary>
        Ixrano.SignalConfiguration.SignalConfiguration SignalConfiguration { get; }

        /// <summary>
        /// Is true if this input/output is enabled for J1939 error decoding.
        /// </summary>
        bool J1939ErrorHandlingEnabled { get; }
    }
}
