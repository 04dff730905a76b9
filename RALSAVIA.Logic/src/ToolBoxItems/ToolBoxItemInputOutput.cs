/*
 * A toolbox signal: an input or output of the control unit, with the resource data that describe
 * it (SCOMM id, display units, I/O services).
 */
using System.Collections.Generic;
using System.Linq;
using Obvavia.LanguageModel;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;

namespace Ixrano.RALSAVIA.Logic.ToolBoxItems
{
    public abstract class ToolBoxItemInputOutput : ToolBoxItem
    {
        protected ToolBoxItemInputOutput(string name, ItemType itemType, IInputOutput bicItem, IRalsaviaIo ralsaviaIo)
            : base(name, itemType, bicItem)
        {
            RalsaviaIo = ralsaviaIo;
            if (ralsaviaIo?.Io != null)
            {
                OriginalPresentationText = ralsaviaIo.Io.NamePresentation ?? name;
            }
        }

        /// <summary>The resource description of the signal (null for signals the resources lack).</summary>
        public IRalsaviaIo RalsaviaIo { get; }

        /// <summary>The connector pin of the IO on the control unit, as the resource data names it.</summary>
        public string PhysicalPin => RalsaviaIo?.PhysicalPin ?? string.Empty;

        public string ScommId => RalsaviaIo?.Io?.ScommId ?? Name;

        public IReadOnlyList<IRalsaviaUnit> DisplayUnits => RalsaviaIo?.DisplayUnits ?? new List<IRalsaviaUnit>();

        public IIoService ReadIoService => RalsaviaIo?.Io?.IoServices?.FirstOrDefault(s => s.CommandType == CommandType.ReadIO);

        public IIoService ControlIoService => RalsaviaIo?.Io?.IoServices?.FirstOrDefault(s => s.CommandType == CommandType.ControlIO);

        /// <summary>Set by a live simulation when the vehicle forbids activating this I/O.</summary>
        public bool IsIOActivationForbidden { get; set; }
    }
}
