/*
 * The settings panel of an analogue switch: one box per data input holding the select value (data
 * point) that routes that input to the output, and a button that folds the panel back into the
 * switch's icon. Changes go to the switch's language item and can be undone as a project change.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic
{
    public class SwitchOperatorSettings : UserControl
    {
        private readonly Project _project;
        private readonly DesignerCanvas _parent;
        private readonly UISwitch _item;
        private readonly List<TextBox> _boxes = new List<TextBox>();

        public SwitchOperatorSettings(Project project, DesignerCanvas parent, UISwitch item)
        {
            _project = project;
            _parent = parent;
            _item = item;
            var panel = new StackPanel { Background = System.Windows.Media.Brushes.White, Margin = new Thickness(4) };
            List<int> dataPoints = item.DataPoints ?? new List<int>();
            // One box per data input (the inputs after s and d); a newly added input starts empty.
            for (int i = 0; i < item.InputConnectors.Count - 2; i++)
            {
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                row.Children.Add(new TextBlock { Text = (i + 1).ToString(CultureInfo.InvariantCulture) + ":", Width = 24 });
                var box = new TextBox { Text = i < dataPoints.Count ? dataPoints[i].ToString(CultureInfo.InvariantCulture) : string.Empty, MinWidth = 60 };
                box.LostKeyboardFocus += (s, e) => StoreDataPoints();
                _boxes.Add(box);
                row.Children.Add(box);
                panel.Children.Add(row);
            }

            var close = new Button { Content = "OK", Margin = new Thickness(0, 4, 0, 0) };
            close.Click += (s, e) =>
            {
                StoreDataPoints();
                _item.IsExpanded = false;
            };
            panel.Children.Add(close);
            Content = panel;
        }

        /// <summary>Writes the boxes that hold a whole number back as the switch's data points.</summary>
        private void StoreDataPoints()
        {
            var dataPoints = new List<int>(_item.DataPoints ?? new List<int>());
            // Points of removed data inputs are dropped; a filled box of an added input appends its point.
            bool changed = dataPoints.Count > _boxes.Count;
            if (changed)
            {
                dataPoints.RemoveRange(_boxes.Count, dataPoints.Count - _boxes.Count);
            }

            for (int i = 0; i < _boxes.Count && i <= dataPoints.Count; i++)
            {
                if (int.TryParse(_boxes[i].Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) && (i == dataPoints.Count || value != dataPoints[i]))
                {
                    if (i == dataPoints.Count)
                    {
                        dataPoints.Add(value);
                    }
                    else
                    {
                        dataPoints[i] = value;
                    }

                    changed = true;
                }
            }

            if (changed)
            {
                _item.DataPoints = dataPoints;
                _project.HasUnsavedChanges = true;
                _project.ValidateProject();
                _parent?.SchemaChanged(Interface.Operation.Update, _item);
            }
        }
    }
}
