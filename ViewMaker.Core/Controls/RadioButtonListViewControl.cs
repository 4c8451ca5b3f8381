/*
 * Turns a ListBox into a radio button list. The base class emits the XAML nodes first. CreateXaml
 * then finds the ListBox node, turns off its tab stop and its default border, and adds an items
 * panel and an item container style. The container style wraps each item in a RadioButton that
 * takes no input and whose IsChecked follows the item's selection, so selection is still handled
 * by the ListBox. Orientation is taken from settings at construction and written onto the
 * StackPanel. ItemWidth and the font and colour values are added to the RadioButton only when they
 * are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace ViewMaker.Core.Controls
{
    public class RadioButtonListViewControl : ListBoxViewControl
    {
        /// <summary>
        /// Adds the names of the two layout properties to the inherited set of property names; new
        /// hides the inherited nested type of the same name.
        /// </summary>
        public new class Properties : ListViewControl.Properties
        {
            public const string ItemWidth = "ItemWidth";
            public const string Orientation = "Orientation";
        }

        [Display(Name = "Item Width", GroupName = "Layout")]
        public int? ItemWidth { get; set; }

        [ViewProperty("ItemsSource", "OrientationList")]
        [Display(GroupName = "Layout")]
        [View(ViewControlType.ComboBox)]
        public LayoutOrientation Orientation { get; set; }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern, so ItemWidth is written out only when it has
        /// a value; null means the radio buttons get no Width.
        /// </summary>
        public virtual Boolean ShouldSerializeItemWidth()
        {
            return ItemWidth.HasValue;
        }

        public RadioButtonListViewControl()
        {
            ControlType = ViewControlType.RadioButtonList;
            Orientation = ViewMakerSettings.Instance.DefaultRadioButtonOrientation;
        }

        /// <summary>
        /// The {0} slot receives the RadioButton attributes, and the doubled braces make
        /// string.Format emit a single-brace TemplateBinding. Hit testing and tab stop are off so
        /// clicks and focus reach the ListBoxItem, whose IsSelected drives the check mark.
        /// </summary>
        private const string controlTemplateResource =
@"
    <Style TargetType=""ListBoxItem"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"">
        <Setter Property=""Template"">
            <Setter.Value>
                <ControlTemplate TargetType=""ListBoxItem"">
                    <Grid Background=""Transparent"">
                    <RadioButton IsHitTestVisible=""False"" IsTabStop=""False"" IsChecked=""{{TemplateBinding IsSelected}}"" {0}>
                        <ContentPresenter></ContentPresenter>
                    </RadioButton>
                        </Grid>
                </ControlTemplate>
            </Setter.Value>
        </Setter>
    </Style>";
        /// <summary>
        /// {0} receives the Orientation attribute of the StackPanel that lays out the items.
        /// </summary>
        private const string itemTemplateResource =
@"
    <ItemsPanelTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"">
        <StackPanel {0}/>
    </ItemsPanelTemplate>";

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> items = base.CreateXaml(parent);

            // Only the first node named ListBox is changed; if the base produced none, the list is
            // returned unchanged.
            XamlNode node = items.FirstOrDefault(x => x.Name == "ListBox");

            if (node != null)
            {
                node.SetAttribute("IsTabStop", "False");

                // A BorderThickness supplied through AdditionalProperty is kept; otherwise the
                // border is removed.
                if (!AdditionalProperty.ContainsKey("BorderThickness"))
                {
                    node.SetAttribute("BorderThickness", "0");
                }

                // ItemWidth 80 gives Width="80"; a null ItemWidth gives an empty string.
                string width = ItemWidth != null ? "Width=\"" + ItemWidth.ToString() + "\"" : "";
                string orientation = "Orientation=\"" + Orientation.ToString() + "\"";

                var panelNode = node.AddElement("ListBox.ItemsPanel");

                // Starts with a space to separate it from the Width attribute, and each added
                // attribute ends with a space. With font size 12.5 and foreground Red the result
                // is ' FontSize="12.5" Foreground="Red" '. The invariant culture keeps the decimal
                // point a dot.
                string prop = " ";
                {
                    double? p = GetFontSize();
                    if (p != null)
                    {
                        prop += "FontSize=\"" + p.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\" ";
                    }
                }
                {
                    string p = GetForeground();
                    if (!string.IsNullOrEmpty(p))
                    {
                        prop += "Foreground=\"" + p + "\" ";
                    }
                }
                {
                    string p = GetBackground();
                    if (!string.IsNullOrEmpty(p))
                    {
                        prop += "Background=\"" + p + "\" ";
                    }
                }
                panelNode.InnerXml = string.Format(itemTemplateResource, orientation);

                var templateNode = node.AddElement("ListBox.ItemContainerStyle");
                // Width and the font and colour attributes land on every RadioButton through the
                // container style.
                templateNode.InnerXml = string.Format(controlTemplateResource, width + prop);
            }

            return items;
        }
    }
}
