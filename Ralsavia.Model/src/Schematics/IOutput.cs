/*
 * Named node through which a signal leaves a schema, classified by OutputType.
 */
using System;

namespace Ralsavia.Model.Schematics
{
    public interface IOutput : INode
    {
        String Name { get; }
        OutputType OutputType { get; }
    }
}
