/*
 * Describes a date picker field and writes it as a Silverlight SDK DatePicker whose SelectedDate
 * is bound to the item's path. An optional display format is written only when one is set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    public class DatePickerViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            public const string SelectedDateFormat = "SelectedDateFormat";
        }

        public DatePickerViewControl()
        {
            ControlType = ViewControlType.DatePicker;
        }

        /// <summary>
        /// Edited in the designer as a combo box whose choices come from SelectedDateFormatList.
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "SelectedDateFormatList")]
        public string SelectedDateFormat { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public string[] SelectedDateFormatList
        {
            get
            {
                // A new array is returned on each read, and these two names are the only choices
                // offered.
                return new[] {
                    "Short",
                    "Long"
                };
            }
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var results = base.CreateXaml(parent);
            var node = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "DatePicker");
            SetBindingAttribute(node, "SelectedDate", Item.BindPath, Item.IsOneWay);
            // Null or empty leaves the attribute out, so the DatePicker keeps its own default
            // format.
            if (!string.IsNullOrEmpty(SelectedDateFormat))
            {
                node.SetAttribute("SelectedDateFormat", SelectedDateFormat);
            }
            ApplyBaseProperty(node);
            results.Add(node);
            return results;
        }
    }
}
