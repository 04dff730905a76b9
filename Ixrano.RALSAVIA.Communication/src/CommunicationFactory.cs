/*
 * Exposes one process-wide communication manager and builds diagnostic data objects by wrapping
 * new DiagnosticInterface records in the WCF adapter classes, so callers only see the
 * Infrastructure interfaces.
 */
using System;
using Ixrano.RALSAVIA.Communication.Diagnostic.WCF;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;

namespace Ixrano.RALSAVIA.Communication
{
    public class CommunicationFactory
    {
        /// <summary>
        /// Lazy defers construction until first read and, in its default thread-safe mode, creates
        /// the manager only once even under concurrent access.
        /// </summary>
        private static readonly Lazy<CommunicationManager> Instance = new Lazy<CommunicationManager>(() =>
        {
            return new CommunicationManager();
        });

        public static ICommunicationManager CommunicationManager => Instance.Value;

        public static IReconfigData CreateReconfigData(string reconfigId, string reconfigValue)
        {
            return new ReconfigData(new DiagnosticInterface.ReconfigData(reconfigId, reconfigValue));
        }

        public static IIxranoStateIOData CreateIoData(string name, string value, IOType ioType, IxranoState ixranoState)
        {
            // Status is always Ok here, and both enums are mapped through Utils.
            return new IxranoStateIOData(new DiagnosticInterface.IxranoStateIOData(name, value, Utils.ConvertToIoType(ioType), Utils.ConvertToIxranoState(ixranoState), DiagnosticInterface.DataStatus.Ok));
        }
    }
}
