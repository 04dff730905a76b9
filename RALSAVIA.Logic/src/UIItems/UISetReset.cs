/*
 * Shows a set-reset block with an icon, one output, no inputs and a marker for the persistent flag
 * held on its language item. Initialize overrides a base method and is not called by these
 * constructors; it names unnamed blocks, fixes the connector limits and sets the icon. The flag
 * goes through the IPersistentOperator view of the language item. Setting it writes through and
 * refreshes the marker, and each render refreshes the marker again. SetState is overridden with an
 * empty body, so graphical state changes leave the block as it is.
 */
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
    /// UI representation of a set-reset operator
    /// </summary>
    public class UISetReset : UIOperatorWithDigitalState, IPersistent
    {
        /// <summary>
        /// Shared by all set-reset blocks, so generated IDs run SetReset_0, SetReset_1 and onward.
        /// </summary>
        private static int counter;

        /// <summary>
        /// Initializes static members of the <see cref="UISetReset"/> class. 
        /// Static constructor
        /// </summary>
        static UISetReset()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UISetReset), new FrameworkPropertyMetadata(typeof(UISetReset)));
        }

        /// <summary>
        /// Initializes a new instance of the UISetReset class.
        /// Constructor
        /// </summary>
        /// <param name="type">The type.</param>
        public UISetReset(ToolBoxItem type)
            : base(type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UISetReset"/> class.
        /// </summary>
        /// <param name="deserializedOperator">The deserialized operator.</param>
        /// <param name="toolBoxItem">The tool box item.</param>
        public UISetReset(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
        }
        

        /// <summary>
        /// Initializes a new instance of the <see cref="UISetReset"/> class. 
        /// </summary>
        /// <param name="uisr">
        /// The uisr.
        /// </param>
        public UISetReset(UISetReset uisr)
            : base(uisr)
        {
            // The flag is copied through the setter onto this block's language item; if it already
            // matches, nothing is written and the marker is left alone.
            this.IsPersistent = uisr.IsPersistent;
        }

        #region Properties

        /// <summary>
        /// The language item.
        /// </summary>
        public new IPersistentOperator LanguageItem
        {
            // Null when the base language item is absent or does not implement
            // IPersistentOperator; IsPersistent then reads false.
            get { return base.LanguageItem as IPersistentOperator; }
        }

        /// <summary>
        /// Gets a value indicating whether is persistent.
        /// </summary>
        public bool IsPersistent
        {
            get
            {
                return this.LanguageItem?.IsPersistent ?? false;
            }
            set
            {
                // Without a language item the new value is lost, but the marker is still refreshed
                // and shows false.
                if (this.LanguageItem != null)
                {
                    // An unchanged value returns early, so there is no write and no template
                    // lookup.
                    if (this.LanguageItem.IsPersistent == value)
                    {
                        return;
                    }

                    this.LanguageItem.IsPersistent = value;
                }

                this.ShowPersistentState();
            }
        }
        #endregion

        /// <summary>
        /// The show persistent state.
        /// </summary>
        protected void ShowPersistentState()
        {
            // The marker is searched by name in the applied template on every call; when it is not
            // found, visibility is left untouched.
            var persTextBlock = this.Template?.FindName("PersistantTextBlock", this) as System.Windows.Controls.TextBlock;
            if (persTextBlock != null)
            {
                if (this.IsPersistent)
                {
                    persTextBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden keeps the marker's space in the layout, so toggling the flag does not
                    // resize the block.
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
                this.ID = "SetReset_" + counter++;
            }

            this._maxOutputConnectors = 1;
            // Minimum and maximum inputs are both zero, so no input connector is kept, and there
            // is always exactly one output.
            this._maxInputConnectors = 0;
            this._minInputConnectors = 0;
            this._minOutputConnectors = 1;

            content = new SvgViewbox();
            content.Height = 20;
            content.Width = 20;
            content.Stretch = Stretch.Uniform;
            content.Source = new System.Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/SETRESET_v3.svg");
            this.Content = content;
        }

        /// <summary>
        /// The on render.
        /// </summary>
        /// <param name="drawingContext">
        /// The drawing context.
        /// </param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Re-applies the marker on each render, which catches a flag that was set before the
            // template had been applied.
            this.ShowPersistentState();
        }

        /// <summary>
        /// The set state.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        public override void SetState(GraphicalState state)
        {
        }
    }
}
