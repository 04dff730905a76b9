/*
 * Gives AggregateException a distinct type; failures appear under InnerExceptions.
 */
using System;
using System.Collections.Generic;

public class RenameException : AggregateException
{
    /// <summary>
    /// Base constructor throws if exs or any element is null.
    /// </summary>
    internal RenameException(string message, IEnumerable<Exception> exs) : base(message, exs)
    {
    }
}
