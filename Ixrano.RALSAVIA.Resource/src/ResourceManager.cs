/*
 * Loads five PLC builders from configuration (Product, ECU, Locale, UserFunction and Measurement_)
 * and reads the default unit system from the settings, all inside the constructor. If any of these
 * steps fails, a fatal event is logged and an ApplicationException ends construction. Each public
 * lookup fetches named PLC tables from one backend and wraps them in resource objects; most return
 * null or an empty list when the table is missing. Physical quantities and unit systems are read
 * once, lazily, from the measurement backend, and building the unit systems loads the physical
 * quantities first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Infrastructure.Resource.DTC;
using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;
using Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.RALSAVIA.Infrastructure.Resource.Product;
using Ixrano.RALSAVIA.Infrastructure.Resource.Protocol;
using Ixrano.RALSAVIA.Infrastructure.Resource.Tree;
using Ixrano.RALSAVIA.Resource.DTC;
using Ixrano.RALSAVIA.Resource.ExpansionUnits;
using Ixrano.RALSAVIA.Resource.FunctionObject;
using Ixrano.RALSAVIA.Resource.IO;
using Ixrano.RALSAVIA.Resource.PhysicalQuantity;
using Ixrano.RALSAVIA.Resource.Product;
using Ixrano.RALSAVIA.Resource.Protocol;
using Ixrano.RALSAVIA.Resource.Tree;
using Ixrano.Taldanex.ConditionFramework;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.LogFramework;
using Ixrano.Taldanex.ResourceFramework;
using System.Data;

namespace Ixrano.RALSAVIA.Resource
{
    /// <summary>
    /// This class implements the interface IResourceManager, one of the interfaces of the resource component.
    /// Responsibilities: manage access to all PLC trees.
    /// </summary>
    internal class ResourceManager : IResourceManager
    {
        #region Private fields

        /// <summary>
        /// Created on first access from the measurement backend and reused afterwards, keyed by
        /// each list's Name.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, IRalsaviaPhysicalQuantityList>> _ralsaviaPhysicalQuantities;
        /// <summary>
        /// Each unit system is built with the physical quantity dictionary, so the first access
        /// here also loads _ralsaviaPhysicalQuantities.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<string, IRalsaviaUnitSystem>> _ralsaviaUnitSystems;

        /// <summary>
        /// Backing value for StandardtUnitSystem, filled from the settings by ParseSettings during
        /// construction.
        /// </summary>
        private string _standardUnitSystem;
        #endregion Private fields

        #region Internal constructors

        /// <summary>
        /// For internal instantiation by the Resource component (only)
        /// </summary>
        internal ResourceManager()
        {
            {
                // Each backend loads in its own try block so that the fatal log names the database
                // that failed. The thrown ApplicationException keeps only a fixed text, and the
                // cause is kept only in the log. Construction stops at the first failure, so later
                // backends are never created.
                try
                {
                    LogHandlerFactory.CommonLogHandler.WriteDeveloperLogEvent("Constructing RALSAVIA resource manager.");
                    DatabaseBackendProduct = Factory.CreatePlcBuilderFromConfiguration("Product");
                }
                catch (Exception ex)
                {
                    LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent("Could not load the Product database! " + ex.Message);
                    throw new ApplicationException("Could not load the Product database!");
                }
            }
            {
                try
                {
                    DatabaseBackendEcu = Factory.CreatePlcBuilderFromConfiguration("ECU");
                }
                catch (Exception ex)
                {
                    LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent("Could not load the ECU database! " + ex.Message);
                    throw new ApplicationException("Could not load the ECU database!");
                }
            }
            {
                try
                {
                    DatabaseBackendLocale = Factory.CreatePlcBuilderFromConfiguration("Locale");
                }
                catch (Exception ex)
                {
                    LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent("Could not load the Locale database! " + ex.Message);
                    throw new ApplicationException("Could not load the Locale database!");
                }
            }
            {
                try
                {
                    DatabaseBackendUserFunction = Factory.CreatePlcBuilderFromConfiguration("UserFunction");
                }
                catch (Exception ex)
                {
                    LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent("Could not load the User function database! " + ex.Message);
                    throw new ApplicationException("Could not load the User function database!");
                }
            }
            {
                try
                {
                    // The configuration key is passed as written, trailing underscore included.
                    // ReadPhysicalQuantities and ReadUnitSystems read only from this backend.
                    DatabaseBackendMeasurement = Factory.CreatePlcBuilderFromConfiguration("Measurement_");
                }
                catch (Exception ex)
                {
                    LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent("Could not load the measurement database! " + ex.Message);
                    throw new ApplicationException("Could not load the measurement database!");
                }
            }
            {
                try
                {
                    // Runs after every backend has loaded, so a settings failure is only reported
                    // once all databases loaded.
                    ParseSettings();
                }
                catch (Exception ex)
                {
                    LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent("Could not load user settings! " + ex.Message);
                    throw new ApplicationException("Could not load user settings!");
                }
            }

            // The Lazy wrappers are created last, so neither reader runs during construction. The
            // default Lazy mode runs the factory once even under concurrent access, and it caches
            // an exception if the factory throws.
            _ralsaviaPhysicalQuantities = new Lazy<IReadOnlyDictionary<string, IRalsaviaPhysicalQuantityList>>(ReadPhysicalQuantities);
            _ralsaviaUnitSystems = new Lazy<IReadOnlyDictionary<string, IRalsaviaUnitSystem>>(ReadUnitSystems);
        }

        #endregion Internal constructors

        #region Internal properties

        /// <summary>
        /// Gets or sets the product backend.
        /// </summary>
        /// <value>
        /// The product backend.
        /// </value>
        internal IPLCBuilder DatabaseBackendProduct { get; set; }

        /// <summary>
        /// Gets or sets the ECU backend.
        /// </summary>
        /// <value>
        /// The ECU backend.
        /// </value>
        internal IPLCBuilder DatabaseBackendEcu { get; set; }

        /// <summary>
        /// Gets or sets the locale backend.
        /// </summary>
        /// <value>
        /// The locale backend.
        /// </value>
        internal IPLCBuilder DatabaseBackendLocale { get; set; }

        /// <summary>
        /// Gets or sets the user function backend.
        /// </summary>
        /// <value>
        /// The user function backend.
        /// </value>
        internal IPLCBuilder DatabaseBackendUserFunction { get; set; }

        /// <summary>
        /// Gets or sets the measurement backend.
        /// </summary>
        /// <value>
        /// The measurement backend.
        /// </value>
        internal IPLCBuilder DatabaseBackendMeasurement { get; set; }

        #endregion Internal properties

        #region Public methods

        #region IO

        public IReadOnlyList<IIo> GetAllIos(string serverName)
        {
            // A missing IO list gives an empty list instead of null. Otherwise each child PLC is
            // wrapped in an Io, in child order.
            return DatabaseBackendEcu.GetPlc("TaldanexIOList", serverName)?.Children.Select<IPLC, IIo>(x => new IO.Io(x)).ToList() ?? new List<IIo>();
        }

        public IEcuProtocol GetEcuProtocol(string name)
        {
            // The ECU protocol is looked up by name in the BICTECUProtocol tables, and null is
            // returned when there is none.
            IPLC ecuPlcTable = DatabaseBackendEcu.GetPlc("BICTECUProtocol", name);
            if (ecuPlcTable == null)
                return null;

            return new EcuProtocol(ecuPlcTable);
        }

        public IReadOnlyList<IRalsaviaIo> GetRalsaviaIos(string ioListName)
        {
            // Each RalsaviaIo receives the unit system dictionary. The first call here therefore
            // triggers the lazy load of unit systems and physical quantities.
            IPLC ralsaviaIoListTable = DatabaseBackendEcu.GetPlc("BICTIOList", ioListName);

            if (ralsaviaIoListTable == null)
            {
                return new List<IRalsaviaIo>();
            }

            return
                ralsaviaIoListTable?.Children.Select(i => new IO.RalsaviaIo(i, GetUnitSystems()))
                    .Cast<IRalsaviaIo>()
                    .ToList();
        }

        public IReadOnlyList<IRalsaviaIo> GetSignalConfigurationIos(string signalConfigIoListName)
        {
            // Unlike GetRalsaviaIos, a missing table gives null here, because the null-conditional
            // chain has no fallback.
            IPLC ralsaviaIoListTable = DatabaseBackendEcu.GetPlc("RALSAVIASignalConfigurationIOList", signalConfigIoListName);
            return
                ralsaviaIoListTable?.Children.Select(i => new IO.RalsaviaIo(i, GetUnitSystems()))
                    .Cast<IRalsaviaIo>()
                    .ToList();
        }

        #endregion IO

        #region Tree

        public ITreeNode GetTreeNodeStructure(string name)
        {
            // The lookup result is passed to TreeNode without a null check, and TreeNode reads
            // attributes from it at once, so the named specification must exist.
            return new TreeNode(DatabaseBackendEcu.GetPlc("RALSAVIATreeNodeSpecification", name));
        }

        #endregion Tree

        #region Error codes

        public IReadOnlyList<IErrorCode> GetErrorCodes(string errorCodeListName)
        {
            List<IErrorCode> errorCodes = new List<IErrorCode>();
            // An empty list is returned when the error code table is missing. Each child becomes
            // one ErrorCode.
            IPLC errorCodeTable = DatabaseBackendEcu.GetPlc("RALSAVIAErrorCodeList", errorCodeListName);
            if (errorCodeTable != null)
            {
                errorCodes.AddRange(errorCodeTable.Children.Select(c => new ErrorCode(c)));
            }
            return errorCodes;
        }

        #endregion Error codes

        #region Function objects

        public IReadOnlyList<IFunctionObject> GetFunctionObjects()
        {
            // Wraps every RALSAVIAFunctionObject table in the ECU backend, with no filtering.
            return DatabaseBackendEcu.GetPlcs("RALSAVIAFunctionObject").Select(plc => new FunctionObject.FunctionObject(plc)).Cast<IFunctionObject>().ToList();
        }

        public IFunctionObject GetFunctionObject(string functionName)
        {
            IPLC plcTable = DatabaseBackendEcu.GetPlc("RALSAVIAFunctionObject", functionName);
            if (plcTable == null)
                return null;

            return new FunctionObject.FunctionObject(plcTable);
        }

        public IFunctionObject GetFunctionObject(ushort ixranoDefinedId)
        {
            // Builds a FunctionObject for every table and returns the first whose UniqueId equals
            // the given id, or null if none does. Each call rebuilds all of them.
            return
                DatabaseBackendEcu.GetPlcs("RALSAVIAFunctionObject")
                    .Select(plc => new FunctionObject.FunctionObject(plc))
                    .ToList()
                    .FirstOrDefault(p => p.UniqueId == ixranoDefinedId);
        }

        public IFunctionInterface GetFunctionInterface(string fiName)
        {
            // Returns null when no FunctionInterface table has this name.
            IPLC plc = DatabaseBackendEcu.GetPlc("FunctionInterface", fiName);
            if (plc == null)
                return null;

            return new FunctionObject.FunctionInterface(plc);
        }

        #endregion Function objects

        #region Operator

        public IReadOnlyList<IOperator> GetOperatorList(string operatorListName)
        {
            // An empty list is returned when the operator list is missing. Only Group children are
            // read, and inside them only Operator children; children of any other type are
            // skipped.
            IPLC plc = DatabaseBackendEcu.GetPlc("RALSAVIAOperatorList", operatorListName);
            List<IOperator> opList = new List<IOperator>();

            if (plc != null)
            {
                foreach (var groupPlc in plc.Children.Where(c => c.Type.Equals("Group")))
                {
                    foreach (var plcOperator in groupPlc.Children.Where(c => c.Type.Equals("Operator")))
                    {
                        // The arguments follow the constructor order: name, group
                        // NamePresentation, group Description, description and GroupName. The
                        // description falls back to the group's Description when the operator has
                        // no Description attribute or an empty one. For example, with a group
                        // Description of "Compare" and an operator without its own Description,
                        // both the group description and the description become "Compare".
                        opList.Add(new Operator(plcOperator.GetAttribute("Name").ToString(),
                            groupPlc.GetAttribute("NamePresentation").ToString(),
                            groupPlc.GetAttribute("Description").ToString(),
                            plcOperator.HasAttribute("Description") &&
                            plcOperator.GetAttribute("Description").ToString() != ""
                                ? plcOperator.GetAttribute("Description").ToString()
                                : groupPlc.GetAttribute("Description").ToString(),
                            groupPlc.GetAttribute("GroupName").ToString()));
                    }
                }
            }
            return opList;
        }

        #endregion Operator

        #region DTCs

        public IReadOnlyList<IDtc> GetDtcList(string dtcListName)
        {
            // The DTC list is read from the RALSAVIAFreezeFrameList table of that name.
            IPLC plc = DatabaseBackendEcu.GetPlc("RALSAVIAFreezeFrameList", dtcListName);

            if (plc != null)
            {
                // The first attribute is skipped and each remaining attribute's string becomes a
                // Dtc. For example, the attributes [A, B, C] yield Dtcs for B and C.
                return
                    plc.Attributes.Skip(1)
                        .Select(c => new DTC.Dtc(c.ToString()))
                        .Cast<IDtc>()
                        .ToList();
            }

            return new List<IDtc>();
        }

        #endregion DTCs

        public void RegisterStoredConditions()
        {
            // Registers each ProductVariantCondition table with the global ConditionFactory under
            // its Name attribute, passing the PLC itself as the condition.
            foreach (IPLC c in DatabaseBackendProduct.GetPlcs("ProductVariantCondition"))
                ConditionFactory.Instance.RegisterGlobalCondition("ProductVariantCondition", c.GetAttribute("Name").ToString(), c);
        }

        public void UnregisterStoredConditions()
        {
            // Mirrors RegisterStoredConditions, unregistering the same names. The tables are read
            // from the product backend again rather than remembered.
            foreach (IPLC c in DatabaseBackendProduct.GetPlcs("ProductVariantCondition"))
                ConditionFactory.Instance.UnregisterGlobalCondition("ProductVariantCondition", c.GetAttribute("Name").ToString());
        }

        public IReadOnlyList<ILocale> GetLocales()
        {
            // Wraps every Locale table in the locale backend.
            return DatabaseBackendLocale.GetPlcs("Locale").Select(l => new Locale(l)).Cast<ILocale>().ToList();
        }

        public IEcu GetEcu(string completeNumber)
        {
            // A direct ECU match by complete number is tried first. Only when there is none is the
            // number resolved through the IdenticalECU tables.
            IPLC plc = DatabaseBackendEcu.GetPlc("ECU", completeNumber);
            if (plc != null)
            {
                return new Ecu(plc);
            }

            // Null means there is no IdenticalECU entry, which is treated as a data error and
            // thrown rather than returned as null.
            string masterCompleteNumber = GetIdenticalEcuCompleteNumber(completeNumber);
            if (masterCompleteNumber == null)
            {
                LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent("Could not find a master complete number for the complete number: " + completeNumber);
                throw new DataException("Could not find a master complete number for the complete number: " + completeNumber);
            }
            // The ECU table of the master number is used without a null check, so the master
            // number must name an existing ECU.
            plc = DatabaseBackendEcu.GetPlc("ECU", masterCompleteNumber);
            return new Ecu(plc);
        }

        private string GetIdenticalEcuCompleteNumber(string completeNumber)
        {
            // Returns null when no IdenticalECU table exists for the number. Otherwise it returns
            // that table's MasterCompleteNumber attribute as a string.
            return DatabaseBackendEcu.GetPlc("IdenticalECU", completeNumber)?.GetAttribute("MasterCompleteNumber").ToString();
        }

        public bool GetMasterCompleteNumber(string completeNumber, out string masterCompleteNumber)
        {
            // The out value stays an empty string whenever the method returns false.
            masterCompleteNumber = string.Empty;
            // Uses the same order as GetEcu but neither builds an Ecu nor throws. A direct match
            // reports the number itself as its own master.
            if (DatabaseBackendEcu.GetPlc("ECU", completeNumber) != null)
            {
                masterCompleteNumber = completeNumber;
                return true;
            }
            string identical = GetIdenticalEcuCompleteNumber(completeNumber);
            if (identical == null)
                return false;

            masterCompleteNumber = identical;
            return true;
        }

        public IUserFunction GetUserFunction(string userFunctionName)
        {
            // A missing user function is logged as a warning and gives null.
            IPLC plc = DatabaseBackendUserFunction.GetPlc("UserFunction", userFunctionName);

            if (plc != null)
            {
                return new UserFunction(plc);
            }
            LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not find user function with number " + userFunctionName);
            return null;
        }

        #region Physical Quantity
        
        /// <inheritdoc />
        public IReadOnlyDictionary<string, IRalsaviaPhysicalQuantityList> GetPhysicalQuantities()
        {
            // The first call runs ReadPhysicalQuantities; later calls return the same dictionary
            // instance.
            return _ralsaviaPhysicalQuantities.Value;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, IRalsaviaUnitSystem> GetUnitSystems()
        {
            // The first call runs ReadUnitSystems, which also loads the physical quantities if
            // they are not yet loaded.
            return _ralsaviaUnitSystems.Value;
        }

        public IExpansionUnitProtocol GetExpansionUnitProtocol(string name)
        {
            // The lookup result goes to ExpansionUnitProtocol without a null check.
            return new ExpansionUnitProtocol(DatabaseBackendEcu.GetPlc("RALSAVIAExpansionUnitProtocol", name));
        }

        public IReadOnlyList<IVehicleGeneration> GetVehicleGenerations()
        {
            // Exactly one vehicle generation list table must exist. Zero tables, several tables or
            // a null result is logged as serious and throws a DataException.
            List<IPLC> ralsaviaVehicleGenerationList = DatabaseBackendProduct.GetPlcs("RALSAVIAVehicleGenerationList");

            if (ralsaviaVehicleGenerationList == null || ralsaviaVehicleGenerationList.Count != 1)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("No or multiple instances of RALSAVIAVehicleGenerationList was found. Only one instance was expected. Cannot continue.");
                throw new DataException("No or multiple instances of RALSAVIAVehicleGenerationList was found. Only one instance was expected.");
            }

            List<IVehicleGeneration> vehicleGenerationList = new List<IVehicleGeneration>();
            // Each child of the single list becomes one VehicleGeneration, in child order.
            foreach(IPLC vehicleGenerationPlc in ralsaviaVehicleGenerationList[0].Children)
            {
                var vehicleGeneration = new VehicleGeneration(vehicleGenerationPlc);
                vehicleGenerationList.Add(vehicleGeneration);
            }

            return vehicleGenerationList;
        }

        public IProduct GetProduct(string productName)
        {
            // Returns null when no Product table has this name.
            IPLC ralsaviaProduct = DatabaseBackendProduct.GetPlc("Product", productName);
            if(ralsaviaProduct != null)
            {
                return new Product.Product(ralsaviaProduct);
            }
            return null;
        }

        public IReadOnlyList<IIntroductionTime> GetIntroductionTimes(string introductionTimeListName)
        {
            IPLC ralsaviaIntroductionTimeList = DatabaseBackendProduct.GetPlc("RALSAVIAIntroductionTimeList", introductionTimeListName);
            // A missing list gives null, not an empty list as most other list lookups here do.
            if(ralsaviaIntroductionTimeList == null)
            {
                return null;
            }
            List<IIntroductionTime> introductionTimeList = new List<IIntroductionTime>();
            foreach(IPLC introductionTimePlc in ralsaviaIntroductionTimeList.Children)
            {
                var iIntroductionTime = new IntroductionTime(introductionTimePlc);
                introductionTimeList.Add(iIntroductionTime);
            }
            return introductionTimeList;
        }

        #endregion Physical Quantity

        #endregion Public methods

        #region Public properties

        /// <summary>
        /// The getter returns the cached value. Each set writes the value to the application
        /// settings and saves them.
        /// </summary>
        public string StandardtUnitSystem
        {
            get { return _standardUnitSystem; }
            set
            {
                // The chained assignment gives the field and the setting the same value before
                // Save persists it.
                Properties.Settings.Default.DefaultUnitSystem = _standardUnitSystem = value;
                Properties.Settings.Default.Save();
            }
        }

        #endregion Public properties

        #region Private methods

        /// <summary>
        /// Parses the settings that are used by the resource component.
        /// Currently it reads the following settings:
        /// <br/>
        /// UnitSystem: the default value for the unit system.
        /// </summary>
        private void ParseSettings()
        {
            // Called only from the constructor, so later outside changes to the setting are not
            // picked up here.
            _standardUnitSystem = Properties.Settings.Default.DefaultUnitSystem;
        }

        private IReadOnlyDictionary<string, IRalsaviaPhysicalQuantityList> ReadPhysicalQuantities()
        {
            // A null result is logged as a warning and gives an empty dictionary, which the Lazy
            // then keeps for the lifetime of this manager.
            List<IPLC> physicalQuantities = DatabaseBackendMeasurement.GetPlcs("RALSAVIAPhysicalQuantityList");
            if (physicalQuantities != null)
            {
                // ToDictionary throws an ArgumentException if two lists have the same Name.
                return physicalQuantities.Select(x => new RalsaviaPhysicalQuantityList(x)).Cast<IRalsaviaPhysicalQuantityList>().ToDictionary(x => x.Name, x => x);
            }

            LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not retrieve physical quantities");
            return new Dictionary<string, IRalsaviaPhysicalQuantityList>();
        }
        
        private IReadOnlyDictionary<string, IRalsaviaUnitSystem> ReadUnitSystems()
        {
            // Like ReadPhysicalQuantities, a null result is logged and an empty dictionary is
            // kept.
            List<IPLC> unitSystems = DatabaseBackendMeasurement.GetPlcs("RALSAVIAUnitList");
            if (unitSystems != null)
            {
                // GetPhysicalQuantities is called once per unit system, but the Lazy returns the
                // same dictionary each time. Duplicate unit system names make ToDictionary throw.
                return unitSystems.Select(x => new RalsaviaUnitSystem(x, GetPhysicalQuantities())).Cast<IRalsaviaUnitSystem>().ToDictionary(x => x.Name, x => x);
            }

            LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not retrieve unit systems");
            return new Dictionary<string, IRalsaviaUnitSystem>();
        }

        #endregion Private methods
    }
}
