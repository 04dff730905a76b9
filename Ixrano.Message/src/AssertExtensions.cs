/*
 * Guard helpers that throw on null or empty input and otherwise return the argument, so a check
 * can sit inline in an assignment.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixrano.Message
{
	internal static class AssertExtensions
	{
		/// <summary>
		/// CallerMemberName fills the name with the calling member's name, not the argument's,
		/// unless a name is passed explicitly.
		/// </summary>
		public static T AssertNotNull<T>(this T @object, [CallerMemberName]string objectName = null) where T : class
		{
			if (@object == null)
			{
				throw new ArgumentNullException(objectName);
			}

			return @object;
		}

		public static string AssertStringNotNullOrEmpty(this string @string, [CallerMemberName]string stringName = null)
		{
			if (String.IsNullOrEmpty(@string))
			{
				throw new ArgumentException($"{stringName} cannot be null or empty.", stringName);
			}

			return @string;
		}
	}
}
