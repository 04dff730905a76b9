namespace Ixrano.RALSAVIA.Infrastructure.Logic.Product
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
        /// Product Execution
        /// </summary>
        string FpcExecution { get; }

        /// <summary>
        /// Name presentation of the Product
        /// </summary>
        string NamePresentation { get; }
    }
}
