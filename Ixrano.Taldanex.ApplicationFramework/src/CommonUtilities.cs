/*
 * Flattens an exception and its chain of inner exceptions into one space-separated string of
 * messages.
 */
using System;

namespace Ixrano.Taldanex.ApplicationFramework
{
    public class CommonUtilities
    {              
        public string GetExceptionMessages(Exception exception)
        {         
            return exception.Message+" "+GetInnerExceptionMessages(exception.InnerException);
        }

        public string GetInnerExceptionMessages(Exception innerException)
        {
            if (innerException == null)
            {
                return null;
            }
            // Recursion stops when it reaches null. With outer "A" and inner "B", the result is "A
            // B ": the final null concatenates as empty.
            return innerException.Message + " "+GetInnerExceptionMessages(innerException.InnerException);
        }
    }
}
