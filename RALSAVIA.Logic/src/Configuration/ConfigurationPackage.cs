/*
 * The resource data of one control unit, gathered through the resource manager from its complete
 * number: the ECU and its protocol, the toolbox tree specifications, the expansion unit protocol,
 * the IOs (each RALSAVIA IO joined to its IO and user functions), error codes, operators, DTCs,
 * physical quantities and unit systems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Infrastructure.Resource.DTC;
using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.RALSAVIA.Infrastructure.Resource.Protocol;
using Ixrano.RALSAVIA.Infrastructure.Resource.Tree;

namespace Ixrano.RALSAVIA.Logic.Configuration
{
    /// <summary>
    /// Every list property falls back to an empty list when the resource manager returns null. The
    /// three trees and ExpansionUnitProtocol may be null.
    /// </summary>
    public class ConfigurationPackage : IConfigurationPackage
    {
        private readonly Dictionary<string, IRalsaviaIo> _ralsaviaIos;
        private readonly List<IRalsaviaIo> _signalConfigurationIos;

        /// <summary>
        /// Gathers the data of the control unit with the given complete number; an identical ECU
        /// uses the data of its master. Throws ArgumentException when the resource data knows no
        /// such control unit or protocol.
        /// </summary>
        public ConfigurationPackage(IResourceManager resourceManager, string completeNumber)
        {
            // The master's number is used only when the lookup returns true and gives a non-empty
            // number; otherwise the given number is used. The error message below still names the
            // given number.
            string ecuCompleteNumber = resourceManager.GetMasterCompleteNumber(completeNumber, out var masterCompleteNumber) && !string.IsNullOrEmpty(masterCompleteNumber)
                ? masterCompleteNumber
                : completeNumber;

            Ecu = resourceManager.GetEcu(ecuCompleteNumber)
                  ?? throw new ArgumentException("No ECU with complete number " + completeNumber + " in the resource data.");
            EcuProtocol = resourceManager.GetEcuProtocol(Ecu.RalsaviaEcuProtocol)
                          ?? throw new ArgumentException("No ECU protocol " + Ecu.RalsaviaEcuProtocol + " in the resource data.");

            // GetTree gives null for an empty name or an unknown tree, so any of the three trees
            // can be null.
            MasterTreeSpecification = GetTree(resourceManager, EcuProtocol.MasterHwSpecification);
            SwitchTreeSpecification = GetTree(resourceManager, EcuProtocol.SwitchSpecification);
            SignalTreeSpecification = GetTree(resourceManager, EcuProtocol.SignalSpecification);
            // An empty protocol name gives null without a lookup.
            ExpansionUnitProtocol = string.IsNullOrEmpty(EcuProtocol.ExpansionUnitProtocol) ? null : resourceManager.GetExpansionUnitProtocol(EcuProtocol.ExpansionUnitProtocol);

            // IoList must be set before the IO loops below, because Join looks IOs up through
            // GetIo, which reads it.
            IoList = resourceManager.GetAllIos(EcuProtocol.IoList) ?? new List<IIo>();
            GeneralErrorCodes = resourceManager.GetErrorCodes(EcuProtocol.GeneralErrorCodeList) ?? new List<IErrorCode>();
            SpecificErrorCodes = resourceManager.GetErrorCodes(EcuProtocol.SpecificErrorCodeList) ?? new List<IErrorCode>();
            // Operators and DtcList skip the lookup when the list name is empty; a null result
            // also becomes an empty list.
            Operators = string.IsNullOrEmpty(EcuProtocol.OperatorList) ? new List<IOperator>() : resourceManager.GetOperatorList(EcuProtocol.OperatorList) ?? new List<IOperator>();
            DtcList = string.IsNullOrEmpty(EcuProtocol.DtcList) ? new List<IDtc>() : resourceManager.GetDtcList(EcuProtocol.DtcList) ?? new List<IDtc>();
            // These two are stored as returned, with no empty fallback.
            PhysicalQuantities = resourceManager.GetPhysicalQuantities();
            UnitSystems = resourceManager.GetUnitSystems();

            // Keys ignore case, matching the case-insensitive lookups in the other getters.
            _ralsaviaIos = new Dictionary<string, IRalsaviaIo>(StringComparer.OrdinalIgnoreCase);
            foreach (var ralsaviaIo in resourceManager.GetRalsaviaIos(EcuProtocol.RalsaviaIoList) ?? new List<IRalsaviaIo>())
            {
                Join(resourceManager, ralsaviaIo);
                // Each IO is joined before it is stored. A later IO whose name differs only in
                // case replaces the earlier one.
                _ralsaviaIos[ralsaviaIo.Name] = ralsaviaIo;
            }

            // An empty list name gives null, so ToList is skipped and the empty list is used.
            _signalConfigurationIos = (string.IsNullOrEmpty(EcuProtocol.SignalConfigurationIoList)
                    ? null
                    : resourceManager.GetSignalConfigurationIos(EcuProtocol.SignalConfigurationIoList))?.ToList()
                ?? new List<IRalsaviaIo>();
            // Signal configuration IOs are joined but not added to RalsaviaIos;
            // GetSignalConfigurationIo is the only way to reach them.
            foreach (var ralsaviaIo in _signalConfigurationIos)
            {
                Join(resourceManager, ralsaviaIo);
            }
        }

        public IEcu Ecu { get; }

        public ITreeNode MasterTreeSpecification { get; }

        public ITreeNode SwitchTreeSpecification { get; }

        public ITreeNode SignalTreeSpecification { get; }

        public IExpansionUnitProtocol ExpansionUnitProtocol { get; }

        public IEcuProtocol EcuProtocol { get; }

        public IReadOnlyList<IIo> IoList { get; }

        public IReadOnlyList<IErrorCode> GeneralErrorCodes { get; }

        public IReadOnlyList<IErrorCode> SpecificErrorCodes { get; }

        public IReadOnlyList<IOperator> Operators { get; }

        public IReadOnlyList<IDtc> DtcList { get; }

        public IReadOnlyDictionary<string, IRalsaviaIo> RalsaviaIos => _ralsaviaIos;

        public IReadOnlyDictionary<string, IRalsaviaPhysicalQuantityList> PhysicalQuantities { get; }

        public IReadOnlyDictionary<string, IRalsaviaUnitSystem> UnitSystems { get; }

        public IIo GetIo(string ioName)
        {
            return IoList.FirstOrDefault(io => string.Equals(io.Name, ioName, StringComparison.OrdinalIgnoreCase));
        }

        public IOperator GetOperator(string operatorId)
        {
            return Operators.FirstOrDefault(o => string.Equals(o.Name, operatorId, StringComparison.OrdinalIgnoreCase));
        }

        public IRalsaviaIo GetRalsaviaIo(string ralsaviaIoName)
        {
            // The null check is needed because a Dictionary throws on a null key.
            return ralsaviaIoName != null && _ralsaviaIos.TryGetValue(ralsaviaIoName, out var ralsaviaIo) ? ralsaviaIo : null;
        }

        /// <summary>The RALSAVIA IOs whose IO has the given SCOMM id (or name).</summary>
        public IReadOnlyList<IRalsaviaIo> GetRalsaviaIoFromScommId(string scommId)
        {
            // Matches on either the SCOMM id or the name and returns a new list, which is empty
            // when nothing matches. IOs without an Io are skipped.
            return _ralsaviaIos.Values
                .Where(r => r.Io != null && (string.Equals(r.Io.ScommId, scommId, StringComparison.OrdinalIgnoreCase) || string.Equals(r.Io.Name, scommId, StringComparison.OrdinalIgnoreCase)))
                .ToList();
        }

        public IRalsaviaIo GetSignalConfigurationIo(string signalConfigIoName)
        {
            return _signalConfigurationIos.FirstOrDefault(r => string.Equals(r.Name, signalConfigIoName, StringComparison.OrdinalIgnoreCase));
        }

        private void Join(IResourceManager resourceManager, IRalsaviaIo ralsaviaIo)
        {
            // An Io that is already set is kept. When IoRef names no IO in IoList, Io stays null.
            if (ralsaviaIo.Io == null)
            {
                ralsaviaIo.Io = GetIo(ralsaviaIo.IoRef);
            }

            // User functions are filled only into an existing empty list, so joining the same IO
            // twice adds nothing. References the resource manager cannot resolve are dropped.
            if (ralsaviaIo.UserFunctions != null && ralsaviaIo.UserFunctions.Count == 0 && ralsaviaIo.UserFunctionsRefs != null)
            {
                ralsaviaIo.UserFunctions.AddRange(ralsaviaIo.UserFunctionsRefs.Select(resourceManager.GetUserFunction).Where(u => u != null));
            }
        }

        private static ITreeNode GetTree(IResourceManager resourceManager, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            // Only NullReferenceException means a missing tree; any other exception reaches the
            // caller.
            try
            {
                return resourceManager.GetTreeNodeStructure(name);
            }
            catch (NullReferenceException)
            {
                // The resource data has no tree of that name.
                return null;
            }
        }
    }
}
