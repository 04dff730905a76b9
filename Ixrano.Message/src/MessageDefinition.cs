/*
 * The top-level container of a message's parameters. A null argument becomes an empty list, so
 * Parameters is non-null after construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class MessageDefinition
	{
		[DataMember] public List<Parameter> Parameters { get; set; }

		public MessageDefinition(List<Parameter> parameters = null)
		{
			Parameters = parameters ?? new List<Parameter>();
		}
	}
}
