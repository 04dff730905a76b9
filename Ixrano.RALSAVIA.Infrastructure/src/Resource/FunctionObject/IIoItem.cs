namespace Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject
{
    public interface IIoItem : IItem
    {
        /// <summary>
        /// Reference to the BIC IO that is related to this item
        /// </summary>
        string RalsaviaIoRef { get; }
    }
}
