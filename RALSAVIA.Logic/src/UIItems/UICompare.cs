/*
 * Renders a comparison block that takes exactly two inputs and gives one output. All three
 * constructors run Initialize after the base, so new, deserialized and copied blocks end with the
 * same limits. The icon is chosen from the block's Type, one for each of six comparisons.
 */
namespace Ixrano.RALSAVIA.Logic.UIItems
{
    using System;
    using System.Windows;
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
    using Ixrano.RALSAVIA.Logic.ToolBoxItems;

    /// <summary>
    /// Interaction logic for UICompare
    /// </summary>
    public class UICompare : UIOperator
    {
        /// <summary>
        /// Initializes static members of the <see cref="UICompare"/> class.
        /// </summary>
        static UICompare()
        {
            // Points the default style key at this type, so WPF looks up a style keyed to
            // UICompare.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UICompare), new FrameworkPropertyMetadata(typeof(UICompare)));
        }

        /// <summary>
        /// Initializes a new instance of the UICompare class with the specified type of toolboxitem.
        /// </summary>
        /// <param name="type"> Specified toolboxitem type. </param>
        public UICompare(ToolBoxItem type)
            : base(type)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the UICompare class with the specified a ISOperator and a ToolBoxItem.
        /// </summary>
        /// <param name="deserializedOperator"> Specified ISOperator. </param>
        /// <param name="toolBoxItem"> Specified ToolBoxItem. </param>
        public UICompare(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the UICompare class with specified UICompare.
        /// </summary>
        /// <param name="item"> Specified UICompare. </param>
        public UICompare(UICompare item)
            : base(item)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            this._maxOutputConnectors = 1;
            // Minimum and maximum inputs are both 2, so a compare block always has exactly two
            // operands.
            this._maxInputConnectors = 2;
            this._minInputConnectors = 2;
            this._minOutputConnectors = 1;
            var viewbox = new SharpVectors.Converters.SvgViewbox
            {
                Height = 20,
                Width = 20,
                Stretch = System.Windows.Media.Stretch.Uniform,
                Source = null,
            };

            // Each of the six compare types maps to its own icon; any other Type leaves Source
            // null and an empty viewbox.
            switch (this.Type)
            {
                case ItemType.GREATERTHAN:
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/GREATERTHAN_v3.svg");
                    break;
                case ItemType.GREATERTHANOREQUALTO:
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/GREATERTHANOREQUALTO_v3.svg");
                    break;
                case ItemType.LESSTHAN:
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/LESSTHAN.svg");
                    break;
                case ItemType.LESSTHANOREQUALTO:
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/LESSTHANOREQUALTO.svg");
                    break;
                case ItemType.NOTEQUALTO:
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/NOTEQUALTO_v3.svg");
                    break;
                case ItemType.EQUALTO:
                    viewbox.Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/EQUALTO_v3svg.svg");
                    break;
            }

            this.Content = viewbox;
        }
    }
}
