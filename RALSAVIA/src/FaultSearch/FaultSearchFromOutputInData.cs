/*
 * A fault-search entry that also holds a UIOutput; every output assigned here gets ActivateOutput
 * set to true before it is stored, and a null value throws NullReferenceException.
 */
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Application.FaultSearch
{
    public class FaultSearchFromOutputInData : FaultSearchInData
	{
		// member variables
		private UIOutput _uiOutput;

		public FaultSearchFromOutputInData(DesignerCanvas canvas, int index) : base(canvas, index)
		{
		}

		public UIOutput UIOutput
		{
			get => _uiOutput;

			set
			{
				value.ActivateOutput = true;
				_uiOutput = value;
			}
		}
	}
}
