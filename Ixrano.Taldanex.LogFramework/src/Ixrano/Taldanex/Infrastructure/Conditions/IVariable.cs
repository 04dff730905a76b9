namespace Ixrano.Taldanex.Infrastructure.Conditions
{
	public interface IVariable
	{
		string GetValue();
	}
}
