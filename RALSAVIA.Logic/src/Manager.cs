/*
 * Serves as the process-wide logic entry point, created lazily on first access to Instance with
 * the diagnostic communication dispatcher. It resolves the introduction time of a control unit in
 * steps. First it maps the complete number to its master number. It then wraps the vehicle
 * generations from the resource manager into logic-layer objects and keeps those whose product FPC
 * execution matches the product type. Finally it searches them for an introduction time that
 * references the master number. A lookup that finds nothing or more than one result is logged as a
 * warning and yields null.
 */
using Ixrano.RALSAVIA.Communication;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.RALSAVIA.Infrastructure.Logic.Product;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.RALSAVIA.Infrastructure.Resource.Product;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Resource;
using Ixrano.RALSAVIA.Logic.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrano.Taldanex.LogFramework;
using Ixrano.RALSAVIA.Infrastructure;

namespace Ixrano.RALSAVIA.Logic
{
    public class Manager : IBSLogic
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the single instance once, even if several
        /// threads ask for it at the same time.
        /// </summary>
        private static readonly Lazy<Manager> instance = new Lazy<Manager>(() => new Manager(CommunicationFactory.CommunicationManager.DiagnosticCommunicationDispatcher));

        /// <summary>
        /// Settable, so a different resource manager can be used; both lookups read it at call
        /// time.
        /// </summary>
        public IResourceManager ResourceManager { get; set; } = ResourceFactory.ResourceManager;

        private Manager(IDiagnosticCommunicationDispatcher diagnosticCmmunicationDispatcher)
        {
            this.DiagnosticCommunicationDispatcher = diagnosticCmmunicationDispatcher;
        }

        public static IBSLogic Instance
        {
            get
            {
                return instance.Value;
            }
        }

        public bool IsStartedOnline { get; set; }
        public IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher
        {
            get;
        }

        public IIntroductionTime GetIntroductionTime(ProductType productType, string completeNumber)
        {
            string masterCompleteNumber;
            // Without a master number nothing can be matched, so the method returns before loading
            // generations.
            if (!this.ResourceManager.GetMasterCompleteNumber(completeNumber, out masterCompleteNumber))
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                    $"Unable to find master complete number for complete number: {completeNumber}");
                return null;
            }

            List<Ixrano.RALSAVIA.Infrastructure.Logic.Product.IVehicleGeneration> generations = this.GetVehicleGenerations();
            if (generations == null)
            {
                return null;
            }

            var fpc = new FpcKnower().GetFpcForProductType(productType);
            string fpcExecution = fpc.FpcExecution;
            // FPC execution is compared ignoring case.
            var overlapGenerations = generations.Where(vg => vg.Product.FpcExecution.Equals(fpcExecution, StringComparison.OrdinalIgnoreCase));

            var introductionTimes = new List<IIntroductionTime>();
            foreach (var generation in overlapGenerations)
            {
                // Each generation contributes at most one entry: its first introduction time whose
                // EcuReference equals the master number, ignoring case.
                var introductionTime = generation.IntroductionTimes.FirstOrDefault(it => it.EcuReference.Equals(masterCompleteNumber, StringComparison.OrdinalIgnoreCase));
                if (introductionTime != null)
                {
                    introductionTimes.Add(introductionTime);
                }
            }

            if (introductionTimes.Count == 0)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                    $"Unable to find introduction time for product type: {productType.ToString()} complete number: {completeNumber}");
                return null;
            }

            // The result must be unique. If two generations with the same FPC execution both hold
            // a match, the count is 2, so each candidate is logged and null is returned instead of
            // picking one.
            if (introductionTimes.Count > 1)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Inconclusive introduction times:");
                foreach (var it in introductionTimes)
                {
                    LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                        $"product type: {productType.ToString()} complete number: {it.EcuReference}");
                }
                return null;
            }

            // Exactly one match remains at this point.
            return introductionTimes[0];
        }

        public List<Ixrano.RALSAVIA.Infrastructure.Logic.Product.IVehicleGeneration> GetVehicleGenerations()
        {
            // The two IVehicleGeneration interfaces live in different namespaces, hence the full
            // names; each resource-layer item is wrapped one to one into a VehicleGeneration.
            var generations = new List<Ixrano.RALSAVIA.Infrastructure.Logic.Product.IVehicleGeneration>();
            IReadOnlyList<Ixrano.RALSAVIA.Infrastructure.Resource.Product.IVehicleGeneration> vehicleGenerations = this.ResourceManager.GetVehicleGenerations();
            // A null from the resource manager yields an empty list, never null.
            if (vehicleGenerations != null)
            {
                foreach (var gen in vehicleGenerations)
                {
                    generations.Add(new VehicleGeneration(gen, this.ResourceManager));
                }
            }
            return generations;
        }
    }
}
