using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.IO
{
    /// <summary>
    /// Represents an IO
    /// </summary>
    public interface IIo
    {
        /// <summary>
        /// Name of the IO
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Scomm Id of the IO
        /// </summary>
        string ScommId { get; }
        /// <summary>
        /// Presentation name of the IO
        /// </summary>
        string NamePresentation { get; set; }
        /// <summary>
        /// Type of the IO
        /// </summary>
        string Type { get; }
        /// <summary>
        /// Physical quantity of the IO
        /// </summary>
        string PhysicalQuantity { get; set; }
        /// <summary>
        /// List of th IO services
        /// </summary>
        List<IIoService> IoServices { get; }

    }
}
