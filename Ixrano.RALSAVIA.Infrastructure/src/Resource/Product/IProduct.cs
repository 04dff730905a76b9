namespace Ixrano.RALSAVIA.Infrastructure.Resource.Product
{
    /// <summary>
    /// Represents a product
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        /// Name of the product
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Name presentation of the product
        /// </summary>
        string NamePresentation { get; }

        /// <summary>
        /// Product execution
        /// </summary>
        string FpcExecution { get; }
    }
}
