/*
 * Emits a ListBox for a list control. The list returned by base.CreateXaml is kept, and the
 * ListBox node is appended after it. The ListBox is bound to ItemsSource and the selected item,
 * optionally filled with fixed string items, and given a selection-changed behavior when a command
 * is named.
 */
using System;
using System.Collections.Generic;
using ViewMaker.Core.Utils;
using System.ComponentModel.DataAnnotations;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    public class ListBoxViewControl : ListViewControl
    {
        public ListBoxViewControl()
        {
            ControlType = ViewControlType.ListBox;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> list = base.CreateXaml(parent);

            XamlNode listBox = parent.CreateElement("ListBox");
            SetBindingAttribute(listBox, "ItemsSource", ItemsSource, true);
            BindSelectedItem(listBox);

            // Fixed items are written inside ListBox.Items as system:String elements from
            // mscorlib's System namespace, one per entry in Items.
            if (ItemsList.Count > 0)
            {
                XamlNode items = listBox.AddElement("ListBox.Items");

                foreach (string item in Items)
                {
                    var stringElement = items.CreateElement("system", "clr-namespace:System;assembly=mscorlib", "String");
                    XamlNode itemElement = items.AppendChild(stringElement);
                    itemElement.InnerText = item;
                }
            }

            if (!string.IsNullOrEmpty(SelectionChangedCommand))
            {
                AddBehavior(listBox, "SelectionChangedBehavior", SelectionChangedCommand);
            }

            // 基本プロパティ
            ApplyBaseProperty(listBox);

            list.Add(listBox);
            return list;
        }
    }
}
