/*
 * Exception carrying the DataStatus of a failed read, with that status's text as its message.
 */
using Ixrano.RALSAVIA.Infrastructure;
using System;

namespace Ixrano.RALSAVIA.Logic
{
    class SignalError : Exception
    {
        public SignalError(DataStatus status) : base(status.ToString())
        {
            Status = status;
        }

        public DataStatus Status { get; }
    }
}
