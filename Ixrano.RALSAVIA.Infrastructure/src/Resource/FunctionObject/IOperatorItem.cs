namespace Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject
{
    public interface IOperatorItem : IItem
    {
        /// <summary>
        /// Reference to the operation that is related to this item
        /// </summary>
        string OperatorRef { get; }
    }
}
