/*
 * Renders an arithmetic block in the diagram and sets how many connectors it accepts. Each
 * constructor (new from the toolbox, deserialized from an operator, or copied from another block)
 * first calls the base, then runs Initialize. So all three end with the same limits, and the icon
 * is picked from the Type the base has set.
 */
namespace Ixrano.RALSAVIA.Logic.UIItems
{
    using System;
    using System.Windows;
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
    using Ixrano.RALSAVIA.Logic.ToolBoxItems;

    /// <summary>
    /// Interaction logic for UIArithmetic.
    /// </summary>
    public class UIArithmetic : UIOperator
    {
        /// <summary>
        /// Initializes static members of the <see cref="UIArithmetic"/> class.
        /// </summary>
        static UIArithmetic()
        {
            // Points the default style key at this type, so WPF looks up a style keyed to
            // UIArithmetic rather than the base class's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIArithmetic), new FrameworkPropertyMetadata(typeof(UIArithmetic)));
        }

        /// <summary>
        /// Initializes a new instance of the UIArithmetic class with specified type of toolboxitem.
        /// </summary>
        /// <param name="type"> Specified toolboxitem type. </param>
        public UIArithmetic(ToolBoxItem type)
            : base(type)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the UIArithmetic class with specified of an ISOperator and a ToolBoxItem.
        /// </summary>
        /// <param name="deserializedOperator"> Specified ISOperator. </param>
        /// <param name="toolBoxItem"> Specified ToolBoxItem. </param>
        public UIArithmetic(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the UIArithmetic class with specified UIArithmetic.
        /// </summary>
        /// <param name="item"> Specified UIArithmetic item. </param>
        public UIArithmetic(UIArithmetic item)
            : base(item)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            // An arithmetic block takes between 2 and 10 inputs and has exactly one output.
            this._maxOutputConnectors = 1;
            this._maxInputConnectors = 10;
            this._minInputConnectors = 2;
            this._minOutputConnectors = 1;
            var viewbox = new SharpVectors.Converters.SvgViewbox
            {
                Height = 20,
                Width = 20,
                Stretch = System.Windows.Media.Stretch.Uniform,
                Source = null,
            };

            // A Type other than the four listed leaves Source null, so the block shows an empty 20
            // by 20 viewbox.
            switch (this.Type)
            {
                case ItemType.ADD:
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/ADD_v3.svg");
                    break;
                case ItemType.SUBTRACT:
                    // The subtraction icon gets a box 24 high and 20 wide; Uniform stretch keeps
                    // its proportions.
                    viewbox.Height = 24;
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/SUBTRACT_v3.svg");
                    break;
                case ItemType.MULTIPLY:
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/MULTIPLY_v3.svg");
                    break;
                case ItemType.DIVIDE:
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/DIVIDE_v3.svg");
                    break;
            }

            this.Content = viewbox;
        }
    }
}
