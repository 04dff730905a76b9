/*
 * Selection gate over an analogue switch operator. Its Points are copied into an array once, in
 * the constructor, from the operator's data points.
 */
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Operators;
using System.Linq;

namespace Ralsavia.Model.Schematics.BIC
{
	public class Selection : BicGate, ISelection
	{
		internal Selection(IOperator op, Workspace ws) : base(op, ws)
		{
			Points = BicInterface.DataPoints.ToArray();
		}

		new internal IAnalogueSwitchOperator BicInterface => base.BicInterface as IAnalogueSwitchOperator;

		public int[] Points { get; }
	}
}
