/*
 * Operator item that adds a free-form data string and two unit strings to Item. All three default
 * to empty strings, so a caller who omits them gets empty text rather than null.
 */
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model
{
    public class Operator : Item, ISOperator
    {
        public Operator(ItemType type, double left, double top, string id, string uniqueId, List<ISConnector> inputConnectors, List<ISConnector> outputConnectors, string data = "", string unit1 = "", string unit2 = "") : base(type, left, top, id, uniqueId, inputConnectors, outputConnectors)
        {
            Data = data;
            Unit1 = unit1;
            Unit2 = unit2;
        }

        public string Unit1 { get; }
        public string Unit2 { get; }
        public string Data { get; }
    }
}
