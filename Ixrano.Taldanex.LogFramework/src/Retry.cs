/*
 * Runs an action until it succeeds, sleeping between attempts, and throws a RenameException
 * holding every collected failure once the attempts run out.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public static class Retry
{
	public static void Do(
		Action action,
		TimeSpan retryInterval,
		int maxAttemptCount = 3)
	{
		Do<object>(() =>
		{
			action();
			return null;
		}, retryInterval, maxAttemptCount);
	}

	public static T Do<T>(
		Func<T> action,
		TimeSpan retryInterval,
		int maxAttemptCount = 3)
	{
		List<Exception> exceptions = new List<Exception>();

		// A count of zero or less runs nothing and throws at once; only attempts after the first
		// sleep.
		for (int attempted = 0; attempted < maxAttemptCount; attempted++)
		{
			try
			{
				if (attempted > 0)
				{
					Thread.Sleep(retryInterval);
				}
				return action();
			}
			catch (Exception ex)
			{
				exceptions.Add(ex);
			}
		}
		throw new RenameException(string.Format("Method {0} failed after {1} attempts.", action.Method.Name, maxAttemptCount), exceptions);
	}
}
