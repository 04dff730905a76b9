/*
 * Gate exposing a function that maps one Measure to another.
 */
using Ixrano.Units;
using System;

namespace Ralsavia.Model.Schematics
{
	public interface IAnalogToAnalogConversion : IGate
	{
		Func<Measure, Measure> Conversion { get; }
	}
}
