/*
 * Lists the current product's expansion units, each with a combo box of its variants, and shows
 * the HTML description of the variant picked. On OK, when started offline, every unit commits its
 * selection at once. When started online, changed selections need the user's confirmation and are
 * passed to the reconfiguration handler, and the dialog stays open if the user declines or the
 * reconfiguration fails. HasReconfigurationsBeenPerformed tells the caller that a reconfiguration
 * was attempted.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixrano.Taldanex.MVVMFramework.Converters.System.Windows.Controls;
using Ixrano.RALSAVIA.Application.ViewModels.ExpansionUnit;
using Ixrano.RALSAVIA.Logic.ExpansionUnits;
using Ixrano.RALSAVIA.PresentationFramework;

namespace Ixrano.RALSAVIA.Application
{
	public partial class ExpansionUnitDialog : Window, INotifyPropertyChanged
	{
		public ExpansionUnitDialog()
		{
			InitializeComponent();
			ExpansionUnits = new ObservableCollection<ExpansionUnitViewModel>();

			// The window is its own data context, so the ItemsControl binding to ExpansionUnits
			// resolves against this class.
			this.DataContext = this;

			Loaded += ExpansionNodeDialogLoaded;
		}

		public ObservableCollection<ExpansionUnitViewModel> ExpansionUnits { get; private set; }

		public bool HasReconfigurationsBeenPerformed { get; private set; }

		public bool IsStartedOnline
		{
			get { return RalsaviaManager.Instance.IsStartedOnline; }
		}

		public bool IsEolProgrammed
		{
			get { return ProjectHandler.Instance.IsEolProgrammed; }
		}

		private void ExpansionNodeDialogLoaded(object sender, RoutedEventArgs e)
		{
			// The list is filled from the current project's product each time the window loads.
			foreach (ExpansionUnit expansionUnit in Logic.Project.Instance.Product.ExpansionUnits)
			{
				var expansionUnitViewModel = new ExpansionUnitViewModel(expansionUnit);
				ExpansionUnits.Add(expansionUnitViewModel);
			}
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			// Online with no changed unit, OK just closes and nothing is committed on this path.
			if (IsStartedOnline)
			{
				// Check if controllers have been exchanged
				if (ExpansionUnits.Any(expansionUnit => expansionUnit.ExpansionUnitExecutionsViewModel.IsDirty))
				{
					// Any answer other than Yes keeps the dialog open with the selections
					// unchanged.
					var result = ExtendedMessageBox.SafeShow(Utils.GetText("ReconfigurationNeededText"), Utils.GetText("ReconfigurationNeededHeader"), ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Warning);

					if (result != ExtendedMessageBoxResult.Yes)
					{
						// Exit the ok click callback
						return;
					}

					var reconfigurationsPerformed = this.PerformReconfigurations();

					// The flag is set even when the handler reports failure, so callers learn that
					// an attempt was made; a failure leaves the dialog open.
					this.HasReconfigurationsBeenPerformed = true;

					if (!reconfigurationsPerformed)
					{
						// Exit the ok click callback
						return;
					}
				}
			}
			else
			{
				// Offline, every unit commits its selection, changed or not, before the dialog
				// closes.
				foreach (ExpansionUnitViewModel expansionUnit in ExpansionUnits)
				{
					expansionUnit.CommitChanges();
				}
			}

			this.Close();
		}

		private bool PerformReconfigurations()
		{
			// Only changed units contribute, and a changed unit with no selected execution is
			// skipped; the handler's result says whether the reconfiguration went through.
			var selectedEnterprises = new System.Collections.Generic.List<ExpansionUnitExecution>();

			// Get all selected enterprises
			foreach (ExpansionUnitViewModel expansionUnit in ExpansionUnits)
			{
				if (expansionUnit.ExpansionUnitExecutionsViewModel.IsDirty)
				{
					var selectedEnterprise = expansionUnit.ExpansionUnitExecutionsViewModel.SelectedExpansionUnitExecution;

					if (selectedEnterprise != null)
					{
						selectedEnterprises.Add(selectedEnterprise.Enterprise);
					}
				}
			}

			return RalsaviaManager.Instance.ReconfigurationHandler.PerformReconfigurations(selectedEnterprises);
		}

		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		#region Implementation of INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		#endregion

		private void ComboBox_OnDropDownClosed(object sender, EventArgs e)
		{
			var comboBox = sender as ComboBox;
			if (comboBox == null)
			{
				return;
			}

			// SelectionBoxItem is the item shown in the closed box; if it is not an execution view
			// model, no description is loaded.
			var expansionUnitExecutionViewModel = comboBox.SelectionBoxItem as ExpansionUnitExecutionViewModel;

			if (expansionUnitExecutionViewModel == null)
			{
				return;
			}

			this.GetExpansionUnitDescription(expansionUnitExecutionViewModel.Enterprise.Fpc, expansionUnitExecutionViewModel.Enterprise.FPCVariant);
		}

		private void GetExpansionUnitDescription(string fpc, string fpcVariant)
		{
			// The document may be null before any description has been shown, so it is cleared
			// only when present; a variant without a description leaves the panel empty.
			if (this.Description.Document != null)
			{
				this.Description.Document.Blocks.Clear();
			}

			foreach (var expansionUnit in Logic.Project.Instance.Product.ExpansionUnits)
			{
				// A unit is searched only if one of its executions has the given Fpc; a match then
				// needs both Fpc and variant, and break leaves only the inner loop, so the
				// remaining units are still scanned.
				var eue = expansionUnit.ExpansionUnitExecutions.FirstOrDefault(a => a.Fpc.Equals(fpc));
				if (eue != null)
				{
					foreach (var execution in expansionUnit.ExpansionUnitExecutions)
					{
						if (execution.Fpc.Equals(fpc) && execution.FPCVariant.Equals(fpcVariant))
						{
							if (!string.IsNullOrEmpty(execution.Description) && execution.Description.Length > 0)
							{
								this.Description.TryParseHtml(execution.Description);
								break;
							}
						}
					}
				}
			}
		}
	}
}
