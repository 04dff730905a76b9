/*
 * A Length variant bounded by minimum and maximum byte counts, plus a Termination setting.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Message
{
	[Serializable]
	public class MinMaxLength : Length
	{
		UInt32 _maxByteLength;

		[DataMember]
		public UInt32 MinByteLength { get; set; }

		[DataMember]
		public UInt32 MaxByteLength
		{
			get => _maxByteLength;
			// Any assignment, even 0, also sets HasMaxByteLength; clearing the flag afterwards
			// keeps the stored maximum.
			set
			{
				_maxByteLength = value;
				HasMaxByteLength = true;
			}
		}
		[DataMember] public Boolean HasMaxByteLength { get; set; }
		[DataMember] public Termination Termination { get; set; }
	}
}
