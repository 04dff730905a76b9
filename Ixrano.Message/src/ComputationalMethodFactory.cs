/*
 * Builds a LinearFormula: a Numerator of coefficient and constant, over a Denominator.
 */
using System;

namespace Ixrano.Message
{
	public static class ComputationalMethodFactory
	{
		public static LinearFormula CreateLinear(Double coefficient, Double constant, Double denominator)
			=> new LinearFormula(new Numerator(coefficient, constant), new Denominator(denominator));
	}
}
