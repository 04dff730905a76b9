/*
 * Support level of a version: full support, unsupported features, or no support.
 */
namespace Ralsavia.Model
{
	public enum VersionStatus
	{
		FullSupport = 0,
		UnsupportedFeatures = 1,
		NoSupport = 2
	}
}
