namespace Ixrano.Taldanex.Infrastructure.Conditions
{
	public interface IConditionListener
	{
		void OnConditionChanged(bool newResult, bool successful);
	}
}
