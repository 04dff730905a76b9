using Ixrano.RALSAVIA.Infrastructure.Resource.IO;
using Ixrano.Taldanex.Infrastructure;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Resource.IO
{
    /// <summary>
    ///     Represents an IO.
    /// </summary>
    internal class Io : IIo
    {
        /// <summary>
        ///     Initializes the properties with values from the structure tree.
        /// </summary>
        internal Io(IPLC plc)
        {
            _plc = plc;
            IoServices = new List<IIoService>();
            foreach (var service in _plc.Children)
            {
                if (service.Type == "IOService")
                {
                    IoServices.Add(new IoService(service));
                }
            }
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name => _name ?? (_name = _plc.GetAttribute("Name").ToString());

        /// <inheritdoc />
        /// <summary>
        ///     Gets the SCOMM ID.
        /// </summary>
        public string ScommId => _scommId ?? (_scommId = _plc.GetAttribute("ScommId")?.ToString() ?? Name);

        /// <summary>
        ///     Gets the name presentation.
        /// </summary>
        public string NamePresentation
        {
            get
            {
                if (_namePresentation == null)
                {
                    var att = _plc.GetAttribute("NamePresentation");
                    if (att != null)
                    {
                        _namePresentation = att.ToString();
                    }
                }

                return _namePresentation;
            }

            set
            {
                _namePresentation = value;
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public string Type
        {
            get
            {
                if (_type == null)
                {
                    var att = _plc.GetAttribute("Type");
                    if (att != null)
                    {
                        _type = att.ToString();
                    }
                }

                return _type;
            }
        }

        /// <summary>
        ///     Gets the physical quantity.
        /// </summary>
        public string PhysicalQuantity
        {
            get => _physicalQuantity ?? (_physicalQuantity = _plc.GetAttribute("PhysicalQuantity").ToString());

            set
            {
                _physicalQuantity = value;
            }
        }

        /// <summary>
        ///     Gets the services for this IO.
        /// </summary>
        public List<IIoService> IoServices { get; }

        private string _name;
        private string _namePresentation;
        private string _scommId;
        private string _type;
        private string _physicalQuantity;
        private readonly IPLC _plc;
    }
}
