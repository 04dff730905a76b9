using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.RALSAVIA.Infrastructure.Resource.Tree;
using Ixrano.RALSAVIA.Infrastructure.Resource.Protocol;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.RALSAVIA.Infrastructure.Resource.DTC;

namespace Ixrano.RALSAVIA.Infrastructure.Resource
{
    public interface IConfigurationPackage
    {
        /// <summary>
        /// Property has Ecu interface
        /// </summary>
        IEcu Ecu { get; }

        /// <summary>
        /// Gets the master tree specification
        /// </summary>
        ITreeNode MasterTreeSpecification { get; }

        /// <summary>
        /// Gets the switch tree specification
        /// </summary>
        ITreeNode SwitchTreeSpecification { get; }

        /// <summary>
        /// Gets the signal tree specification
        /// </summary>
        ITreeNode SignalTreeSpecification { get; }

        /// <summary>
        /// Property has expansion unit protocol interface
        /// </summary>
        IExpansionUnitProtocol ExpansionUnitProtocol { get; }

        /// <summary>
        /// Foreign key to Ecu protocol
        /// </summary>
        IEcuProtocol EcuProtocol { get; }

        /// <summary>
        /// List of contained IO
        /// </summary>
        IReadOnlyList<IIo> IoList { get; }

        /// <summary>
        /// List of general error codes
        /// </summary>
        IReadOnlyList<IErrorCode> GeneralErrorCodes { get; }

        /// <summary>
        /// List of specific error codes
        /// </summary>
        IReadOnlyList<IErrorCode> SpecificErrorCodes { get; }

        /// <summary>
        /// List of operators
        /// </summary>
        IReadOnlyList<IOperator> Operators { get; }

        /// <summary>
        /// List of Dtcs
        /// </summary>
        IReadOnlyList<IDtc> DtcList { get; }

        /// <summary>
        /// List of BIC IO
        /// </summary>
        IReadOnlyDictionary<string, IRalsaviaIo> RalsaviaIos { get; }

        /// <summary>
        /// Gets an IO
        /// </summary>
        /// <param name="ioName">Name of the IO</param>
        /// <returns>IO</returns>
        IIo GetIo(string ioName);

        /// <summary>
        /// Gets an operator
        /// </summary>
        /// <param name="operatorId">Id of the operator</param>
        /// <returns>Operator</returns>
        IOperator GetOperator(string operatorId);

        /// <summary>
        /// Gets a BIC IO
        /// </summary>
        /// <param name="ralsaviaIoName">Name of the BIC IO</param>
        /// <returns>BIC IO</returns>
        IRalsaviaIo GetRalsaviaIo(string ralsaviaIoName);

        /// <summary>
        /// Gets the BIC IOs with a certain scomm id
        /// </summary>
        /// <param name="scommId">Scomm id of the BIC IO</param>
        /// <returns>BIC IOs</returns>
        IReadOnlyList<IRalsaviaIo> GetRalsaviaIoFromScommId(string scommId);

        /// <summary>
        /// Gets a signal configuration BIC IO
        /// </summary>
        /// <param name="signalConfigIoName">Name of the BIC IO</param>
        /// <returns>BIC IO</returns>
        IRalsaviaIo GetSignalConfigurationIo(string signalConfigIoName);

        /// <summary>
        /// Gets collection of Physical quantities
        /// </summary>
        IReadOnlyDictionary<string, IRalsaviaPhysicalQuantityList> PhysicalQuantities { get; }

        /// <summary>
        /// Gets collection of Unit Systems
        /// </summary>
        IReadOnlyDictionary<string, IRalsaviaUnitSystem> UnitSystems { get; }
    }
}
