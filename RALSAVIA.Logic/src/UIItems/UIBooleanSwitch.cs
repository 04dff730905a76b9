/*
 * Renders the boolean switch block with a fixed icon, exactly three inputs and one output. Every
 * constructor runs Initialize after the base, which sets these limits and shows the icon. When
 * exactly three input connectors already exist, it also labels them by position.
 */
namespace Ixrano.RALSAVIA.Logic.UIItems
{
    using System;
    using System.Windows;
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
    using Ixrano.RALSAVIA.Logic.ToolBoxItems;

    /// <summary>
    /// Interaction logic for UIBooleanSwitch.
    /// </summary>
    internal class UIBooleanSwitch : UIOperator
    {
        /// <summary>
        /// Initializes static members of the <see cref="UIBooleanSwitch"/> class.
        /// </summary>
        static UIBooleanSwitch()
        {
            // Points the default style key at this type, so WPF looks up a style keyed to
            // UIBooleanSwitch.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIBooleanSwitch), new FrameworkPropertyMetadata(typeof(UIBooleanSwitch)));
        }

        /// <summary>
        /// Initializes a new instance of the UIBooleanSwitch class with specified a ISOperator and a ToolBoxItem.
        /// </summary>
        /// <param name="deserializedOperator"> Specified a ISOperator. </param>
        /// <param name="toolBoxItem"> Specified a ToolBoxItem. </param>
        public UIBooleanSwitch(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the UIBooleanSwitch class with specified type of toolboxitem.
        /// </summary>
        /// <param name="type"> Specified toolboxitem type. </param>
        public UIBooleanSwitch(ToolBoxItem type)
            : base(type)
        {
            this.Initialize();
        }
        
        /// <summary>
        /// Initializes a new instance of the UIBooleanSwitch class with specified UIBooleanSwitch.
        /// </summary>
        /// <param name="uiBooleanSwitch"> Specified UIBooleanSwitch. </param>
        public UIBooleanSwitch(UIBooleanSwitch uiBooleanSwitch)
            : base(uiBooleanSwitch)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            // Minimum and maximum are both 3, fixing the input count; the output count is fixed at
            // 1 the same way.
            this._minInputConnectors = 3;
            this._maxInputConnectors = 3;
            this._minOutputConnectors = 1;
            this._maxOutputConnectors = 1;
            var viewbox = new SharpVectors.Converters.SvgViewbox
            {
                Height = 30,
                Width = 30,
                Stretch = System.Windows.Media.Stretch.Uniform,
                Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/BooleanSwitch_v2.svg"),
            };



            this.Content = viewbox;


            // Labels are applied only when there are exactly three inputs; with any other count
            // the connectors keep the names they had.
            if (this.InputConnectors.Count == 3)
            {
                foreach (Connector item in this.InputConnectors)
                {
                    item.ShowNamePresentation = true;
                    // The label follows the position GetIndexOfConnector reports: index 0 is shown
                    // as s, index 1 as T and index 2 as F.
                    switch (this.GetIndexOfConnector(item))
                    {
                        case 0:
                            item.NamePresentation = "s";
                            break;
                        case 1:
                            item.NamePresentation = "T";
                            break;
                        case 2:
                            item.NamePresentation = "F";
                            break;

                        default:
                            item.NamePresentation = string.Empty;
                            break;
                    }
                }
            }
        }
    }
}
