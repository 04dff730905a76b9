/*
 * Simulated signal: its id, any error, its flank fraction and whether it was polled.
 */
using Ixrano.Units.Interface;
using System;

namespace Ralsavia.Model.Simulation
{
    public interface ISignal
    {
		Exception Error { get; }
		Guid Id { get; }
		Fraction Flank { get; }
		Boolean Polled { get; }
	}
}
