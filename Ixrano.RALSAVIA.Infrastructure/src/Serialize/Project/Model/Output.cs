/*
 * Output item that adds an optional electrical characteristic, a unit that defaults to _NOT_SET_,
 * and a PWM flag.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class Output : InputOutput, ISOutput
    {
        public Output(ItemType type, double left, double top, string id, string uniqueId, ElectricalCharacteristics? electricalCharacteristics, List<ISConnector> inputConnectors, List<ISConnector> outputConnectors, string userDefinedName, string unit = "_NOT_SET_") : base(type, left, top, id, uniqueId, inputConnectors, outputConnectors, userDefinedName)
        {
            ElectricalCharacteristics = electricalCharacteristics;
            // IsPwm is true only when exactly two input connectors are given: a count of 2 gives
            // true, while 1 or 3 give false. A null list throws here.
            IsPwm = inputConnectors.Count == 2;
            Unit = unit;
        }

        public bool IsPwm { get; }
        public string Unit { get; }
        public ElectricalCharacteristics? ElectricalCharacteristics { get; }
    }
}
