/*
 * Draws a toggle operator as a 20 by 20 SVG icon with exactly one input and one output connector.
 * It shows or hides a template text block according to whether the underlying language operator is
 * persistent. The persistence flag is stored only on the language item, which is reached by
 * recasting the base LanguageItem to IPersistentOperator. The setter writes the flag through and
 * then refreshes the marker. OnRender refreshes the marker on every render pass, so the marker
 * follows the flag once the template exists.
 */
using Obvavia.LanguageModel.Operators;
using System;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Obvavia.Graph;
using SharpVectors.Converters;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    /// <summary>
    /// UI representation for a toggle.
    /// </summary>
    class UIToggle : UIOperatorWithDigitalState, IPersistent 
    {
        static UIToggle()
        {
          DefaultStyleKeyProperty.OverrideMetadata(typeof(UIToggle), new FrameworkPropertyMetadata(typeof(UIToggle)));    
        }

        public UIToggle(ToolBoxItem type)
         : base(type)
        {
        }

        public UIToggle(Infrastructure.Serialize.Project.Model.Interface.ISOperator deserializedOperator, ToolBoxItem toolBoxItem) 
            : base(deserializedOperator, toolBoxItem)
        {
        }
        
        /// <summary>
        /// Copy initializer
        /// </summary>
        /// <param name="uiToggle"> the ui toggle to copy </param>
        public UIToggle(UIToggle uiToggle)
            : base(uiToggle)
        {            
            // Copying goes through the setter, so the copy's language item is written only when
            // its value differs, and the marker is refreshed only in that case or when there is no
            // language item.
            this.IsPersistent = uiToggle.IsPersistent;           
        }

        /// <summary>
        /// Hides the base LanguageItem with a typed view that is null when the base item is not an
        /// IPersistentOperator; every reader below guards for that.
        /// </summary>
        public new IPersistentOperator LanguageItem
        {
            get { return base.LanguageItem as IPersistentOperator; }
        }

        public bool IsPersistent 
        {
            get 
            {
                // Reads false when there is no persistent language item.
                return LanguageItem?.IsPersistent ?? false;
            }
            set
            {
                // With no language item the value is dropped but the marker is still refreshed;
                // with an unchanged value the setter returns early without a redraw.
                if (LanguageItem != null)
                {
                    if (LanguageItem.IsPersistent != value)
                    {
                        LanguageItem.IsPersistent = value;                       
                    }
                    else
                    {
                        return;
                    }                    
                }
                this.ShowPersistentState();
            }
        }




        protected void ShowPersistentState()
        {
            // The lookup is by element name, so nothing changes if the template has no TextBlock
            // named PersistantTextBlock or is not applied yet.
            TextBlock textBlock = Template?.FindName("PersistantTextBlock", this) as TextBlock;
            if (textBlock != null)
            {
                if (IsPersistent)
                {
                    textBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    textBlock.Visibility = Visibility.Collapsed;
                }
            }
        }



        /// <summary>
        /// Shared by all toggles, so generated IDs run Toggle_0, Toggle_1 and so on in creation
        /// order and never reset.
        /// </summary>
        static int _counter = 0;
        static string _presentationName = "";
        protected override void Initialize()
        {
            // A toggle that already carries an ID keeps it; only unnamed ones take the next
            // counter value, e.g. counter 3 gives Toggle_3 and becomes 4.
            if (string.IsNullOrEmpty(ID))
            {
                ID = "Toggle_" + _counter++;
            }

            base.Initialize();
            // Limits are set after base.Initialize, pinning the toggle to exactly one input and
            // one output.
            _maxOutputConnectors = 1;
            _maxInputConnectors = 1;
            _minInputConnectors = 1;
            _minOutputConnectors = 1;

            SvgViewbox contentSVG = new SvgViewbox();
            contentSVG.Height = 20;
            contentSVG.Width = 20;
            contentSVG.Stretch = Stretch.Uniform;
            contentSVG.Source = new Uri("pack://application:,,,/RALSAVIA.Logic;component/Resources/TOGGLE_v3.svg");
            this.Content = contentSVG;
        }
  

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Runs on every render, so a persistence value set before the template was applied
            // still shows once the template exists.
            this.ShowPersistentState();
        }

        public override void SetState(GraphicalState state)
        {
        }

        public override void SaveUniqueLanguageManagerItem(IItem uniqueItem)
        {
            base.SaveUniqueLanguageManagerItem(uniqueItem);
            // _presentationName is static, so the most recently saved toggle sets it for all
            // toggles.
            _presentationName = "T" + this.OutputId;
        }

    }

}
