using Ixrano.RALSAVIA.Infrastructure.Resource.Protocol;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.Protocol
{
    /// <inheritdoc cref="IEcuProtocol" />
    /// <summary>
    ///     Class containing fixed information about the agreement with
    ///     Ixrano about RALSAVIA-functionalities related to an ECU.
    /// </summary>
    /// <seealso cref="IEcuProtocol" />
    class EcuProtocol : IEcuProtocol
    {
        internal EcuProtocol(IPLC ecuProtocol)
        {
            Name = ecuProtocol.GetAttribute("Name").ToString();
            EcuReference = ecuProtocol.GetAttribute("Ecu").ToString();
            RalsaviaIoList = ecuProtocol.GetAttribute("BICTIOList").ToString();
            SignalSpecification = ecuProtocol.GetAttribute("SignalSpecification").ToString();
            MasterHwSpecification = ecuProtocol.GetAttribute("MasterHWSpecification").ToString();

            var switchSpecification = string.Empty;
            if (ecuProtocol.HasAttribute("SwitchSpecification"))
            {
                switchSpecification = ecuProtocol.GetAttribute("SwitchSpecification").ToString();
            }

            SwitchSpecification = switchSpecification;
            ExpansionUnitProtocol = ecuProtocol.GetAttribute("ExpansionUnitProtocol").ToString();
            GeneralErrorCodeList = ecuProtocol.GetAttribute("GeneralErrorCodeList").ToString();
            SpecificErrorCodeList = ecuProtocol.GetAttribute("SpecificErrorCodeList").ToString();
            OperatorList = ecuProtocol.GetAttribute("OperatorList").ToString();
            SystemExecution = ecuProtocol.GetAttribute("SystemExecution").ToString();
            LanguageVersion = ecuProtocol.GetAttribute("LanguageVersion").ToString();
            IoList = ecuProtocol.GetAttribute("TaldanexIOList").ToString();

            var dtcList = ecuProtocol.GetAttribute("FreezeFrameList");
            DtcList = dtcList == null ? null : dtcList.ToString();
            SignalConfigurationIoList = ecuProtocol.HasAttribute("SignalConfigurationIOList") ? ecuProtocol.GetAttribute("SignalConfigurationIOList").ToString() : string.Empty;
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Gets the ECU.
        /// </summary>
        public string EcuReference { get; }

        /// <summary>
        ///     Gets the RALSAVIA signal list reference.
        /// </summary>
        public string RalsaviaIoList { get; }

        /// <summary>
        ///     Gets the signal specification.
        /// </summary>
        public string SignalSpecification { get; }

        /// <summary>
        ///     Gets the system execution.
        /// </summary>
        public string SystemExecution { get; }

        /// <summary>
        ///     Gets the language version.
        /// </summary>
        public string LanguageVersion { get; }

        /// <summary>
        ///     Gets the master hardware specification.
        /// </summary>
        public string MasterHwSpecification { get; }

        /// <summary>
        ///     Gets the switch specification.
        /// </summary>
        public string SwitchSpecification { get; }

        /// <summary>
        ///     Gets the expansion unit protocol.
        /// </summary>
        public string ExpansionUnitProtocol { get; }

        /// <summary>
        ///     Gets the general error code list.
        /// </summary>
        public string GeneralErrorCodeList { get; }

        /// <summary>
        ///     Gets the specific error code list.
        /// </summary>
        public string SpecificErrorCodeList { get; }

        /// <summary>
        ///     Gets the operator list.
        /// </summary>
        public string OperatorList { get; }

        /// <summary>
        ///     Gets the IO List.
        /// </summary>
        public string IoList { get; }

        /// <summary>
        ///     Gets the DTC list reference.
        /// </summary>
        public string DtcList { get; }

        /// <summary>
        ///     Gets a signal configuration list reference
        /// </summary>
        public string SignalConfigurationIoList { get; }
    }
}
