/*
 * Builds the XAML for a control that lists items. The base class contributes its nodes first; then
 * an ItemsControl is added, wrapped in a ScrollViewer when requested, with ItemsSource bound to
 * the layout item's BindPath and an item template holding every child item's XAML. The width and
 * height queries answer for this control itself and otherwise pass the request to the parent
 * item's element.
 */
using System.Collections.Generic;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// アイテムを表示するコントロールです
    /// </summary>
    public class ItemsControlViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            /// <summary>
            /// The constant's text equals the name of the HasScrollViewer property below.
            /// </summary>
            public const string HasScrollViewer = "HasScrollViewer";
        }

        /// <summary>
        /// HasScrollViewer starts false, so the output is a bare ItemsControl until it is set.
        /// </summary>
        public ItemsControlViewControl()
        {
            ControlType = ViewControlType.ItemsControl;
            IsPanel = false;
            //default header to hidden.
            HeaderPosition = LayoutHeaderPosition.Hidden;
            ColumnSpan = 0;
        }

        /// <summary>
        /// スクロールビューアがある場合true
        /// </summary>
        public bool HasScrollViewer { get; set; }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var result = base.CreateXaml(parent);

            XamlNode root;
            XamlNode element;

            // With a scroll viewer, root is the outer ScrollViewer and element is the inner
            // ItemsControl. The binding and template go on element, but ApplyBaseProperty below
            // goes on root, so base properties land on the ScrollViewer.
            if (this.HasScrollViewer == true)
            {
                root = parent.CreateElement("ScrollViewer");
                element = root.AddElement("ItemsControl");
            }
            else
            {
                root = parent.CreateElement("ItemsControl");
                element = root;
            }

            SetBindingAttribute(element, "ItemsSource", this.Item.BindPath, true);

            if (this.Item.Children.Count > 0)
            {
                // The nodes of every child are appended in order to one StackPanel inside the
                // DataTemplate, so each list entry shows all children stacked.
                var sub = element.AddElement("ItemsControl.ItemTemplate").AddElement("DataTemplate").AddElement("StackPanel");
                foreach (var item in this.Item.Children)
                {
                    foreach (var n in item.CreateXaml(sub))
                    {
                        sub.AppendChild(n);
                    }
                }
            }

            this.ApplyBaseProperty(root);

            result.Add(root);
            return result;
        }

        /// <summary>
        /// Returns Width only when asked about this control. Any other control is passed to the
        /// parent item's element if it implements IItemPropProvider, so a query can climb the tree
        /// until an ancestor answers. The result is null when there is no parent or the parent's
        /// element is not a provider.
        /// </summary>
        public override int? GetItemWidth(ViewControl ctrl)
        {
            if (ctrl == this)
            {
                return this.Width;
            }
            else
            {
                if (this.Item.Parent != null)
                {
                    var item = this.Item.Parent.Element as IItemPropProvider;
                    if (item != null)
                    {
                        return item.GetItemWidth(ctrl);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetItemWidth, using Height.
        /// </summary>
        public override int? GetItemHeight(ViewControl ctrl)
        {
            if (ctrl == this)
            {
                return this.Height;
            }
            else
            {
                if (this.Item.Parent != null)
                {
                    var item = this.Item.Parent.Element as IItemPropProvider;
                    if (item != null)
                    {
                        return item.GetItemHeight(ctrl);
                    }
                }
            }
            return null;
        }
    }
}
