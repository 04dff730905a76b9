/*
 * Shows a sample-and-hold block with a fixed icon and a marker for the persistent flag kept on its
 * language item. Each constructor runs Initialize, which names unnamed blocks and sets the icon
 * but leaves the connector limits as the base class sets them. The flag is read and written
 * through the IPersistentOperator view of the language item. The marker is refreshed when the flag
 * changes and again on every render, while state updates during simulation leave the display as it
 * is.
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
    /// SampleAndHold
    /// </summary>
    public class UISampleAndHold : UIOperatorWithAnalogState, IPersistent
    {
        /// <summary>
        /// Counts across all sample-and-hold blocks, giving IDs SampleAndHold_0, SampleAndHold_1
        /// and so on.
        /// </summary>
        private static int _counter;

        /// <summary>
        /// Initializes static members of the <see cref="UISampleAndHold"/> class. 
        /// Static constructor
        /// </summary>
        static UISampleAndHold()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UISampleAndHold), new FrameworkPropertyMetadata(typeof(UISampleAndHold)));
        }

        #region CONSTRUCTORS
        /// <summary>
        /// Initializes a new instance of the <see cref="UISampleAndHold"/> class.
        /// </summary>
        /// <param name="type"> The type. </param>
        public UISampleAndHold(ToolBoxItem type)
            : base(type)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UISampleAndHold"/> class.
        /// </summary>
        /// <param name="deserializedOperator">The deserialized operator.</param>
        /// <param name="toolBoxItem">The tool box item.</param>
        public UISampleAndHold(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UISampleAndHold"/> class.
        /// </summary>
        /// <param name="uiSah">The uiSah.</param>
        public UISampleAndHold(UISampleAndHold uiSah)
            : base(uiSah)
        {
            // The flag is copied before Initialize runs; Initialize neither reads nor writes it,
            // so this order does not change the result.
            this.IsPersistent = uiSah.IsPersistent;
            this.Initialize();
        }
        #endregion //CONSTRUCTORS

        #region Properties

        /// <summary>
        /// The language item.
        /// </summary>
        public new IPersistentOperator LanguageItem
        {
            // Null when the base language item is missing or is not an IPersistentOperator, in
            // which case IsPersistent reads false.
            get { return base.LanguageItem as IPersistentOperator; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is persistent].
        /// </summary>
        public bool IsPersistent
        {
            get
            {
                return LanguageItem?.IsPersistent ?? false;
            }

            set
            {
                // With no language item the write is dropped, but the marker is still refreshed
                // and shows false.
                if (LanguageItem != null)
                {
                    // An unchanged value returns early, so the marker is not looked up again.
                    if (LanguageItem.IsPersistent == value)
                    {
                        return;
                    }

                    LanguageItem.IsPersistent = value;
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
            // The marker element is found by name in the current template on each call; if it is
            // absent, the call does nothing.
            var persTextBlock = this.Template?.FindName("PersistantTextBlock", this) as System.Windows.Controls.TextBlock;
            if (persTextBlock != null)
            {
                if (this.IsPersistent)
                {
                    persTextBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden keeps the marker's layout space, so the block does not resize when
                    // the flag changes.
                    persTextBlock.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Initialize this class.
        /// </summary>
        protected void Initialize()
        {
            SvgViewbox content;

            // Only a null or empty ID is replaced, so a block that already has an ID keeps it.
            if (string.IsNullOrEmpty(this.ID))
            {
                this.ID = "SampleAndHold_" + _counter++;
            }

            content = new SvgViewbox();
            content.Height = 30;
            content.Width = 30;
            content.Stretch = Stretch.Uniform;
            content.Source = new System.Uri(@"pack://application:,,,/RALSAVIA.Logic;component/Resources/SampleAndHold_v4.svg");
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
            // Refreshing on every render shows a flag that was set before the template existed,
            // when the marker lookup still failed.
            this.ShowPersistentState();
        }

        /// <summary>
        /// The on state updated.
        /// </summary>
        public override void OnStateUpdated()
        {
        }
    }
}
