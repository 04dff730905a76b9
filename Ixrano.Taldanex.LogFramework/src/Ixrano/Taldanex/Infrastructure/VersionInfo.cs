/*
 * Holds an immutable version with numeric major and minor parts and string revision and build
 * parts.
 */
namespace Ixrano.Taldanex.Infrastructure
{
	public class VersionInfo
	{
		public VersionInfo(uint major, uint minor, string revision, string build)
		{
			Major = major;
			Minor = minor;
			Revision = revision;
			Build = build;
		}

		public uint Major { get; }
		public uint Minor { get; }
		public string Revision { get; }
		public string Build { get; }
	}
}
