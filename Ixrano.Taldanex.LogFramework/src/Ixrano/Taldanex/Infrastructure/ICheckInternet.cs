namespace Ixrano.Taldanex.Infrastructure
{
	public interface ICheckInternet
	{
		bool HasInternetConnection { get; }
	}
}
