/*
 * Holds one fault-search entry: the canvas and index are fixed at construction, and the
 * freeze-frame bytes and schema status raise PropertyChanged whenever they are set, so bound views
 * refresh. The status starts true through its setter.
 */
using System.ComponentModel;
using Ixrano.RALSAVIA.Logic;

namespace Ixrano.RALSAVIA.Application.FaultSearch
{
	public class FaultSearchInData : INotifyPropertyChanged
	{
		// member variables
		private bool _schemaStatus;

		private byte[] _freezeFrameData;

		public FaultSearchInData(DesignerCanvas canvas, int index)
		{
			DesignerCanvas = canvas;
			Index = index;
			SchemaStatus = true;
		}

		public DesignerCanvas DesignerCanvas { get; }

		public int Index { get; }

		public byte[] FreezeFrameData
		{
			get => _freezeFrameData;

			set
			{
				_freezeFrameData = value;
				NotifyPropertyChanged(nameof(FreezeFrameData));
			}
		}

		public bool SchemaStatus
		{
			get => _schemaStatus;

			set
			{
				_schemaStatus = value;
				NotifyPropertyChanged(nameof(SchemaStatus));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string property)
		{
			// The null-conditional call lets the setters run before anyone subscribes, as the
			// constructor does.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
		}
	}
}
