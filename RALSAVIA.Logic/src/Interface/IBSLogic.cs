using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using Ixrano.Message;

namespace Ixrano.RALSAVIA.Logic.Interface
{
  /// <summary>
  /// Defines general methods to be used by the BIC-Logic.
  /// </summary>
  public interface IBSLogic
  {

    /// <summary>
    /// Gets or sets the ResourceManager instance.
    /// </summary>
    IResourceManager ResourceManager { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether application was started in Online mode.
    /// </summary>
    bool IsStartedOnline { get; set; }

    /// <summary>
    /// Returns an <see cref="IIntroductionTime"/> for this configuration.
    /// </summary>
    /// <param name="productType"> The <see cref="ProductType"/> to get the <see cref="IIntroductionTime"/> for.</param>
    /// <param name="completeNumber">The complete number of the chassis.</param>
    /// <returns>An instance of <see cref="IIntroductionTime"/>.</returns>
    Infrastructure.Resource.Product.IIntroductionTime GetIntroductionTime(ProductType productType, string completeNumber);

    /// <summary>
    /// Gets the diagnostic communication dispatcher.
    /// </summary>
    /// <value>The diagnostic communication dispatcher.</value>
    Infrastructure.Communication.Diagnostic.IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher { get; }

    /// <summary>
    /// Gets the vehicle generations.
    /// </summary>
    /// <returns>A <see cref="List{IVehicleGeneration}"/> containing all known vehicle generations.</returns>
    List<Infrastructure.Logic.Product.IVehicleGeneration> GetVehicleGenerations();
  }
}
