/*
 * Shows a push button block with a toggle icon, two inputs, one output and a text marker that
 * appears while the button is persistent. The persistent flag is not stored here but on the
 * language item, read through its IPersistentOperator view. Setting the flag writes it through and
 * refreshes the marker, and every render refreshes the marker again. The constructors do not call
 * Initialize themselves, because it overrides the base method.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Obvavia.LanguageModel.Operators;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using SharpVectors.Converters;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    /// <summary>
    /// UI representation of a pushbutton operator
    /// </summary>
    internal class UIPushButton : UIOperatorWithDigitalState, IPersistent
    {
        /// <summary>
        /// Shared by all push buttons, so generated IDs run PushButton_0, PushButton_1 and onward.
        /// </summary>
        private static int counter;

        /// <summary>
        /// Initializes static members of the <see cref="UIPushButton"/> class. 
        /// Static constructor
        /// </summary>
        static UIPushButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIPushButton), new FrameworkPropertyMetadata(typeof(UIPushButton)));
        }

        /// <summary>
        /// Initializes a new instance of the UIPushButton class.
        /// Constructor
        /// </summary>
        /// <param name="type">The type.</param>
        public UIPushButton(ToolBoxItem type)
            : base(type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UIPushButton"/> class.
        /// </summary>
        /// <param name="deserializedOperator">
        /// The deserialized operator.
        /// </param>
        /// <param name="toolBoxItem">
        /// The tool box item.
        /// </param>
        public UIPushButton(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UIPushButton"/> class. 
        /// </summary>
        /// <param name="uiPushButton">
        /// The push button to copy.
        /// </param>
        public UIPushButton(UIPushButton uiPushButton)
            : base(uiPushButton)
        {

            // The flag lives on the language item, so it is copied through the setter; when the
            // value already matches, the setter returns without touching the marker.
            this.IsPersistent = uiPushButton.IsPersistent;
        }

        #region Properties

        /// <summary>
        /// Gets the Language Item
        /// </summary>
        public new IPersistentOperator LanguageItem
        {
            // Null when the base language item is missing or does not implement
            // IPersistentOperator; IsPersistent then reads false.
            get { return base.LanguageItem as IPersistentOperator; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pushbutton is persistent. When the pushbutton is persistent,
        /// the output emits true after clicked and emits false after clicked again
        /// </summary>
        public bool IsPersistent
        {
            get
            {
                return LanguageItem?.IsPersistent ?? false;
            }
            set
            {
                // Without a language item the value is dropped, yet the marker is still refreshed
                // and shows the unchanged false.
                if (LanguageItem != null)
                {
                    // An unchanged value returns early, so repeated sets cause no template lookup.
                    if (LanguageItem.IsPersistent == value)
                    {
                        return;
                    }

                    LanguageItem.IsPersistent = value;
                }

                this.ShowPersistenstState();
            }
        }

        #endregion

        /// <summary>
        /// Method responsible for updating the UI when persistent state changes
        /// </summary>
        protected void ShowPersistenstState()
        {
            // The marker is looked up by name in the applied template on every call; when no such
            // element is found, nothing changes.
            var persTextBlock = this.Template?.FindName("PersistantTextBlock", this) as System.Windows.Controls.TextBlock;
            if (persTextBlock != null)
            {
                if (this.IsPersistent)
                {
                    persTextBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden rather than Collapsed keeps the marker's layout space, so the block
                    // keeps its size when the flag toggles.
                    persTextBlock.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Initialize this class.
        /// </summary>
        protected override void Initialize()
        {
            SvgViewbox content;

            if (string.IsNullOrEmpty(this.ID))
            {
                this.ID = "PushButton_" + counter++;
            }

            this._maxOutputConnectors = 1;
            this._maxInputConnectors = 2;
            // Minimum equals maximum on each side, so the block always has exactly two inputs and
            // one output.
            this._minInputConnectors = 2;
            this._minOutputConnectors = 1;

            content = new SvgViewbox();
            content.Height = 20;
            content.Width = 20;
            content.Stretch = Stretch.Uniform;
            content.Source = new System.Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/PushButtonToggle.svg");
            this.Content = content;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Rerunning on each render shows a flag that was set before the template was applied,
            // at a time when the lookup still found nothing.
            this.ShowPersistenstState();
        }
    }
}
