/*
 * Fills an information panel with a header and an HTML description for a toolbox item or a saved
 * diagram. For toolbox items the description gets one link per user function.
 * ShowUserfunctionCommand receives the target of a clicked link, which is a function name, and
 * opens every user function of the current item with that name. Each setter raises a change
 * notification, so Clear and the Show methods update the bound view at once.
 */
using System.Linq;
using System.Text;
using System.Windows.Input;
using Ixrano.RALSAVIA.Application.Properties;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.Taldanex.MVVMFramework.Command;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels
{
    public class ToolBoxItemInformationViewModel : ViewModelBase
    {
        internal ToolBoxItemInformationViewModel() { }

        private string _informationHeaderText;
        private string _description;
        private ToolBoxItem _toolBoxItem;
        private ICommand _showUserfunctionCommand;

        public string InformationHeaderText
        {
            get => _informationHeaderText;
            private set
            {
                _informationHeaderText = value;
                OnPropertyChanged(() => InformationHeaderText);
            }
        }

        public string Description
        {
            get => _description;
            private set
            {
                _description = value;
                OnPropertyChanged(() => Description);
            }
        }

        public ICommand ShowUserfunctionCommand =>
            _showUserfunctionCommand ?? (_showUserfunctionCommand = new RelayCommand(ShowUserfunction, param => true));

        public ToolBoxItem ToolBoxItem
        {
            get => _toolBoxItem;
            set
            {
                _toolBoxItem = value;
                OnPropertyChanged(() => ToolBoxItem);
            }
        }

        public void ShowDescription(string description, ToolBoxItem toolBoxItem)
        {
            // Here the given description is used exactly as passed, with no user function links
            // and no alias suffix in the header.
            ToolBoxItem = toolBoxItem;

            if (toolBoxItem == null)
            {
                Clear();
                return;
            }

            InformationHeaderText = toolBoxItem.PresentationText;
            Description = description;
        }
        
        public void ShowDescription(ToolBoxItem toolBoxItem, bool showGroupDescription = false)
        {
            ToolBoxItem = toolBoxItem;

            if (toolBoxItem == null)
            {
                Clear();
                return;
            }

            StringBuilder description = new StringBuilder();
            // showGroupDescription swaps the item's own description for its group's; the user
            // function links follow in either case.
            description.Append(showGroupDescription ? toolBoxItem.GroupDescription : toolBoxItem.Description);

            // Append all linked userfunctions
            foreach (var userfunction in toolBoxItem.UserFunctions)
            {
                // Format of the link:
                // <a href="userfunctionname">PresentationName: Full name of userfunction</a>
                description.Append("<li><a href=\"" + userfunction.Name + "\">" + userfunction.Name + ": " + userfunction.NamePresentation + "</a></li>");
            }

            string header = toolBoxItem.PresentationText;
            // An aliased item shows both names. For example, PresentationText "Start" with
            // OriginalPresentationText "Begin" gives the header "Start (Begin)".
            if (toolBoxItem.HasAlias)
            {
                header += " (" + toolBoxItem.OriginalPresentationText + ")";
            }

            InformationHeaderText = header;
            Description = description.ToString();
        }

        /// <summary>The description of a saved function is plain text: it is encoded, as the view shows Description as HTML.</summary>
        public void ShowDiagramDescription(string namePresentation, string description)
        {
            // ToolBoxItem is left unchanged, so link clicks after this still resolve against the
            // item shown before.
            InformationHeaderText = namePresentation;
            Description = System.Net.WebUtility.HtmlEncode(description);
        }

        public void Clear()
        {
            ToolBoxItem = null;
            InformationHeaderText = string.Empty;
            Description = string.Empty;
        }

        private void ShowUserfunction(object userfunctionId)
        {
            // Anything but a string target, including null, is ignored.
            if (!(userfunctionId is string))
            {
                return;
            }

            // ToolBoxItem must be set when a link is clicked. Every function sharing the name is
            // shown, with one call each.
            var userFunctions = ToolBoxItem.UserFunctions.Where(u => u.Name == (string)userfunctionId);

            foreach (var userFunction in userFunctions)
            {
                RalsaviaManager.Instance.UserFunctionWindowHandler.ShowUserFunctionDescription(userFunction);
            }
        }
    } 
}
