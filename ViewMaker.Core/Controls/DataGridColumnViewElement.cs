/*
 * Base for view elements that become DataGrid column nodes in generated XAML: the constructor
 * marks each instance as a data grid item, and ApplyBaseProperty writes the column's name, header,
 * width and read-only flag, then any extra attributes, onto the XamlNode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// DataGridColumn基準クラス
    /// </summary>
    public abstract class DataGridColumnViewElement : ViewElement
    {
        public DataGridColumnViewElement()
        {
            // Every derived column element gets this flag through the base constructor.
            IsDataGridItem = true;
        }

        private int? _width;
        [Display(GroupName="Layout")]
        public int? Width
        {
            get { return _width; }
            set
            {
                // The change notification is raised only when the value really differs, so
                // assigning the same width again is silent.
                if (_width != value)
                {
                    _width = value;
                    OnPropertyChanged("Width");
                }
            }
        }

        [DefaultValue(false)]
        public virtual Boolean IsReadOnly { get; set; }

        protected override void ApplyBaseProperty(XamlNode node)
        {
            // Name goes into the XAML namespace (x:Name) and is skipped for whitespace-only text,
            // while Header is skipped only for null or empty captions, so a caption of spaces is
            // still written.
            if (!String.IsNullOrWhiteSpace(Item.Name)) node.SetAttribute("Name", "http://schemas.microsoft.com/winfx/2006/xaml", Item.Name);
            if (!String.IsNullOrEmpty(Item.Caption)) node.SetAttribute("Header", Item.Caption);
            if (Width != null) node.SetAttribute("Width", Width.ToString());
            // The flag is written only when true, so the default false leaves no attribute;
            // AdditionalProperty entries are applied after all the fixed attributes.
            if (IsReadOnly) node.SetAttribute("IsReadOnly", IsReadOnly.ToString());
            foreach(var kv in AdditionalProperty)
            {
                node.SetAttribute(kv.Key, kv.Value);
            }
        }

        internal override void CopyFrom(ViewElement source)
        {
        }

        new public class Properties : ViewElement.Properties
        {
            public const string Width = "Width";
            public const string IsReadOnly = "IsReadOnly";
        }
    }
}
