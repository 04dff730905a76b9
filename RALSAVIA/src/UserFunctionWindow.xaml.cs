/*
 * Shows a window that describes a user function. The title and an HTML heading are built from the
 * function's Name and NamePresentation, and the description is rendered into the window's flow
 * document. The window is centered on the active window when there is one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.Taldanex.MVVMFramework.Converters.System.Windows.Controls;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// Interaction logic for UserFunctionWindow.xaml
    /// </summary>
    public partial class UserFunctionWindow : Window
    {
        public UserFunctionWindow(UserFunction userFunction)
        {
            InitializeComponent();

            // With a null function the constructor stops after InitializeComponent, leaving data
            // context, title, description and owner unset here.
            if (userFunction == null)
                return;
            // Bindings resolve against this window's own UserFunction and Description properties.
            DataContext = this;
            UserFunction = userFunction;
            Title = userFunction.Name + " - " + userFunction.NamePresentation;


            Description = string.Empty;
            // Example: Name "A" and NamePresentation "B" give "<h2>A - B</h2>", followed by
            // Purpose and Explanation joined with no separator.
            Description = Description + "<h2>" + userFunction.Name + " - " + userFunction.NamePresentation + "</h2>";
            Description += userFunction.Purpose;
            Description += userFunction.Explanation;
            _flowDocument.TryParseHtml(Description);

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            try
            {
                Window owner = Utils.ActiveWindow();
                // With no active window, the window is centered on the screen instead.
                if (owner == null)
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    Owner = null;
                }
                else
                {
                    Owner = owner;
                }
            }
            catch (System.Exception ex)
            {
                // If finding the owner throws, the error is logged and the window opens without an
                // owner, with its startup location still CenterOwner.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Failed to initialize user function: {Utils.GetCompleteExceptionInfo(ex)}");
                Owner = null;
            }
        }

        #region Public properties

        /// <summary>
        /// Property <see cref="UserFunction"/>
        /// is the user function
        /// </summary>
        public UserFunction UserFunction
        {
            get;
            private set;
        }

        /// <summary>
        /// Property <see cref="Description"/> 
        /// is the description
        /// </summary>
        public string Description
        {
            get;
            private set;
        }

        #endregion

    }
}
