/*
 * Emits one Silverlight SDK DataGridTextColumn element for a grid column. CreateXaml creates the
 * column node and writes IsReadOnly only when it is true. It then composes a binding string from
 * Item.BindPath plus optional StringFormat and TargetNullValue clauses. When TextAlignment is set,
 * it nests a display style and an editing style that each carry the alignment. ApplyBaseProperty
 * runs last, and the single node is returned in a list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using ViewMaker.Core.Silverlight;

namespace ViewMaker.Core.Controls
{
    public class DataGridTextColumnViewElement : DataGridColumnViewElement
    {
        /// <summary>
        /// Setting names for this column type; TextAlignment is also reused as the Setter property
        /// name in AddGridElementStyle.
        /// </summary>
        public class Properties : DataGridColumnViewElement.Properties
        {
            public const string StringFormat = "StringFormat";
            public const string IsEmptyAsNull = "IsEmptyAsNull";
            public const string TextAlignment = "TextAlignment";
        }

        public string StringFormat { get; set; }

        [DefaultValue(false)]
        public bool IsEmptyAsNull { get; set; }

        /// <summary>
        /// Nullable so that null means no alignment styles are emitted at all.
        /// </summary>
        [ViewProperty("ItemsSource", "HorizontalAlignmentList")]
        [View(ViewControlType.ComboBox)]
        [Display(Name = "Text Align", Description = "Text Alignment", GroupName = "Layout")]
        public LayoutHorizontalAlignment? TextAlignment { get; set; }
     
        public DataGridTextColumnViewElement()
        {
            ControlType = ViewControlType.DataGridTextColumn;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var xamls = new List<XamlNode>();

            var node = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "DataGridTextColumn");

            // Only a true value is written; false leaves the attribute off the element.
            if (IsReadOnly)
            {
                node.SetAttribute("IsReadOnly", IsReadOnly.ToString());
            }

            if (!String.IsNullOrEmpty(Item.BindPath))
            {
                var bindingPath = Item.BindPath;
                // Clauses are appended to the path text, and the format first goes through
                // GetStringFormat. With BindPath "Price", the result is "Price, StringFormat="
                // followed by that output.
                if (!String.IsNullOrEmpty(StringFormat))
                {
                    bindingPath += ", StringFormat=" + GetStringFormat(StringFormat);
                }

                // TargetNullValue='' shows a null source value as empty text, and in an editing
                // binding an empty entry is written back as null.
                if (IsEmptyAsNull)
                {
                    bindingPath += ", TargetNullValue=''";
                }

                SetBindingAttribute(node, "Binding", bindingPath, Item.IsOneWay);
            }
            else
            {
                // Without a bind path the column still gets a binding, to the placeholder path
                // "__dummy__".
                SetBindingAttribute(node, "Binding", "__dummy__", Item.IsOneWay);
            }

            // Two styles are needed because the column shows a TextBlock while viewing and a
            // TextBox while editing, and each must carry the alignment.
            if (TextAlignment != null)
            {
                AddGridElementStyle(node, "DataGridTextColumn.ElementStyle", "TextBlock");
                AddGridElementStyle(node, "DataGridTextColumn.EditingElementStyle", "TextBox");
            }

            ApplyBaseProperty(node);

            xamls.Add(node);

            return xamls;
        }

        /// <summary>
        /// Adds a property element named by type under the column, holding a Style for
        /// targetElement with one Setter that writes the current TextAlignment value. Callers
        /// invoke it only after checking that TextAlignment is not null.
        /// </summary>
        void AddGridElementStyle(XamlNode col, string type, string targetElement)
        {
            var node = col.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", type);
            col.AppendChild(node);
            var style = node.AddElement(StyleGroup);
            style.SetAttribute("TargetType", targetElement);
            var setter = style.AddElement("Setter");
            setter.SetAttribute("Property", DataGridTextColumnViewElement.Properties.TextAlignment);
            setter.SetAttribute("Value", TextAlignment.ToString());
        }
    }
}
