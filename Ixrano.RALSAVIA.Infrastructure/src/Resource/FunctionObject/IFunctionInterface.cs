namespace Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject
{
    /// <summary>
    /// Represents a function interface
    /// </summary>
    public interface IFunctionInterface
    {
        /// <summary>
        /// Name of the function interface
        /// </summary>
        string Name { get; }

        /// <summary>
        /// FID of the function interface
        /// </summary>
        string Fid { get; }

        /// <summary>
        /// Name presentation of the function interface
        /// </summary>
        string NamePresentation { get; }

        /// <summary>
        /// Description of function interface
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Image of function interface
        /// </summary>
        string Image { get; }

        /// <summary>
        /// Iamge id of function interface
        /// </summary>
        string ImageId { get; }

        /// <summary>
        /// Lower fid of function interface
        /// </summary>
        string LowerFid { get; }

        /// <summary>
        /// Id of function interface
        /// </summary>
        string FunctionInterfaceId { get; }
    }
}
