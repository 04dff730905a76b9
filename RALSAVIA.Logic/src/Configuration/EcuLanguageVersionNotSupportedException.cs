/*
 * Thrown when a project configuration is asked for a control unit whose BIC language version this
 * program does not support at all.
 */
using System;

namespace Ixrano.RALSAVIA.Logic.Configuration
{
    public class EcuLanguageVersionNotSupportedException : Exception
    {
        public EcuLanguageVersionNotSupportedException(string message) : base(message)
        {
        }
    }
}
