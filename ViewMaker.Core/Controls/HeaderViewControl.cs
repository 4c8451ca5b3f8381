/*
 * Gives labelled controls a header by resolving header settings and emitting them as a Silverlight
 * SDK Label node. Each Get method returns the control's own value when it is set. Otherwise it
 * asks the parent element, if that element implements IHeaderPropProvider, and passes the original
 * control along, so a panel can supply defaults for its children. ActualHeaderPosition resolves a
 * Default position from a parent panel, and CreateXaml uses it to decide whether a label is
 * produced at all. The ShouldSerialize methods keep unset values out of saved XML, and CopyFrom
 * carries header settings over from another element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;

namespace ViewMaker.Core.Controls
{
    public abstract class HeaderViewControl : ControlViewControl, IHeaderPropProvider
    {
        /// <summary>
        /// Property-name constants for the header settings, added to the names inherited from the
        /// base Properties classes.
        /// </summary>
        public class Properties : ControlViewControl.Properties
        {
            public const string HeaderPosition = "HeaderPosition";
            public const string HeaderHeight = "HeaderHeight";
            public const string HeaderWidth = "HeaderWidth";
            public const string HeaderHorizontalContentAlignment = "HeaderHorizontalContentAlignment";
            public const string HeaderVerticalAlignment = "HeaderVerticalAlignment";
            public const string HeaderFontSize = "HeaderFontSize";
            public const string HeaderForeground = "HeaderForeground";
            public const string HeaderBackground = "HeaderBackground";
        }

        /// <summary>
        /// Left at Default, the position is taken from the parent panel; see ActualHeaderPosition.
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [System.ComponentModel.DataAnnotations.Display(Name="Header Position", GroupName = "Layout")]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "HeaderPositionList")]
        public LayoutHeaderPosition HeaderPosition { get; set; }

        /// <summary>
        /// Null means inherit: GetHeaderWidth then asks the parent provider, and the same holds for
        /// HeaderHeight below.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name="Header Width", GroupName = "Layout")]
        public int? HeaderWidth { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Header Height", GroupName = "Layout")]
        public int? HeaderHeight { get; set; }

        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "HorizontalAlignmentList")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Header HAlign", Description = "Header Horizontal Alignment", GroupName = "Layout")]
        [View(ViewControlType.ComboBox)]
        public LayoutHorizontalAlignment? HeaderHorizontalContentAlignment { get; set; }

        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "VerticalAlignmentList")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Header VAlign", Description = "Header Vertical Alignment", GroupName = "Layout")]
        public LayoutVerticalAlignment? HeaderVerticalAlignment { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Header FontSize", GroupName = "Style")]
        public double? HeaderFontSize { get; set; }

        /// <summary>
        /// Editable combo box, so either a name from ColorList or any typed value is accepted; an
        /// empty string counts as unset in GetHeaderForeground.
        /// </summary>
        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Header Foreground", GroupName = "Style")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "ColorList")]
        public string HeaderForeground { get; set; }

        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        [System.ComponentModel.DataAnnotations.Display(Name = "Header Background", GroupName = "Style")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "ColorList")]
        public string HeaderBackground { get; set; }



        /// <summary>
        /// Effective header position, computed on each read, not saved to XML and hidden from the
        /// property editor.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public LayoutHeaderPosition ActualHeaderPosition
        {
            get 
            {
                // An explicit position wins; Default falls through to a parent PanelViewControl's
                // HeaderPosition, and to Left when there is no panel parent.
                if (HeaderPosition != LayoutHeaderPosition.Default)
                    return HeaderPosition;                
                if (Item.Parent != null && Item.Parent.Element is PanelViewControl)
                    return ((PanelViewControl)Item.Parent.Element).HeaderPosition;
                return LayoutHeaderPosition.Left;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public bool IsComposite
        {
            get 
            {
                // True for Left and Top, where the header sits beside or above the control; Hidden
                // and any other value give false.
                return ActualHeaderPosition == LayoutHeaderPosition.Left || ActualHeaderPosition == LayoutHeaderPosition.Top;
            }
        }

        #region IXmlSerializable

        /// <summary>
        /// ShouldSerialize hook: the width is written only when set, so a loaded control keeps it
        /// null and goes on inheriting.
        /// </summary>
        public virtual bool ShouldSerializeHeaderWidth()
        {
            return HeaderWidth != null;
        }        

        public virtual bool ShouldSerializeHeaderHorizontalContentAlignment()
        {
            return HeaderHorizontalContentAlignment != null;
        }

        /// <summary>
        /// Always true, so the vertical alignment is written even when it still holds the Center
        /// default set in the constructor.
        /// </summary>
        public virtual bool ShouldSerializeHeaderVerticalAlignment()
        {
            return true;
        }

        public virtual bool ShouldSerializeHeaderFontSize()
        {
            return HeaderFontSize != null;
        }

        #endregion

        /// <summary>
        /// Header labels default to vertical centring and the control to a single grid column.
        /// </summary>
        public HeaderViewControl()
        {
            HeaderVerticalAlignment = LayoutVerticalAlignment.Center;
            ColumnSpan = 1;
        }

        /// <summary>
        /// Returns a list holding the header label, or an empty list when the resolved position is
        /// Hidden; every label setting goes through the Get methods, so panel-level defaults apply.
        /// </summary>
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var list = new List<XamlNode>();
            if (ActualHeaderPosition != LayoutHeaderPosition.Hidden)
            {
                var label = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "Label");
 
                label.InnerText = Item.Caption;
                if (!string.IsNullOrEmpty(IsVisibile))
                {
                    // The label shares the control's visibility binding, so hiding the control
                    // hides its header too.
                    SetBindingAttribute(label, "Visibility", IsVisibile + ", Converter={StaticResource BooleanToVisibilityConverter}");
                }

                // Target points the label at the named control through an element binding, and
                // only when both a name and a caption exist.
                if (!string.IsNullOrEmpty(Item.Name) && !string.IsNullOrEmpty(Item.Caption))
                    label.SetAttribute("Target", "{Binding ElementName=" + Item.Name + "}");
                
                // Example: HeaderWidth null here and 120 returned by the parent provider gives
                // Width="120"; null all the way up leaves the attribute off.
                var width = GetHeaderWidth(this);
                if(width != null)
                    label.SetAttribute("Width", width.ToString());

                var height = GetHeaderHeight(this);
                if (height != null)
                    label.SetAttribute("Height", height.ToString());

                var hAlign = GetHeaderHorizontalContentAlignment(this);
                // Written as the enum member's name.
                if (hAlign != null)
                    label.SetAttribute("HorizontalContentAlignment", hAlign.ToString());

                var headerFontSize = GetHeaderFontSize(this);
                if (headerFontSize != null)
                    label.SetAttribute("FontSize", headerFontSize.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));

                var headerForeground = GetHeaderForeground(this);
                if (!string.IsNullOrEmpty(headerForeground))
                    label.SetAttribute("Foreground", headerForeground);

                var headerBackground = GetHeaderBackground(this);
                if (!string.IsNullOrEmpty(headerBackground))
                    label.SetAttribute("Background", headerBackground);
                                
                list.Add(label);
            }
            return list;
        }

        /// <summary>
        /// Runs the base copy first. Nullable width, height and alignments overwrite only when the
        /// source has a value, so the target keeps its own otherwise; position, font size and
        /// colours are copied as they stand, nulls included.
        /// </summary>
        internal override void CopyFrom(ViewElement source)
        {
            base.CopyFrom(source);
            var c = source as HeaderViewControl;
            if (c != null)
            {                
                HeaderPosition = c.HeaderPosition;
                if (c.HeaderWidth != null)
                    HeaderWidth = c.HeaderWidth;
                if (c.HeaderHeight != null)
                    HeaderHeight = c.HeaderHeight;
                if (c.HeaderHorizontalContentAlignment != null)
                    HeaderHorizontalContentAlignment = c.HeaderHorizontalContentAlignment;
                if (c.HeaderVerticalAlignment != null) 
                    HeaderVerticalAlignment = c.HeaderVerticalAlignment;
                HeaderFontSize = c.HeaderFontSize;
                HeaderForeground = c.HeaderForeground;
                HeaderBackground = c.HeaderBackground;
            }
        }

        /// <summary>
        /// Own value first, then the parent's IHeaderPropProvider with the same ctrl, else null;
        /// the Get methods below follow the same chain.
        /// </summary>
        public virtual LayoutHorizontalAlignment? GetHeaderHorizontalContentAlignment(ViewControl ctrl)
        {
            if (HeaderHorizontalContentAlignment != null)
                return HeaderHorizontalContentAlignment;
            if (Item.Parent != null && Item.Parent.Element is IHeaderPropProvider)
                return ((IHeaderPropProvider)Item.Parent.Element).GetHeaderHorizontalContentAlignment(ctrl);
            return null;
        }

        public virtual LayoutVerticalAlignment? GetHeaderVerticalAlignment(ViewControl ctrl)
        {
            if (HeaderVerticalAlignment != null)
                return HeaderVerticalAlignment;
            if (Item.Parent != null && Item.Parent.Element is IHeaderPropProvider)
                return ((IHeaderPropProvider)Item.Parent.Element).GetHeaderVerticalAlignment(ctrl);
            return null;
        }

        public virtual int? GetHeaderWidth(ViewControl ctrl)
        {
            if (HeaderWidth != null)
                return HeaderWidth;
            if (Item.Parent != null && Item.Parent.Element is IHeaderPropProvider)
                return ((IHeaderPropProvider)Item.Parent.Element).GetHeaderWidth(ctrl);
            return null;
        }

        public virtual int? GetHeaderHeight(ViewControl ctrl)
        {
            if (HeaderHeight != null)
                return HeaderHeight;
            if (Item.Parent != null && Item.Parent.Element is IHeaderPropProvider)
                return ((IHeaderPropProvider)Item.Parent.Element).GetHeaderHeight(ctrl);
            return null;
        }
        
        public virtual double? GetHeaderFontSize(ViewControl ctrl)
        {
            if (HeaderFontSize != null)
                return HeaderFontSize;
            if (Item.Parent != null && Item.Parent.Element is IHeaderPropProvider)
                return ((IHeaderPropProvider)Item.Parent.Element).GetHeaderFontSize(ctrl);
            return null;
        }

        /// <summary>
        /// An empty string counts as unset here, so an empty foreground still inherits from the
        /// parent; GetHeaderBackground does the same.
        /// </summary>
        public virtual string GetHeaderForeground(ViewControl ctrl)
        {
            if (!string.IsNullOrEmpty(HeaderForeground))
                return HeaderForeground;
            if (Item.Parent != null && Item.Parent.Element is IHeaderPropProvider)
                return ((IHeaderPropProvider)Item.Parent.Element).GetHeaderForeground(ctrl);
            return null;
        }

        public virtual string GetHeaderBackground(ViewControl ctrl)
        {
            if (!string.IsNullOrEmpty(HeaderBackground))
                return HeaderBackground;
            if (Item.Parent != null && Item.Parent.Element is IHeaderPropProvider)
                return ((IHeaderPropProvider)Item.Parent.Element).GetHeaderBackground(ctrl);
            return null;
        }
    }
}
