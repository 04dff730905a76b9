/*
 * Shows a modal dialog with a message or flow document, up to three buttons and an optional status
 * icon, and returns which button closed it. Each Show overload only sets state (owner, title, icon
 * visibility, button captions and visibility, and the button configuration name) and then passes
 * down to Show(FlowDocument). That method plays a sound for error or warning icons and calls
 * ShowDialog. A button click records the clicked button's name and closes the window, and the
 * Closed handler combines that name with the configuration name into the result that ShowDialog's
 * caller reads. The static SafeShow methods create a fresh instance on the application's
 * dispatcher thread.
 */
namespace Ixrano.RALSAVIA.PresentationFramework
{
    using System;
    using System.Linq;
    using System.Media;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Ixrano.Taldanex.UserFramework.UI;

    /// <summary>
    /// Interaction logic for ExtendedMessageBox.xaml
    /// </summary>
    public partial class ExtendedMessageBox : Window
    {
        /// <summary>
        /// The current button click
        /// </summary>
        private string currentButtonClick = string.Empty;

        /// <summary>
        /// The current button config
        /// </summary>
        private string currentButtonConfig = string.Empty;

        /// <summary>
        /// The current result
        /// </summary>
        private ExtendedMessageBoxResult currentResult = ExtendedMessageBoxResult.None;

