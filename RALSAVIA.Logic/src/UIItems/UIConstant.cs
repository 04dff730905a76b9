/*
 * Renders a constant block, which has no inputs and one output, and keeps its state in step with a
 * constant item of the language model. OnStateUpdated pushes the state's unit and value out to
 * that item. SaveUniqueLanguageManagerItem reads the item's value and output unit back into the
 * state. Two dependency properties hold a text form of the value and whether the constant icon is
 * shown.
 */
namespace Ixrano.RALSAVIA.Logic.UIItems
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Obvavia.LanguageModel.Operators;
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
    using Ixrano.RALSAVIA.Logic.ToolBoxItems;
    using Ixrano.Units.Interface;

    /// <summary>
    /// Interaction logic for UIConstant.
    /// </summary>
    public class UIConstant : UIOperatorWithAnalogState
    {
        /// <summary>
        /// Dependency property for use with the ValuePresentation property.
        /// </summary>
        public static readonly DependencyProperty ValuePresentationProperty;
        /// <summary>
        /// Using a DependencyProperty as the backing store for ShowConstantImage.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty ShowConstantImageProperty;

        /// <summary>
        /// Initializes static members of the <see cref="UIConstant"/> class.
        /// </summary>
        static UIConstant()
        {
            // ValuePresentation defaults to an empty string and ShowConstantImage to false, and
            // neither has a change callback.
            ValuePresentationProperty = DependencyProperty.Register("ValuePresentation", typeof(string), typeof(UIConstant), new PropertyMetadata(string.Empty, null));
            ShowConstantImageProperty = DependencyProperty.Register("ShowConstantImage", typeof(bool), typeof(UIConstant), new PropertyMetadata(false, null));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIConstant), new FrameworkPropertyMetadata(typeof(UIConstant)));
        }

        /// <summary>
        /// Initializes a new instance of the UIConstant class with specified type of toolboxitem.
        /// </summary>
        /// <param name="type"> Specified toolboxitem type. </param>
        public UIConstant(ToolBoxItem type)
            : base(type)
        {
            this.Initialize();

            // Only a block created from the toolbox turns the image on; the deserializing and
            // copying constructors leave it at its default of false.
            this.ShowConstantImage = true;
        }

        /// <summary>
        /// Initializes a new instance of the UIConstant class with specified a ISOperator and a ToolBoxItem.
        /// </summary>
        /// <param name="deserializedOperator"> Specified ISOperator. </param>
        /// <param name="toolBoxItem"> Specified ToolBoxItem. </param>
        public UIConstant(ISOperator deserializedOperator, ToolBoxItem toolBoxItem)
            : base(deserializedOperator, toolBoxItem)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the UIConstant class with specified UIConstant.
        /// </summary>
        /// <param name="item"> Specified UIConstant. </param>
        public UIConstant(UIConstant item)
            : base(item)
        {
            this.Initialize();
        }

        /// <summary>
        /// Gets a language item for State with specified type IConstant.
        /// </summary>
        public new IConstant LanguageItem
        {
            // Hides the base LanguageItem; it gives null when the base item is not an IConstant,
            // which OnStateUpdated checks for.
            get { return base.LanguageItem as IConstant; }
        }

        /// <summary>
        /// Gets or sets a value presentation of state.
        /// </summary>
        public string ValuePresentation
        {
            get { return (string)this.GetValue(ValuePresentationProperty); }
            set { this.SetValue(ValuePresentationProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value whether to show constant image.
        /// </summary>
        public bool ShowConstantImage
        {
            get { return (bool)this.GetValue(ShowConstantImageProperty); }
            set { this.SetValue(ShowConstantImageProperty, value); }
        }

        /// <summary>
        /// Called when the State changes to update a language item with new value.
        /// </summary>
        public override void OnStateUpdated()
        {
            // There is nothing to update until the block is linked to a constant item.
            if (this.LanguageItem == null)
            {
                return;
            }

            // Send unit to language model item.
            this.LanguageItem.SetUnitForOutputConnector(this.InternalState.Unit);
            this.LanguageItem.Value = this.InternalState.State;
        }

        /// <summary>
        /// Updates a unique language manager item with the value and unit of state.
        /// </summary>
        /// <param name="uniqueItem"> Specified item. </param>
        public override void SaveUniqueLanguageManagerItem(Obvavia.Graph.IItem uniqueItem)
        {
            Obvavia.LanguageModel.Operators.IConstant constant = uniqueItem as Obvavia.LanguageModel.Operators.IConstant;

            // An item that is not an IConstant is ignored entirely, including the base save.
            if (constant != null)
            {
                // The base save runs before the state is read back. The read-back takes the unit
                // of output connector 0 and casts it to Ixrano.Units.Unit, so the constant must
                // already have at least one output connector.
                base.SaveUniqueLanguageManagerItem(uniqueItem);

                // Link state of uiconstant with constant in language model.
                this.InternalState.Update(constant.Value, (Ixrano.Units.Unit)constant.OutputConnectors[0].Unit, false);
            }
        }

        /// <summary>
        /// Initializes this instance with specified unit of measurement.
        /// </summary>
        protected void Initialize()
        {
            // Runs the base Initialize with a null argument before setting this block's own limits
            // and icon.
            this.Initialize(null);

            this._maxOutputConnectors = 1;
            // Zero inputs and exactly one output: a constant only supplies a value.
            this._maxInputConnectors = 0;
            this._minInputConnectors = 0;
            this._minOutputConnectors = 1;
            // The icon sits 5 to the right because of its left margin.
            var viewbox = new SharpVectors.Converters.SvgViewbox
            {
                Height = 20,
                Width = 20,
                Stretch = System.Windows.Media.Stretch.Uniform,
                Margin = new Thickness(5, 0, 0, 0),
                Source = new System.Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/CONSTANT_v3.svg"),
            };

            this.Content = viewbox;
        }

        /// <summary>
        /// Replaces the icon with the state's PresentationValue as 20-point black centred text.
        /// </summary>
        private void UpdateText()
        {
            Thickness padding = new Thickness(5, 0, 5, 0);

            // Right padding is always 5. On the left, values above 9 or below 0 get none and the
            // rest get 10, so 42 and -3 get 0 while 7 gets 10.
            if (this.InternalState.PresentationValue > 9 || this.InternalState.PresentationValue < 0)
            {
                padding = new Thickness(0, 0, 5, 0);
            }
            else if (this.InternalState.PresentationValue < 9 || this.InternalState.PresentationValue > 0)
            {
                padding = new Thickness(10, 0, 5, 0);
            }

            this.Content = new TextBlock() { Text = this.InternalState.PresentationValue.ToString(), Padding = padding, FontSize = 20, MaxWidth = 1000, HorizontalAlignment = System.Windows.HorizontalAlignment.Center, VerticalAlignment = System.Windows.VerticalAlignment.Center, Foreground = System.Windows.Media.Brushes.Black };
        }
    }
}
