using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;
using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.RALSAVIA.Infrastructure.Resource.Protocol;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.RALSAVIA.Infrastructure.Resource.Tree;
using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure.Resource.Product;
using Ixrano.RALSAVIA.Infrastructure.Resource.DTC;

namespace Ixrano.RALSAVIA.Infrastructure.Resource
{
    /// <summary>
    /// Generic interface for resource manager object
    /// Used by configurators and clients
    /// </summary>
    public interface IResourceManager
    {
        IReadOnlyList<IIntroductionTime> GetIntroductionTimes(string introductionTimeListName);

        /// <summary>
        /// Gets the all ios of an ecu
        /// </summary>
        /// <param name="serverName">Server name</param>
        /// <returns>List containing all ios</returns>
        IReadOnlyList<IIo> GetAllIos(string serverName);

        /// <summary>
        /// Gets the ecu protocol
        /// </summary>
        /// <param name="name">Ecu protocol to get</param>
        /// <returns>Ecu protocol</returns>
        IEcuProtocol GetEcuProtocol(string name);

        /// <summary>
        /// Gets the BIC ios for a certain Ecu
        /// </summary>
        /// <param name="ioListName">Ecu to get BIC ios</param>
        /// <returns>Bic IO list</returns>
        IReadOnlyList<IRalsaviaIo> GetRalsaviaIos(string ioListName);

        /// <summary>
        /// Gets the signal configuration BIC ios for a certain Ecu
        /// </summary>
        /// <param name="signalConfigIoListName">Ecu to get BIC ios</param>
        /// <returns>Signal configuration Bic IO list</returns>
        IReadOnlyList<IRalsaviaIo> GetSignalConfigurationIos(string signalConfigIoListName);

        /// <summary>
        /// Gets a tree node structure
        /// </summary>
        /// <param name="name">Tree node specification name</param>
        /// <returns>Root tree node</returns>
        ITreeNode GetTreeNodeStructure(string name);

        /// <summary>
        /// Gets the error codes
        /// </summary>
        /// <returns>List containing the error codes</returns>
        IReadOnlyList<IErrorCode> GetErrorCodes(string errorCodeListName);

        /// <summary>
        /// Gets the function objects
        /// </summary>
        /// <returns>Function objects</returns>
        IReadOnlyList<IFunctionObject> GetFunctionObjects();

        /// <summary>
        /// Gets function object
        /// </summary>
        /// <param name="functionName">Name of the function</param>
        /// <returns>Function object</returns>
        IFunctionObject GetFunctionObject(string functionName);

        /// <summary>
        /// Gets a function object by function id
        /// </summary>
        /// <param name="ixranoDefinedId">ixrano defined id of function object</param>
        /// <returns>Function object</returns>
        IFunctionObject GetFunctionObject(ushort ixranoDefinedId);

        /// <summary>
        /// Gets the operator list for an ecu
        /// </summary>
        /// <param name="operatorListName">Operator list to get</param>
        /// <returns>Operator list</returns>
        IReadOnlyList<IOperator> GetOperatorList(string operatorListName);

        /// <summary>
        /// Gets a dtc list
        /// </summary>
        /// <param name="dtcListName">Name of the dtc list</param>
        /// <returns></returns>
        IReadOnlyList<IDtc> GetDtcList(string dtcListName);

        /// <summary>
        /// Gets a function interface
        /// </summary>
        /// <param name="fiName">Name of the fi</param>
        /// <returns></returns>
        IFunctionInterface GetFunctionInterface(string fiName);

        /// <summary>
        /// Registers the stored conditions
        /// </summary>
        void RegisterStoredConditions();

        /// <summary>
        /// Unregister the stored conditions
        /// </summary>
        void UnregisterStoredConditions();

        /// <summary>
        /// Gets a list of locales
        /// </summary>
        /// <returns>List of locales</returns>
        IReadOnlyList<ILocale> GetLocales();

        /// <summary>
        /// Gets an ecu cmplete number
        /// </summary>
        /// <param name="completeNumber">Complete number of the ecu</param>
        /// <returns>Ecu</returns>
        IEcu GetEcu(string completeNumber);

        /// <summary>
        /// Gets the master ecu complete number
        /// If ecu is master then complete number is returned; otherwise master complete number of ecu is returned
        /// </summary>
        /// <param name="completeNumber">Complete number of ecu or identical ecu</param>
        /// <param name="masterCompleteNumber">Master complete number</param>
        /// <returns>Status of identical ecu(the ecu is identical ecu or is master)</returns>
        bool GetMasterCompleteNumber(string completeNumber, out string masterCompleteNumber);


        /// <summary>
        /// Gets the user functions
        /// </summary>
        /// <param name="userFunctionName"></param>
        /// <returns></returns>
        IUserFunction GetUserFunction(string userFunctionName);

        /// <summary>
        /// Gets all physical quantity lists
        /// </summary>
        /// <returns></returns>
        IReadOnlyDictionary<string, IRalsaviaPhysicalQuantityList> GetPhysicalQuantities();

        /// <summary>
        /// Gets all unit systems
        /// </summary>
        /// <returns></returns>
        IReadOnlyDictionary<string, IRalsaviaUnitSystem> GetUnitSystems();

        /// <summary>
        /// Gets an expansion unit protocol
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IExpansionUnitProtocol GetExpansionUnitProtocol(string name);

        /// <summary>
        /// Gets a vehicle product
        /// </summary>
        /// <returns></returns>
        IProduct GetProduct(string productName);

        /// <summary>
        /// Gets all vehicle generations
        /// </summary>
        /// <returns></returns>
        IReadOnlyList<IVehicleGeneration> GetVehicleGenerations();
    }
}
