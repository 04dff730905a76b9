namespace Ixrano.RALSAVIA.Infrastructure.Resource.Protocol
{
    public interface IEcuProtocol
    {
        /// <summary>
        /// Name
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Ecu reference
        /// </summary>
        string EcuReference
        {
            get;
        }

        /// <summary>
        /// IoList name
        /// </summary>
        string RalsaviaIoList
        {
            get;
        }

        /// <summary>
        /// SignalSpecification name
        /// </summary>
        string SignalSpecification
        {
            get;
        }

        /// <summary>
        /// SystemExecution name
        /// </summary>
        string SystemExecution
        {
            get;
        }

        /// <summary>
        /// LanguageVersion name
        /// </summary>
        string LanguageVersion
        {
            get;
        }

        /// <summary>
        /// MasterHwSpecification name
        /// </summary>
        string MasterHwSpecification
        {
            get;
        }

        /// <summary>
        /// SwitchSpecification name
        /// </summary>
        string SwitchSpecification
        {
            get;
        }

        /// <summary>
        /// ExpansionUnitProtocol name
        /// </summary>
        string ExpansionUnitProtocol
        {
            get;
        }

        /// <summary>
        /// GeneralErrorCodeList name
        /// </summary>
        string GeneralErrorCodeList
        {
            get;
        }

        /// <summary>
        /// SpecificErrorCodeList name
        /// </summary>
        string SpecificErrorCodeList
        {
            get;
        }

        /// <summary>
        /// OperatorList name
        /// </summary>
        string OperatorList
        {
            get;
        }

        /// <summary>
        /// IoList name
        /// </summary>
        string IoList
        {
            get;
        }

        /// <summary>
        /// DtcList name
        /// </summary>
        string DtcList
        {
            get;
        }

        /// <summary>
        /// SignalConfigurationIoList name
        /// </summary>
        string SignalConfigurationIoList
        {
            get;
        }
    }
}
