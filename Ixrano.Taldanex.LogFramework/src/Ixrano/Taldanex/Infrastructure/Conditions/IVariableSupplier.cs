namespace Ixrano.Taldanex.Infrastructure.Conditions
{
	public interface IVariableSupplier
	{
		IVariable GetVariable(string type, string name);
	}
}
