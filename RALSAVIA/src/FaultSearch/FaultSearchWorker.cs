/*
 * Runs a fault search on a designer canvas. It switches every item and connection into
 * fault-search mode, starts a live simulation, and watches one output. When that output turns on,
 * it shows a "system OK" message, but only if the schema is not marked degraded. It also calls the
 * recommendations callback on every trigger for that output. The canvas stored by LoadFaultSearch
 * is shared state used by the other methods. Simulation failures and the OK message are marshalled
 * to the canvas dispatcher.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Resource;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Application.FaultSearch
{
    internal class FaultSearchWorker
    {
        private DesignerCanvas _designerCanvas;

        private UIOutput _outputToTriggerOn;

        private LiveSimulation _simulation;
        /// <summary>
        /// Starts true and is set back to true by EndFaultSearch, so the OK message stays
        /// suppressed until SetSchemaDegradationStatus(false) is called.
        /// </summary>
        public bool IsSchemaDegraded { get; set; } = true;

        public bool TriggerOutputActivated { get; private set; }
        public LiveSimulation LiveSimulation => _simulation;

        /// <summary>
        /// Invoked for both true and false values of the watched output, after
        /// TriggerOutputActivated has been updated.
        /// </summary>
        public Action CreateRecommendations;
        /// <summary>
        /// Prevents a second OK message while one is being shown; it is only set and cleared inside
        /// the dispatcher callback.
        /// </summary>
        private bool _messageBoxExists;

        /// <summary>
        /// Returns without changes if there is no current schema or no canvas. The canvas and
        /// output are stored before the online check, so an offline attempt still leaves them for
        /// EndFaultSearch and SetSchemaDegradationStatus to use.
        /// </summary>
        public void LoadFaultSearch(DesignerCanvas designerCanvas, UIOutput outputToTriggerOn)
        {
            if (ProjectHandler.Instance.Project?.CurrentSchema == null)
            {
                return;
            }

            if (designerCanvas == null)
            {
                return;
            }

            _designerCanvas = designerCanvas;

            _outputToTriggerOn = outputToTriggerOn;

            if (!RalsaviaManager.Instance.ReadOnlineStatus())
            {
                CommonInformationDialogs.ShowConnectToVehicleFirstMessage();
                return;
            }

            designerCanvas.FaultSearchMode = true;

            foreach (UIItem uiItem in designerCanvas.GetAllUIItems())
            {
                uiItem.FaultSearchMode = true;
                uiItem.IsSelected = false;
            }

            foreach (Connection connection in designerCanvas.GetAllConnections())
            {
                connection.IsSelected = false;
                connection.FaultSearchMode = true;
            }

            _simulation = ProjectHandler.Instance.StartLiveSimulation();
            // The handler is attached before Run so that output events from the started simulation
            // reach it.
            _simulation.OutputTriggered += SimulationOutputTriggered;
            _simulation.Run();

            // Polling that ends with an exception (io cannot be read, server gone) is shown to the user.
            _simulation.SimulationResult.ContinueWith(t =>
            {
                if (t.Result != null)
                {
                    LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent(t.Result.ToString());
                    _designerCanvas.Dispatcher.BeginInvoke(new Action(ShowDiagnoseErrorMessage));
                }
            });
        }

        private void SimulationOutputTriggered(Guid id, bool valueOfOutput)
        {
            // If the output or its language item is null, the comparison is against null and no id
            // ever matches.
            if (id.Equals(_outputToTriggerOn?.LanguageItem?.UniqueId))
            {
                if (valueOfOutput)
                {
                    TriggerOutputActivated = true;
                    ShowSystemIsOkMessage();
                    CreateRecommendations?.Invoke();
                }
                else
                {
                    TriggerOutputActivated = false;
                    CreateRecommendations?.Invoke();
                }
            }
        }

        public void EndFaultSearch()
        {
            if (_designerCanvas == null)
            {
                return;
            }

            // Disposing first stops the simulation before items are reset, and clearing the field
            // lets a later LoadFaultSearch start a fresh one.
            _simulation?.Dispose();
            _simulation = null;

            foreach (UIItem uiItem in _designerCanvas.GetAllUIItems().ToList())
            {
                uiItem.Reset();
                uiItem.FaultSearchMode = false;
            }

            foreach (Connection connection in _designerCanvas.GetAllConnections())
            {
                connection.IsActive = false;
                connection.FaultSearchMode = false;
            }

            IsSchemaDegraded = true;
            _designerCanvas.FaultSearchMode = false;
        }

        private void ShowDiagnoseErrorMessage()
        {
            LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent($"IoThread: io is null. Propably db missing in TALDANEX3.");
            PresentationFramework.ExtendedMessageBox.SafeShow(Utils.GetText("DiagnoseErrorText"), Utils.GetText("DiagnoseErrorHeader"), PresentationFramework.ExtendedMessageBoxButton.OK, PresentationFramework.ExtendedMessageBoxImage.None);
        }

        private void ShowSystemIsOkMessage()
        {
            // Posted to the dispatcher because output events may arrive off the UI thread. The
            // degraded flag is read when the callback runs, not when the event fires.
            _designerCanvas.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!IsSchemaDegraded && !_messageBoxExists)
                {
                    _messageBoxExists = true;
                    string text = Utils.GetText("SystemOK");
                    string caption = Utils.GetText("LogicDiagramHeader");
                    PresentationFramework.ExtendedMessageBox.SafeShow(text, caption, PresentationFramework.ExtendedMessageBoxButton.OK, PresentationFramework.ExtendedMessageBoxImage.Information);
                    _messageBoxExists = false;
                }
            }));
        }

        /// <summary>
        /// Requires a canvas stored by an earlier LoadFaultSearch, because ResetStates walks that
        /// canvas's items.
        /// </summary>
        public void SetSchemaDegradationStatus(bool isDegraded)
        {
            IsSchemaDegraded = isDegraded;
            ResetStates();
        }

        private void ResetStates()
        {
            foreach (UIItem uiItem in _designerCanvas.GetAllUIItems().ToList())
            {
                uiItem.ResetState();
            }
        }
    }
}
