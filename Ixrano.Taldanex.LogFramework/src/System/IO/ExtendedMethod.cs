/*
 * Moves a file to a new name inside its current directory.
 */
using System.IO;

namespace System.IO
{
	public static class ExtendedMethod
	{
		public static void Rename(this FileInfo fileInfo, string newName)
		{
			fileInfo.MoveTo(Path.Combine(fileInfo.DirectoryName, newName));
		}
	}
}
