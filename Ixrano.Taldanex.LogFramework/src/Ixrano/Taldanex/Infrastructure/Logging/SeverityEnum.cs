/*
 * Lists the five severity levels as a plain enum.
 */
namespace Ixrano.Taldanex.Infrastructure.Logging
{
	/// <summary>
	/// The members take the default values 0 to 4, in the order they are listed.
	/// </summary>
	public enum SeverityEnum
	{
		Developer,
		Info,
		Warning,
		Serious,
		Fatal
	}
}
