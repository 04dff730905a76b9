namespace Ixrano.Taldanex.ConditionFramework.Operators
{
    public interface IOperator
    {
        // checks if the operator is a logical or not 
       bool IsLogical();
       // Node information based on express to coding convention 
       string NodeInfo { get; }
    }

    public interface IOperator<T> : IOperator
    {
        bool Apply(T term1, T term2);
    }
}
