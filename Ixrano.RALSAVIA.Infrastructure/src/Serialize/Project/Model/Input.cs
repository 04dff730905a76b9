/*
 * Input item that adds a unit and an optional resistance range to the shared InputOutput data. The
 * unit defaults to the marker text _NOT_SET_ when omitted. A null range is stored as given.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class Input : InputOutput, ISInput
    {
        public Input(ItemType type, double left, double top, string id, string uniqueId, ResistanceRange? resistanceRange, List<ISConnector> inputConnectors, List<ISConnector> outputConnectors , string userDefinedName, string unit = "_NOT_SET_") : base(type, left, top, id, uniqueId, inputConnectors, outputConnectors, userDefinedName)
        {
            Unit = unit;
            ResistanceRange = resistanceRange;
        }

        public string Unit { get; }
        public ResistanceRange? ResistanceRange { get; }
    }
}
