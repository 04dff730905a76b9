/*
 * Extends the IO adapter with an Ixrano state converted from the wider DiagnosticInterface record.
 */
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;

namespace Ixrano.RALSAVIA.Communication.Diagnostic.WCF
{
    internal class IxranoStateIOData : IOData, IIxranoStateIOData
    {
        public IxranoStateIOData(DiagnosticInterface.IxranoStateIOData ixranoStateIoData) : base(ixranoStateIoData)
        {
            IxranoState = Utils.ConvertToIxranoState(ixranoStateIoData.IxranoState);
        }
        /// <summary>
        /// Hides the base Unit: read through this class it yields null, while an IOData-typed
        /// reference still returns the copied unit.
        /// </summary>
        public new string Unit
        {
            get { return null; }
        }

        public IxranoState IxranoState { get; }
    }
}
