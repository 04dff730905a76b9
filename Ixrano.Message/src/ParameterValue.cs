/*
 * A named parameter with a Scaling; Length and the optional Position are passed on to
 * SimpleParameter.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
    [Serializable]
    public class ParameterValue : SimpleParameter
    {
        [DataMember]
        public String Name { get; set; }
        [DataMember]
        public Scaling Scaling { get; set; }

		/// <summary>
		/// Only the name appears, wrapped in double quotes.
		/// </summary>
		public override string ToString()
			=> $"Name: \"{Name}\"";

		public ParameterValue(String name, Scaling scaling, Length length, Position position = null)
            : base(length, position)
        {
	        Name = name;
	        Scaling = scaling;
        }
    }
}
