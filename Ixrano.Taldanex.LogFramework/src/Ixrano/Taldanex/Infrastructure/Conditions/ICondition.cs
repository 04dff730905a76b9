namespace Ixrano.Taldanex.Infrastructure.Conditions
{
	public interface ICondition
	{
		string Name { get; }
		bool Evaluate();
		string GetConditionAsString();
	}
}
