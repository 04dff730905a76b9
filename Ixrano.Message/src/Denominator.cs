/*
 * A constant divisor for LinearFormula. The parameterless constructor sets it to 1, which is the
 * value LinearFormula uses when no denominator is passed.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
    [Serializable]
    public class Denominator
    {
        [DataMember]
        public Double Constant { get; set; }

        public Denominator(Double constant)
        {
            Constant = constant;
        }

        public Denominator()
        {
            Constant = 1;
        }
    }
}
