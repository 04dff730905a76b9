/*
 * Shows the project's validation errors as HTML in _docViewer and lets the user jump from an error
 * to the item it affects. StartValidation subscribes to Project.ProjectChanged and builds the
 * document at once, and each later change rebuilds it. Validate collects the item errors it links
 * into _errorDatas, and RequestNavigate looks up a clicked link in that list by its Guid.
 * StopValidation unsubscribes and clears the shown document.
 */
using Ixrano.Taldanex.MVVMFramework.Converters;
using Ixrano.Taldanex.MVVMFramework.Converters.System.Windows.Controls;
using System.Windows.Navigation;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using System.Text;
using Ixrano.RALSAVIA.Infrastructure.Resource;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

namespace Ixrano.RALSAVIA.Application
{
    public partial class ValidateControl
    {
        private readonly List<ErrorData> _errorDatas;
        private readonly Project _project;

        /// <summary>
        /// This constructor leaves _errorDatas and _project unset; only the Project overload
        /// prepares the control for StartValidation.
        /// </summary>
        public ValidateControl() { InitializeComponent(); }

        public ValidateControl(Project project)
        {
            InitializeComponent();
            _errorDatas = new List<ErrorData>();
            _project = project;
        }

        public void StartValidation()
        {
            // Each call adds another handler, so calls should be paired with StopValidation to
            // avoid validating more than once per change.
            _project.ProjectChanged += OnProjectChanged;
            Validate();
        }

        public void StopValidation()
        {
            _project.ProjectChanged -= OnProjectChanged;
            // Document may still be null if no HTML has been parsed yet.
            if (_docViewer.Document != null)
            {
                _docViewer.Document.Blocks.Clear();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Not used.")]
        void OnProjectChanged(object sender, System.EventArgs e)
        {
            Validate();
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.Replace(System.String,System.String)", Justification = "No need for stringcomparison here")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Is not an exception")]
        void Validate()
        {
            var docBuilder = new StringBuilder();
            // Cleared first so links from an earlier run can no longer resolve to stale errors.
            _errorDatas.Clear();

            var projerrs = _project.GetProjectErrors();
            // With no errors at all, the document is a single success heading.
            if (projerrs.Count == 0)
            {
                docBuilder.Append("<h2>" + Utils.GetText("AllLogicDiagramsAreCorrectMessage") + "</h2>");
            }
            else
            {
                // All BIC program errors are grouped under one heading, with each error code as
                // its own paragraph.
                var bicProgErrors = projerrs.OfType<BicProgramErrorData>();
                if (bicProgErrors.Any())
                {
                    docBuilder.Append("<h2>" + Utils.GetText("BicProgramErrorsMessage") + "</h2>");
                    foreach (IErrorCode f in bicProgErrors.SelectMany(err => err.ErrorCodes))
                    {
                        docBuilder.Append("<p>" + f.Description + "</p>");
                    }
                }

                var itemErrors = projerrs.OfType<ItemErrorData>();
                foreach (var item in itemErrors)
                {
                    // Each item error gets its schema alias as a heading and a link whose href is
                    // the item's Guid, e.g. Guid "abc" gives href="abc", which RequestNavigate
                    // matches against Uri.OriginalString.
                    docBuilder.Append("<h2>" + item.SchemaNameAlias + "</h2>");
                    docBuilder.Append("<p><a href=\"" +
                                      item.Guid +
                                      "\">" +
                                      item.AffectedItem.PresentationText +
                                      "</a></p>");
                    if (item.ErrorCodes != null)
                    {
                        foreach (IErrorCode f in item.ErrorCodes)
                        {
                            // These descriptions are appended as bare text, not wrapped in
                            // paragraph tags.
                            docBuilder.Append(f.Description);
                        }
                    }
                    // Only item errors are stored, since they are the only entries that get links.
                    _errorDatas.Add(item);
                }
            }

            _docViewer.TryParseHtml(docBuilder.ToString());
        }

        void RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (e.Uri != null)
            {
                // A link with no matching Guid, or an error without an affected item, does
                // nothing.
                var errData = _errorDatas.OfType<ItemErrorData>().FirstOrDefault(errorData => errorData.Guid == e.Uri.OriginalString);
                if (errData != null)
                {
                    var item = errData.AffectedItem;
                    if (item != null)
                    {
                        // The error's schema is switched in first, then the current canvas is
                        // refreshed, and only then is the affected item notified.
                        Utils.ChangeScheme(errData.SchemaName);
                        Logic.HelpClasses.Utility.Refresh(Project.Instance.CurrentCanvas);
                        item.TriggerNotificationOnAffectedItem();
                    }
                }
            }
        }
    }
}
