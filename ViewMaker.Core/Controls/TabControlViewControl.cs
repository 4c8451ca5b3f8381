/*
 * Writes a layout item as an SDK TabControl with one TabItem per child, using the child's caption
 * as the tab header. Panel children are placed directly in their tab, and their alignment settings
 * are copied onto each node they produce. Other children are wrapped in a StackPanel. The whole
 * control's DataContext is bound to the item's path, so children bind relative to that object.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    public class TabControlViewControl : ControlViewControl
    {
        public class Properties : ControlViewControl.Properties
        {
            public const string TabStripPlacement = "TabStripPlacement";
        }

        public TabControlViewControl()
        {
            ControlType = ViewControlType.TabControl;
            IsPanel = true;
            // Marked as a panel that accepts children, with StreachAlign applied at construction.
            StreachAlign();
        }

        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "DockList")]
        public LayoutDock? TabStripPlacement { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public override bool CanAddChild
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Width and height are reported as not overridable for this control.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public override bool CanOverrideWidth
        {
            get
            {
                return false;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool CanOverrideHeight
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Vertical alignment is always serialized for this control, whatever its value.
        /// </summary>
        public override bool ShouldSerializeVerticalAlignment()
        {
            return true;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            // Unlike the header-based controls, no base output is collected, so the result holds
            // only this control.
            var control = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "TabControl");
            var items = control.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "TabControl.Items");

            control.AppendChild(items);

            foreach (var child in Item.Children)
            {
                var tabitem = items.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "TabItem");
                items.AppendChild(tabitem);
                tabitem.SetAttribute("Header", child.Caption);
                if (child.Element.IsPanel)
                {
                    foreach (var e in child.CreateXaml(tabitem))
                    {
                        // Alignment set on the child item is pushed onto its generated node,
                        // because the node sits directly in the TabItem with no wrapping panel.
                        if (child.Control.VerticalAlignment != null)
                        {
                            e.SetAttribute("VerticalAlignment", child.Control.VerticalAlignment.ToString());
                        }
                        if (child.Control.HorizontalAlignment != null)
                        {
                            e.SetAttribute("HorizontalAlignment", child.Control.HorizontalAlignment.ToString());
                        }
                        else
                        {
                            // With no horizontal alignment but a fixed width, Left is written so
                            // the child is placed at the left edge.
                            if (child.Control.Width != null)
                            {
                                e.SetAttribute("HorizontalAlignment", LayoutHorizontalAlignment.Left.ToString());
                            }
                        }
                        tabitem.AppendChild(e);
                    }
                }
                else
                {
                    // Non-panel children get a StackPanel as their container, and their nodes are
                    // appended into it.
                    var parentPanel = tabitem.AddElement("StackPanel");
                    foreach (var e in child.CreateXaml(parentPanel))
                    {
                        parentPanel.AppendChild(e);
                    }
                }
            }

            // Passed true, the same value ComboBoxViewControl passes for its ItemsSource binding.
            SetBindingAttribute(control, "DataContext", Item.BindPath, true);

            // Written only when set, using the enum name as the attribute value.
            if (TabStripPlacement != null)
            {
                control.SetAttribute("TabStripPlacement", TabStripPlacement.ToString());
            }

            ApplyBaseProperty(control);
            return new List<XamlNode> { control };
        }
    }
}
