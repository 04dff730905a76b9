/*
 * Renders the unit-conversion block, which has exactly one input and one output and shows a text
 * arrow instead of an SVG icon. All three constructors run Initialize after the base, so new,
 * deserialized and copied blocks get the same limits and look.
 */
namespace Ixrano.RALSAVIA.Logic.UIItems
{
    using System.Windows;
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
    using Ixrano.RALSAVIA.Logic.ToolBoxItems;

    /// <summary>
    /// Interaction logic for UIConversion.
    /// </summary>
    internal class UIConversion : UIOperator
    {
        /// <summary>
        /// Initializes static members of the <see cref="UIConversion"/> class.
        /// </summary>
        static UIConversion()
        {
            // Points the default style key at this type, so WPF looks up a style keyed to
            // UIConversion.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIConversion), new FrameworkPropertyMetadata(typeof(UIConversion)));
        }

        /// <summary>
        /// Initializes a new instance of the UIConversion class with specified type of TooBoxItem.
        /// </summary>
        /// <param name="type"> Specified ToolBoxItem type. </param>
        public UIConversion(ToolBoxItem type)
            : base(type)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the UIConversion class with specified a ISOperator and a ToolBoxItem.
        /// </summary>
        /// <param name="deserializedOperator"> Specified ISOperator. </param>
        /// <param name="toolBoxItem"> Specified ToolBoxItem. </param>
        public UIConversion(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the UIConversion class with specified UIConversion.
        /// </summary>
        /// <param name="item"> Specified UIConversion. </param>
        public UIConversion(UIConversion item)
            : base(item)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            this._maxOutputConnectors = 1;
            // A minimum and maximum of 1 fix the block at a single input, matching its single
            // output.
            this._maxInputConnectors = 1;
            this._minInputConnectors = 1;
            this._minOutputConnectors = 1;

            // The content is a TextBlock showing -> in 20-point black text with 5 padding on every
            // side, centred in the block.
            this.Content = new System.Windows.Controls.TextBlock() { Text = "->", Padding = new Thickness(5, 5, 5, 5), FontSize = 20, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Center, Foreground = System.Windows.Media.Brushes.Black };
        }
    }
}
