/*
 * Emits an SDK Label after the header base class's nodes. An optional HorizontalContentAlignment
 * attribute is written first. When the item has a bind path, the label gets a nested TextBlock
 * whose Text is bound one-way to that path, with an optional StringFormat clause. Without a bind
 * path, the label is emitted with no content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ViewMaker.Core.Silverlight;
namespace ViewMaker.Core.Controls
{
    public class LabelViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            public const string StringFormat = "StringFormat";
            public const string HorizontalContentAlignment = "HorizontalContentAlignment";
        }
        
        public string StringFormat { get; set; }

        [ViewProperty("ItemsSource", "HorizontalAlignmentList")]
        [Display(Name = "Content HAlign", Description = "Horizontal Content Alignment", GroupName = "Layout")]
        [View(ViewControlType.ComboBox)]
        public LayoutHorizontalAlignment? HorizontalContentAlignment { get; set; }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern recognised by serializers and designers, so a
        /// null alignment is left out of stored settings.
        /// </summary>
        public virtual bool ShouldSerializeHorizontalContentAlignment()
        {
            return HorizontalContentAlignment.HasValue;
        }

        public LabelViewControl()
        {
            ControlType = ViewControlType.Label;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var xamls = base.CreateXaml(parent);

            var node = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "Label");

            if (HorizontalContentAlignment != null)
            {
                node.SetAttribute("HorizontalContentAlignment", HorizontalContentAlignment.ToString());
            }

            if (!String.IsNullOrEmpty(Item.BindPath))
            {
                var tb = node.AddElement("TextBlock");
                var bindingPath = Item.BindPath;
                // For example, BindPath "Total" with a format yields "Total, StringFormat="
                // followed by GetStringFormat's output.
                if (!String.IsNullOrEmpty(StringFormat))
                {
                    bindingPath += ", StringFormat=" + GetStringFormat(StringFormat);
                }
                SetBindingAttribute(tb, "Text", bindingPath, true);
            }
            ApplyBaseProperty(node);
            xamls.Add(node);

            return xamls;
        }
    }
}
