/*
 * A fixed-value parameter that combines a ConstantType and a TypedValue with a Scaling, passing
 * Length and the optional Position on to SimpleParameter.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
    [Serializable]
    public class ParameterConstant : SimpleParameter
    {
        [DataMember]
        public ConstantType ConstantType { get; set; }
        [DataMember]
        public TypedValue Value { get; set; }
        [DataMember]
        public Scaling Scaling { get; set; }

        public ParameterConstant(
			ConstantType constantType,
			TypedValue value,
			Scaling scaling,
			Length length,
			Position position = null)
				: base(length, position)
        {
            ConstantType = constantType;
            Value = value;
            Scaling = scaling;
        }

        /// <summary>
        /// Scaling and Length are left out of the text; the tripled braces print the value inside
        /// literal braces, e.g. "Value: {UInt32: 5}".
        /// </summary>
        public override string ToString()
            => $"Ttype: {ConstantType}, Value: {{{Value}}}";
    }
}