        /// <summary>
        /// Whether buttons has been setup or not when used with shortcut methods (Indicates that Show has already been called)
        /// </summary>
        private bool isButtonsConfigured = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedMessageBox"/> class.
        /// </summary>
        public ExtendedMessageBox()
        {
            // InitializeComponent must run first because it creates the buttons, icon images and
            // document viewer that every later step and every Show overload touches.
            this.InitializeComponent();
            // Closed is hooked here so the result is computed however the window closes, whether
            // through one of the buttons or the title bar close.
            this.Closed += new EventHandler(ExtendedMessageBox_Closed);

            // ActiveWindow swallows its own exceptions, so this catch mainly covers the Owner
            // assignment itself failing.
            try
            {
                // The owner defaults to whichever application window is active at construction
                // time, so the dialog stays tied to it; the Show overloads that take a parent
                // window replace this choice later.
                Window activeWindow = this.ActiveWindow();
                // With no active window, for example when another process has focus, the dialog
                // has no owner and is centered on the screen instead.
                if (activeWindow != null)
                {
                    //handling of owner
                    this.Owner = activeWindow;
                }
                else
                {
                    // Center on screen
                    this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                    // Set owner to null to avoid weird behaviour
                    this.Owner = null;
                }
            }
            catch (Exception e)
            {
                // A failure to pick an owner is only logged, and the dialog can still be shown
                // afterwards, just without an owner.
                Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Failed to initialize message boxr: " + e.Message);

                // Owner = null to avoid weird behaviour when creation of modal window failed
                this.Owner = null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedMessageBox"/> class.
        /// </summary>
        /// <param name="extButton">The extended button</param>
        /// <param name="icon">The icon</param>
        public ExtendedMessageBox(ExtendedMessageBoxButton extButton, ExtendedMessageBoxImage icon)
            : this()
        {
            // The configuration is stored as the enum member's name, for example "YesNo".
            // ExtendedMessageBox_Closed compares against these names to turn the clicked button
            // into a result.
            this.currentButtonConfig = extButton.ToString();

            // Button setup
            switch (extButton)
            {
                // With OK only firstBtn stays visible, so Closed reports OK however the window is
                // closed. Any value outside the seven cases leaves all three buttons visible with no
                // captions.
                case ExtendedMessageBoxButton.OK:
                    this.secondBtn.Visibility = Visibility.Collapsed;
                    this.thirdBtn.Visibility = Visibility.Collapsed;
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "OkButtonText");
                    break;
                // With FirstSecond, Closed maps the two buttons to First and Second, and closing
                // without a click to Cancel.
                case ExtendedMessageBoxButton.FirstSecond:
                    this.thirdBtn.Visibility = Visibility.Collapsed;
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "FirstButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "SecondButtonText");
                    break;
                // With OkCancel, only firstBtn gives OK; secondBtn and closing without a click
                // both give Cancel.
                case ExtendedMessageBoxButton.OkCancel:
                    this.thirdBtn.Visibility = Visibility.Collapsed;
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "OkButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "CancelButtonText");
                    break;
                // With YesNo, firstBtn gives Yes, and both secondBtn and closing without a click
                // give No.
                case ExtendedMessageBoxButton.YesNo:
                    this.thirdBtn.Visibility = Visibility.Collapsed;
                    firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "YesButtonText");
                    secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "NoButtonText");
                    break;
                // thirdBtn is visible by default in the XAML, so the three-button cases only set
                // captions. With YesNoCancel, thirdBtn or closing without a click gives Cancel.
                case ExtendedMessageBoxButton.YesNoCancel:
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "YesButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "NoButtonText");
                    this.thirdBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "CancelButtonText");
                    break;
                // With FirstSecondThird, the buttons map to First, Second and Third, and closing
                // without a click gives Cancel.
                case ExtendedMessageBoxButton.FirstSecondThird:
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "FirstButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "SecondButtonText");
                    this.thirdBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "ThirdButtonText");
                    break;
                case ExtendedMessageBoxButton.CancelNoSave:
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "OkButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "NoSaveButtonText");
                    this.thirdBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "CancelButtonText");
                    break;
            }

            // This flag stops Show(FlowDocument) from resetting the buttons to a single OK button
            // when the caller then uses a plain Show(message).
            this.isButtonsConfigured = true;

            // Icon
            switch (icon)
            {
                // All icons start collapsed in the XAML, and only the chosen one is shown; this is
                // the same mapping as MakeIconVisible. Error and Warning also make Show play the
                // exclamation sound.
                case ExtendedMessageBoxImage.Error:
                    ErrorIcon.Visibility = Visibility.Visible;
                    break;
                case ExtendedMessageBoxImage.Information:
                    InformationIcon.Visibility = Visibility.Visible;
                    break;
                case ExtendedMessageBoxImage.Question:
                    QuestionIcon.Visibility = Visibility.Visible;
                    break;
                case ExtendedMessageBoxImage.Warning:
                    WarningIcon.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Gets result from the message box
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <returns>ExtendedMessageBoxResult that represent what button was clicked in the message box</returns>
        public static ExtendedMessageBoxResult SafeShow(string message)
        {
            // A null message returns OK straight away, without creating or showing any window.
            if (message == null)
            {
                return ExtendedMessageBoxResult.OK;
            }

            // The window is created inside the delegate so that it is built on the dispatcher
            // thread, which then owns it. A new instance is needed on every call because a closed
            // WPF window cannot be shown again.
            Func<ExtendedMessageBoxResult> formDelegate = () =>
            {
                ExtendedMessageBox emb = new ExtendedMessageBox();
                return emb.Show(message);
            };

            // Dispatcher.Invoke runs the delegate synchronously on the UI thread and blocks the
            // calling thread until the modal dialog closes and its result comes back.
            // Application.Current must exist for this call.
            return Application.Current.Dispatcher.Invoke(formDelegate);
        }

        /// <summary>
        /// Gets result from the message box
        /// </summary>
        /// <param name="title">Title of message box</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="buttonText">Text on button</param>
        /// <param name="icon">Icon to be used in the messagebox</param>
        /// <returns>ExtendedMessageBoxResult that represent what button was clicked in the message box</returns>
        public static ExtendedMessageBoxResult SafeShow(string title, string message, string buttonText, ExtendedMessageBoxImage icon)
        {
            // The null check works as in the other SafeShow overloads: no window, result OK.
            if (message == null)
            {
                return ExtendedMessageBoxResult.OK;
            }

            // This overload takes the title before the message, and the call below swaps them into
            // the order Show expects. It leads to the single custom-button overload with an icon,
            // so the result is always OK.
            Func<ExtendedMessageBoxResult> formDelegate = () =>
            {
                ExtendedMessageBox emb = new ExtendedMessageBox();
                return emb.Show(message, title, buttonText, icon);
            };

            // The caller is blocked until the user closes the dialog.
            return Application.Current.Dispatcher.Invoke(formDelegate);
        }

        /// <summary>
        /// Method used for opening an extended message box
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="extButton">Which button to show</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public static ExtendedMessageBoxResult SafeShow(string message, string title, ExtendedMessageBoxButton extButton, ExtendedMessageBoxImage icon)
        {
            // A null message skips the dialog and reports OK, even when a configuration such as
            // YesNo would never produce OK.
            if (message == null)
            {
                return ExtendedMessageBoxResult.OK;
            }

            // The icon and button set are applied through the instance Show chain, so the sound
            // check still sees the icon.
            Func<ExtendedMessageBoxResult> formDelegate = () =>
            {
                ExtendedMessageBox emb = new ExtendedMessageBox();
                return emb.Show(message, title, extButton, icon);
            };

            // Like the other SafeShow overloads, this one may be called from any thread, because
            // the window is only touched on the dispatcher thread.
            return Application.Current.Dispatcher.Invoke(formDelegate);
        }

        /// <summary>
        /// Gets result from the message box
        /// </summary>
        /// <param name="message">Message showed in the message box</param>
        /// <returns>ExtendedMessageBoxResult that represent what button was clicked in the message box</returns>
        public ExtendedMessageBoxResult Show(string message)
        {
            // The plain text is wrapped in a one-paragraph FlowDocument so the same viewer shows
            // both plain and formatted messages.
            var document = new FlowDocument();
            document.Blocks.Add(new Paragraph(new Run(message)));
            // Show(FlowDocument) assigns the same document again, so the assignment there is the
            // one that holds.
            this.richTextBox.Document = document;

            // All string-based overloads end up here, so this is the single place where the dialog
            // is actually opened.
            return Show(document);
        }

        /// <summary>
        /// Gets result from the message box
        /// </summary>
        /// <param name="document">Document to show before user can interact with the GUI</param>
        /// <returns>ExtendedMessageBoxResult that represent what button was clicked in the message box</returns>
        public ExtendedMessageBoxResult Show(FlowDocument document)
        {
            // No overload has configured the buttons, for example with plain Show(message), so the
            // dialog falls back to one localized OK button. currentButtonConfig stays empty, and
            // Closed reports OK because secondBtn is collapsed.
            if (this.isButtonsConfigured == false)
            {
                this.thirdBtn.Visibility = Visibility.Collapsed;
                this.secondBtn.Visibility = Visibility.Collapsed;
                this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "OkButtonText");
            }

            // Any document set earlier in the chain is replaced here by this one.
            this.richTextBox.Document = document;

            // The sound is chosen from icon visibility, so any MakeIconVisible call has to happen
            // before this point. That is why the icon overloads set the icon before delegating.
            this.PlayWarningSound();

            // ShowDialog blocks until the window closes, and Closed has already set currentResult
            // by then, so the value returned below is final. It keeps its initial None only when
            // Closed matches none of its branches.
            this.ShowDialog();
            return this.currentResult;
        }

        /// <summary>
        /// Gets result from the message box
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <returns>ExtendedMessageBoxResult that represent what button was clicked in the message box</returns>
        public ExtendedMessageBoxResult Show(string message, string title)
        {
            // The title is set before delegating because the message is shown modally further down
            // the chain and nothing runs after that until the dialog closes.
            this.Title = title;
            return this.Show(message);
        }

        /// <summary>
        /// Gets result from the message box
        /// </summary>
        /// <param name="document">Document to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <returns>ExtendedMessageBoxResult that represent what button was clicked in the message box</returns>
        public ExtendedMessageBoxResult Show(FlowDocument document, string title)
        {
            // Same as the string version, but the caller supplies a prepared FlowDocument.
            this.Title = title;
            return this.Show(document);
        }

        /// <summary>
        /// Method used for opening an extended message box
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="extButton">Which button to show</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, ExtendedMessageBoxButton extButton)
        {
            // Recording the configuration name is what lets Closed tell, for example, YesNo from
            // OkCancel, since both show the same two buttons.
            this.currentButtonConfig = extButton.ToString();

            // This is the same button setup as the two-argument constructor; both switches need to
            // stay in step when a configuration is added.
            switch (extButton)
            {
                // With only firstBtn left visible, Closed skips the name comparison and returns
                // OK.
                case ExtendedMessageBoxButton.OK:
                    this.secondBtn.Visibility = Visibility.Collapsed;
                    this.thirdBtn.Visibility = Visibility.Collapsed;
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "OkButtonText");
                    break;
                // The localized generic captions are used; callers wanting their own captions use
                // the string or TextBlock overloads.
                case ExtendedMessageBoxButton.FirstSecond:
                    this.thirdBtn.Visibility = Visibility.Collapsed;
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "FirstButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "SecondButtonText");
                    break;
                // Cancel also covers closing the dialog without pressing a button.
                case ExtendedMessageBoxButton.OkCancel:
                    this.thirdBtn.Visibility = Visibility.Collapsed;
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "OkButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "CancelButtonText");
                    break;
                // The third button is hidden, so Cancel cannot be chosen, and closing without a
                // click counts as No.
                case ExtendedMessageBoxButton.YesNo:
                    this.thirdBtn.Visibility = Visibility.Collapsed;
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "YesButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "NoButtonText");
                    break;
                // All three buttons stay visible; Cancel covers thirdBtn as well as closing
                // without a click.
                case ExtendedMessageBoxButton.YesNoCancel:
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "YesButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "NoButtonText");
                    this.thirdBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "CancelButtonText");
                    break;
                // Closing without a click gives Cancel, which is outside the First, Second, Third
                // set.
                case ExtendedMessageBoxButton.FirstSecondThird:
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "FirstButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "SecondButtonText");
                    this.thirdBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "ThirdButtonText");
                    break;
                case ExtendedMessageBoxButton.CancelNoSave:
                    this.firstBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "OkButtonText");
                    this.secondBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "NoSaveButtonText");
                    this.thirdBtn.Content = UIResources.Get<string>("RALSAVIA.PresentationFramework", "CancelButtonText");
                    break;
            }

            // Without this flag, Show(FlowDocument) would collapse the buttons just configured.
            this.isButtonsConfigured = true;

            // Continues through the title setter and the text wrapper to Show(FlowDocument).
            return this.Show(message, title);
        }

        /// <summary>
        /// Method used for opening an extended message box
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="extButton">Which button to show</param>
        /// <param name="icon">Icon in the message box</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, ExtendedMessageBoxButton extButton, ExtendedMessageBoxImage icon)
        {
            // The icon is set first so PlayWarningSound, reached at the end of the chain, can see
            // it.
            this.MakeIconVisible(icon);

            // Button setup and display then proceed exactly as without an icon.
            return this.Show(message, title, extButton);
        }

        /// <summary>
        /// Method used for opening an extended message box with only one button
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="singleButtonText">Text on button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, string singleButtonText)
        {
            // A caller-supplied caption replaces the localized OK text. The configuration is
            // recorded as OK, and because secondBtn is collapsed Closed reports OK however the
            // window closes.
            this.firstBtn.Content = singleButtonText;
            this.secondBtn.Visibility = Visibility.Collapsed;
            this.thirdBtn.Visibility = Visibility.Collapsed;
            // Recorded for consistency; with secondBtn collapsed, Closed never compares it.
            this.currentButtonConfig = ExtendedMessageBoxButton.OK.ToString();
            this.isButtonsConfigured = true;

            return this.Show(message, title);
        }

        /// <summary>
        /// Method used for opening an extended message box with only one button
        /// </summary>
        /// <param name="document">Document to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="singleButtonText">Text on button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(FlowDocument document, string title, string singleButtonText)
        {
            // The single-caption setup is repeated for the FlowDocument form; the result is always
            // OK.
            this.firstBtn.Content = singleButtonText;
            this.secondBtn.Visibility = Visibility.Collapsed;
            this.thirdBtn.Visibility = Visibility.Collapsed;
            this.currentButtonConfig = ExtendedMessageBoxButton.OK.ToString();
            this.isButtonsConfigured = true;

            return this.Show(document, title);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="document">Document to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(FlowDocument document, string title, string leftButtonText, string rightButtonText)
        {
            // Two custom captions are recorded as FirstSecond: the left button gives First, the
            // right gives Second, and closing without a click gives Cancel.
            this.firstBtn.Content = leftButtonText;
            this.secondBtn.Content = rightButtonText;
            this.thirdBtn.Visibility = Visibility.Collapsed;
            this.currentButtonConfig = ExtendedMessageBoxButton.FirstSecond.ToString();
            this.isButtonsConfigured = true;

            return this.Show(document, title);
        }

        /// <summary>
        /// Method used for opening an extended message box with only one button
        /// </summary>
        /// <param name="document">Document to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="singleButtonText">Text on button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(FlowDocument document, string title, string singleButtonText, ExtendedMessageBoxImage icon)
        {
            // The icon is set before the buttons and before delegating, so the warning sound check
            // sees it.
            this.MakeIconVisible(icon);

            this.firstBtn.Content = singleButtonText;
            this.secondBtn.Visibility = Visibility.Collapsed;
            this.thirdBtn.Visibility = Visibility.Collapsed;
            this.currentButtonConfig = ExtendedMessageBoxButton.OK.ToString();
            this.isButtonsConfigured = true;

            return this.Show(document, title);
        }

        /// <summary>
        /// Method used for opening an extended message box with only one button
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="singleButtonText">Text on button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, string singleButtonText, ExtendedMessageBoxImage icon)
        {
            // Same single-button setup as the overload without an icon; only the icon and the
            // possible sound differ.
            this.MakeIconVisible(icon);

            this.firstBtn.Content = singleButtonText;
            this.secondBtn.Visibility = Visibility.Collapsed;
            this.thirdBtn.Visibility = Visibility.Collapsed;
            this.currentButtonConfig = ExtendedMessageBoxButton.OK.ToString();
            this.isButtonsConfigured = true;

            return this.Show(message, title);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, string leftButtonText, string rightButtonText)
        {
            // The custom texts still map to First and Second rather than Yes and No, whatever the
            // captions say.
            this.firstBtn.Content = leftButtonText;
            this.secondBtn.Content = rightButtonText;
            this.thirdBtn.Visibility = Visibility.Collapsed;
            this.currentButtonConfig = ExtendedMessageBoxButton.FirstSecond.ToString();
            this.isButtonsConfigured = true;

            return this.Show(message, title);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="middleButtonText">Button text for the middle button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, string leftButtonText, string middleButtonText, string rightButtonText)
        {
            // thirdBtn is already visible from the XAML, so only captions are set. The results are
            // First, Second, Third, or Cancel when the window is closed without a click.
            this.firstBtn.Content = leftButtonText;
            this.secondBtn.Content = middleButtonText;
            this.thirdBtn.Content = rightButtonText;

            this.currentButtonConfig = ExtendedMessageBoxButton.FirstSecondThird.ToString();
            this.isButtonsConfigured = true;

            return this.Show(message, title);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, string leftButtonText, string rightButtonText, ExtendedMessageBoxImage icon)
        {
            // The icon is made visible before the two-button setup that follows.
            this.MakeIconVisible(icon);

            return this.Show(message, title, leftButtonText, rightButtonText);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="middleButtonText">Button text for the middle button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, string leftButtonText, string middleButtonText, string rightButtonText, ExtendedMessageBoxImage icon)
        {
            // The icon is made visible before the three-button setup that follows.
            this.MakeIconVisible(icon);

            return this.Show(message, title, leftButtonText, middleButtonText, rightButtonText);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, TextBlock leftButtonText, TextBlock rightButtonText)
        {
            // TextBlock content lets callers pass formatted captions. Each TextBlock has to be a
            // separate instance not already placed in another element, because a WPF element can
            // have only one parent.
            this.thirdBtn.Visibility = Visibility.Collapsed;
            this.firstBtn.Content = leftButtonText;
            this.secondBtn.Content = rightButtonText;
            this.currentButtonConfig = ExtendedMessageBoxButton.FirstSecond.ToString();
            this.isButtonsConfigured = true;

            return this.Show(message, title);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="middleButtonText">Button text for the middle button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, TextBlock leftButtonText, TextBlock middleButtonText, TextBlock rightButtonText)
        {
            // The same three-button mapping as the string captions, with TextBlock content
            // instead.
            this.firstBtn.Content = leftButtonText;
            this.secondBtn.Content = middleButtonText;
            this.thirdBtn.Content = rightButtonText;

            this.currentButtonConfig = ExtendedMessageBoxButton.FirstSecondThird.ToString();
            this.isButtonsConfigured = true;

            return this.Show(message, title);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, TextBlock leftButtonText, TextBlock rightButtonText, ExtendedMessageBoxImage icon)
        {
            // The icon is set first, then the two-TextBlock setup applies.
            this.MakeIconVisible(icon);

            return this.Show(message, title, leftButtonText, rightButtonText);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="middleButtonText">Button text for the middle button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(string message, string title, TextBlock leftButtonText, TextBlock middleButtonText, TextBlock rightButtonText, ExtendedMessageBoxImage icon)
        {
            // The icon is set first, then the three-TextBlock setup applies.
            this.MakeIconVisible(icon);

            return this.Show(message, title, leftButtonText, middleButtonText, rightButtonText);
        }

        /// <summary>
        /// Method used for opening an extended message box
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message)
        {
            // An explicit parent replaces the owner picked in the constructor. WPF requires an
            // owner to be a window that has already been shown, and setting Owner to any other
            // window throws.
            this.Owner = parent;
            return this.Show(message);
        }

        /// <summary>
        /// Method used for opening an extended message box
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title)
        {
            // The owner is set, then the call follows the title and message path with default
            // buttons.
            this.Owner = parent;
            return this.Show(message, title);
        }

        /// <summary>
        /// Method used for opening an extended message box
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="extButton">Which button to show</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, ExtendedMessageBoxButton extButton)
        {
            // The owner is set, then the preset button configuration is applied.
            this.Owner = parent;
            return this.Show(message, title, extButton);
        }

        /// <summary>
        /// Method used for opening an extended message box
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="extButton">Which button to show</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, ExtendedMessageBoxButton extButton, ExtendedMessageBoxImage icon)
        {
            // The owner is set, then the icon and preset buttons are applied in that order.
            this.Owner = parent;
            return this.Show(message, title, extButton, icon);
        }

        /// <summary>
        /// Method used for opening an extended message box with only one button
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="singleButtonText">Text on button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, string singleButtonText)
        {
            // The owner is set, then a single custom-caption button is shown, which always reports
            // OK.
            this.Owner = parent;
            return this.Show(message, title, singleButtonText);
        }

        /// <summary>
        /// Method used for opening an extended message box with only one button
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="singleButtonText">Text on button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, string singleButtonText, ExtendedMessageBoxImage icon)
        {
            // The owner is set, then a single custom button with an icon is shown.
            this.Owner = parent;
            return this.Show(message, title, singleButtonText, icon);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, string leftButtonText, string rightButtonText)
        {
            // The owner is set, then two custom captions map to First and Second.
            this.Owner = parent;
            return this.Show(message, title, leftButtonText, rightButtonText);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="middleButtonText">Button text for the middle button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, string leftButtonText, string middleButtonText, string rightButtonText)
        {
            // The owner is set, then three custom captions map to First, Second and Third.
            this.Owner = parent;
            return this.Show(message, title, leftButtonText, middleButtonText, rightButtonText);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, string leftButtonText, string rightButtonText, ExtendedMessageBoxImage icon)
        {
            // The owner is set, then the icon and two custom captions are applied.
            this.Owner = parent;
            return this.Show(message, title, leftButtonText, rightButtonText, icon);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="middleButtonText">Button text for the middle button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, string leftButtonText, string middleButtonText, string rightButtonText, ExtendedMessageBoxImage icon)
        {
            // The owner is set, then the icon and three custom captions are applied.
            this.Owner = parent;
            return this.Show(message, title, leftButtonText, middleButtonText, rightButtonText, icon);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, TextBlock leftButtonText, TextBlock rightButtonText)
        {
            // The owner is set, then the two TextBlock captions are used.
            this.Owner = parent;
            return this.Show(message, title, leftButtonText, rightButtonText);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="middleButtonText">Button text for the middle button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, TextBlock leftButtonText, TextBlock middleButtonText, TextBlock rightButtonText)
        {
            // The owner is set, then the three TextBlock captions are used.
            this.Owner = parent;
            return this.Show(message, title, leftButtonText, middleButtonText, rightButtonText);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, TextBlock leftButtonText, TextBlock rightButtonText, ExtendedMessageBoxImage icon)
        {
            // The owner is set, then the icon and two TextBlock captions are used.
            this.Owner = parent;
            return this.Show(message, title, leftButtonText, rightButtonText, icon);
        }

        /// <summary>
        /// Method used for opening an extended message box with custom button text
        /// </summary>
        /// <param name="parent">The parent window</param>
        /// <param name="message">Message to show before user can interact with the GUI</param>
        /// <param name="title">Title for the message box</param>
        /// <param name="leftButtonText">Button text for the left button</param>
        /// <param name="middleButtonText">Button text for the middle button</param>
        /// <param name="rightButtonText">Button text for the right button</param>
        /// <param name="icon">The icon</param>
        /// <returns>Result of how the message box was closed</returns>
        public ExtendedMessageBoxResult Show(Window parent, string message, string title, TextBlock leftButtonText, TextBlock middleButtonText, TextBlock rightButtonText, ExtendedMessageBoxImage icon)
        {
            // The owner is set, then the icon and three TextBlock captions are used.
            this.Owner = parent;
            return this.Show(message, title, leftButtonText, middleButtonText, rightButtonText, icon);
        }

        /// <summary>
        /// The active window
        /// </summary>
        /// <returns>Window</returns>
        private Window ActiveWindow()
        {
            // Returns the first application window whose IsActive is true, or null when none is
            // active. Any exception during the enumeration, such as Application.Current being null
            // outside a WPF application, also yields null.
            try
            {
                foreach (Window w in Application.Current.Windows)
                {
                    if (w.IsActive)
                    {
                        return w;
                    }
                }
            }
            catch (Exception)
            {
                // Do nothing, just return null
            }

            return null;
        }

        /// <summary>
        /// Sets text background color.
        /// </summary>
        /// <param name="color">The color</param>
        public void SetTextBackgroundColor(Brush color)
        {
            // The window background and the document viewer both take the given brush.
            this.Background = color;
            this.richTextBox.Background = color;
        }

        /// <summary>
        /// Sets button background color.
        /// </summary>
        /// <param name="color">The color</param>
        public void SetButtonBackgroundColor(Brush color)
        {
            // All three buttons get the brush, including collapsed ones, so it still applies if
            // they become visible.
            this.firstBtn.Background = color;
            this.secondBtn.Background = color;
            this.thirdBtn.Background = color;
            return;
        }

        /// <summary>
        /// Gets or sets the automation id.
        /// </summary>
        public string AutomationId
        {
            get
            {
                // The value is stored as the WPF attached AutomationProperties.AutomationId on the
                // window, which UI automation clients use to find it.
                return AutomationProperties.GetAutomationId(this);
            }

            set
            {
                AutomationProperties.SetAutomationId(this, value);
            }
        }

        /// <summary>
        /// Makes the icon visible.
        /// </summary>
        /// <param name="icon">The icon</param>
        private void MakeIconVisible(ExtendedMessageBoxImage icon)
        {
            // Icon
            switch (icon)
            {
                // This only adds visibility and never hides anything. An icon made visible
                // earlier, for example by the two-argument constructor, stays visible, so two
                // different icons can both appear.
                case ExtendedMessageBoxImage.Error:
                    ErrorIcon.Visibility = Visibility.Visible;
                    break;
                case ExtendedMessageBoxImage.Information:
                    InformationIcon.Visibility = Visibility.Visible;
                    break;
                case ExtendedMessageBoxImage.Question:
                    QuestionIcon.Visibility = Visibility.Visible;
                    break;
                case ExtendedMessageBoxImage.Warning:
                    WarningIcon.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Plays the warning sound.
        /// </summary>
        private void PlayWarningSound()
        {
            // The exclamation sound plays only for Error or Warning; Information and Question stay
            // silent.
            if (this.ErrorIcon.Visibility == Visibility.Visible || this.WarningIcon.Visibility == Visibility.Visible)
            {
                SystemSounds.Exclamation.Play();
            }
        }

        /// <summary>
        /// Extendeds the message box closed.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event data</param>
        private void ExtendedMessageBox_Closed(object sender, EventArgs e)
        {
            // A visible secondBtn means a multi-button configuration. A collapsed one means a
            // single button, which always yields OK.
            if (this.secondBtn.Visibility == Visibility.Visible)
            {
                // currentButtonClick holds the Name of the button whose Click handler ran. It
                // stays empty when the window was closed some other way, such as the title bar
                // close.
                if (this.currentButtonConfig == ExtendedMessageBoxButton.FirstSecond.ToString() || this.currentButtonConfig == ExtendedMessageBoxButton.FirstSecondThird.ToString())
                {
                    if (this.currentButtonClick == this.firstBtn.Name)
                    {
                        this.currentResult = ExtendedMessageBoxResult.First;
                    }
                    else if (this.currentButtonClick == this.secondBtn.Name)
                    {
                        this.currentResult = ExtendedMessageBoxResult.Second;
                    }
                    else if (this.currentButtonClick == this.thirdBtn.Name)
                    {
                        this.currentResult = ExtendedMessageBoxResult.Third;
                    }
                    else
                    {
                        // Reached when the window is closed without any button, so it counts as
                        // Cancel.
                        this.currentResult = ExtendedMessageBoxResult.Cancel;
                    }
                }
                else if (this.currentButtonConfig == ExtendedMessageBoxButton.YesNo.ToString() || this.currentButtonConfig == ExtendedMessageBoxButton.YesNoCancel.ToString())
                {
                    if (this.currentButtonClick == this.firstBtn.Name)
                    {
                        this.currentResult = ExtendedMessageBoxResult.Yes;
                    }
                    else if (this.currentButtonClick == this.secondBtn.Name)
                    {
                        this.currentResult = ExtendedMessageBoxResult.No;
                    }
                    else if (this.currentButtonClick == string.Empty && this.currentButtonConfig != ExtendedMessageBoxButton.YesNoCancel.ToString())
                    {
                        // For YesNo, closing without a button counts as No; for YesNoCancel it
                        // falls through to Cancel below. For example, YesNo closed from the title
                        // bar has an empty click and config YesNo, which gives No.
                        this.currentResult = ExtendedMessageBoxResult.No;
                    }
                    else
                    {
                        // Reached for thirdBtn in YesNoCancel, or when YesNoCancel is closed
                        // without a click.
                        this.currentResult = ExtendedMessageBoxResult.Cancel;
                    }
                }
                else if (this.currentButtonConfig == ExtendedMessageBoxButton.OkCancel.ToString())
                {
                    // Any outcome other than firstBtn, including closing without a click, is
                    // Cancel.
                    this.currentResult = this.currentButtonClick == this.firstBtn.Name ? ExtendedMessageBoxResult.OK : ExtendedMessageBoxResult.Cancel;
                }
                else if (this.currentButtonConfig == ExtendedMessageBoxButton.CancelNoSave.ToString())
                {
                    // OK saves, No save gives No; Cancel or closing without a click leaves the
                    // answer Undefined.
                    this.currentResult = this.currentButtonClick == this.firstBtn.Name ? ExtendedMessageBoxResult.OK
                        : this.currentButtonClick == this.secondBtn.Name ? ExtendedMessageBoxResult.No : ExtendedMessageBoxResult.Undefined;
                }
            }
            else
            {
                // A single visible button always reports OK, even if the window was closed without
                // clicking it.
                this.currentResult = ExtendedMessageBoxResult.OK;
            }
        }

        /// <summary>
        /// Handles the Click event of the firstBtn control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void firstBtn_Click(object sender, RoutedEventArgs e)
        {
            // The sender's Name (firstBtn, secondBtn or thirdBtn from the XAML) is recorded before
            // Close, because Close raises Closed and the handler reads the name there.
            this.currentButtonClick = ((Button)sender).Name;
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the secondBtn control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void secondBtn_Click(object sender, RoutedEventArgs e)
        {
            // This records secondBtn's name before closing, which Closed maps to Second, No or
            // Cancel depending on the configuration.
            this.currentButtonClick = ((Button)sender).Name;
            this.Close();
        }

        private void thirdBtn_Click(object sender, RoutedEventArgs e)
        {
            // This records thirdBtn's name; Closed maps it to Third for FirstSecondThird and to
            // Cancel for YesNoCancel.
            this.currentButtonClick = ((Button)sender).Name;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public double MonitorDependentWidth
        {
            get
            {
                // Returns half the width that WindowHelper.GetScreenResolutionOfCurrentMonitor
                // reports for the monitor of the main window, for example 960 on a 1920-wide
                // screen. It is recomputed on every read.
                return WindowHelper.GetScreenResolutionOfCurrentMonitor(Application.Current.MainWindow).Width * 0.5;
            }
        }
    }
}
