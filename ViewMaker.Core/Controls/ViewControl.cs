/*
 * Base for every generated control: holds the layout, style and binding settings edited in the
 * designer and writes them into a control's XAML node. Some values are inherited along the item
 * tree. Font and colours climb parent controls through the protected Get methods, while width and
 * height ask the parent element through IItemPropProvider. The ShouldSerialize methods save
 * position and span settings only under the matching panel type, and window settings only on the
 * root. Helpers add interaction behaviors to a node and reset alignment so the control fills the
 * space it is given.
 */
using System;
using System.Linq;
using System.ComponentModel;
using ViewMaker.Core.ViewModels;
using System.Windows.Input;
using System.Windows;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls
{
    public abstract class ViewControl : ViewElement, IItemPropProvider
    {
        /// <summary>
        /// Property-name constants used with OnPropertyChanged and the view attributes; the Window
        /// entries use dotted names.
        /// </summary>
        public class Properties : ViewElement.Properties
        {
            public const string Width = "Width";
            public const string Height = "Height";
            public const string VerticalAlignment = "VerticalAlignment";
            public const string HorizontalAlignment = "HorizontalAlignment";
            public const string CanvasLeft = "CanvasLeft";
            public const string CanvasTop = "CanvasTop";
            public const string GridHeight = "GridHeight";
            public const string GridWidth = "GridWidth";
            public const string RowSpan = "RowSpan";
            public const string ColumnSpan = "ColumnSpan";
            public const string IsEnabled = "IsEnabled";
            public const string IsVisibile = "IsVisibile";
            public const string FontSize = "FontSize";
            public const string Foreground = "Foreground";
            public const string Background = "Background";

            public const string WindowWidth = "Window.Width";
            public const string WindowHeight = "Window.Height";
            public const string WindowMargin = "Window.Margin";
            public const string WindowResizeMode = "Window.ResizeMode";
            public const string WindowState = "Window.State";
            public const string WindowFontSize = "Window.FontSize";
            public const string WindowForeground = "Window.Foreground";
            public const string WindowBackground = "Window.Background";
            public const string WindowClosingCommand = "Window.ClosingCommand";
        }
        /// <summary>
        /// Width and Height raise change notifications only when the value actually changes; the
        /// canvas offsets notify on every set.
        /// </summary>
        private int? _width;
        [System.ComponentModel.DataAnnotations.Display(GroupName="Layout")]
        public int? Width
        {
            get { return _width; }
            set
            {                
                if (_width != value)
                {
                    _width = value;
                    OnPropertyChanged(Properties.Width);
                }
            }
        }

        private int? _height;
        [System.ComponentModel.DataAnnotations.Display(GroupName = "Layout")]
        public int? Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    OnPropertyChanged(Properties.Height);
                }
            }
        }

        private int? _canvasLeft;

        /// <summary>
        /// The editor ties this field's visibility to IsCanvasElement, and the value is saved only
        /// under a Canvas parent.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name="Canvas Left", GroupName = "Layout")]
        [ViewProperty(Properties.IsVisibile, "IsCanvasElement")]
        public int? CanvasLeft
        {
            get { return _canvasLeft; }
            set 
            {
                _canvasLeft = value;
                OnPropertyChanged(Properties.CanvasLeft);
            }
        }

        private int? _canvasTop;

        [ViewProperty(Properties.IsVisibile, "IsCanvasElement")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Canvas Top", GroupName = "Layout")]
        public int? CanvasTop
        {
            get { return _canvasTop; }
            set {
                _canvasTop = value;
                OnPropertyChanged(Properties.CanvasTop);
            }
        }

        /// <summary>
        /// Grid sizing text such as "*"; shown through IsGridElement and saved only under a Grid
        /// parent.
        /// </summary>
        [ViewProperty(Properties.IsVisibile, "IsGridElement")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Grid Height", GroupName = "Layout")]
        public string GridHeight { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Grid Width", GroupName = "Layout")]
        [ViewProperty(Properties.IsVisibile, "IsGridElement")]
        public string GridWidth { get; set; }

        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "VerticalAlignmentList")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Vertical Align", Description = "Vertical Alignment", GroupName = "Layout")]
        public LayoutVerticalAlignment? VerticalAlignment { get; set; }

        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "HorizontalAlignmentList")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Horizontal Align", Description = "Horizontal Alignment", GroupName = "Layout")]
        public LayoutHorizontalAlignment? HorizontalAlignment { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Grid RowSpan", GroupName = "Layout")]
        [ViewProperty(Properties.IsVisibile, "IsGridElement")]
        public int RowSpan { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Grid ColumnSpan", GroupName = "Layout")]
        [ViewProperty(Properties.IsVisibile, "IsGridElement")]
        public int ColumnSpan { get; set; }

        /// <summary>
        /// Either a binding path or the literal false; see ApplyBaseProperty for how each is
        /// written.
        /// </summary>
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "BindablePathList")]
        [System.ComponentModel.DataAnnotations.Display(GroupName = "General")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        public virtual string IsEnabled { get; set; }

        /// <summary>
        /// Binding path to a boolean, written as a Visibility binding through
        /// BooleanToVisibilityConverter.
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "BindablePathList")]
        [System.ComponentModel.DataAnnotations.Display(GroupName = "General")]
        public virtual string IsVisibile { get; set; }

        [System.ComponentModel.DataAnnotations.Display(GroupName = "Style")]
        public double? FontSize { get; set; }

        [System.ComponentModel.DataAnnotations.Display(GroupName = "Style")]
        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "ColorList")]
        public string Foreground { get; set; }

        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "ColorList")]
        [System.ComponentModel.DataAnnotations.Display(GroupName = "Style")]
        public string Background { get; set; }



        /// <summary>
        /// Hyperlink shown in the Layout group that runs FitVerticalAlignmentCommand; not saved.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.DataAnnotations.Display(Name="",GroupName = "Layout")]
        [View(ViewControlType.Hyperlink)]
        [ViewProperty(HyperlinkViewControl.Properties.Command, "FitVerticalAlignmentCommand")]
        public string FitVerticalAlignmentLink
        {
            get { return "Fit Vertical"; }
        }

        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public ICommand FitVerticalAlignmentCommand
        {
            get { return  CreateCommand(FitVerticalAlignment); }
        }

        /// <summary>
        /// Makes the control fill its grid row with a star row height, no fixed height and stretch
        /// alignment. The null name, by the INotifyPropertyChanged convention, signals that every
        /// property changed, because GridHeight and VerticalAlignment raise nothing themselves.
        /// </summary>
        void FitVerticalAlignment()
        {
            GridHeight = "*";
            Height = null;
            VerticalAlignment = LayoutVerticalAlignment.Stretch;
            OnPropertyChanged(null);
        }

        #region IXmlSerializable

        public virtual bool ShouldSerializeWidth()
        {
            return Width != null;
        }

        public virtual bool ShouldSerializeHeight()
        {
            return Height != null;
        }

        /// <summary>
        /// Canvas offsets are saved only when the parent item is a Canvas; a root item with no
        /// parent gives false.
        /// </summary>
        public virtual bool ShouldSerializeCanvasLeft()
        {
            return CheckParentType(ViewControlType.Canvas);
        }

        public virtual bool ShouldSerializeCanvasTop()
        {
            return CheckParentType(ViewControlType.Canvas);
        }

        public virtual bool ShouldSerializeGridHeight()
        {
            return CheckParentType(ViewControlType.Grid);
        }

        public virtual bool ShouldSerializeGridWidth()
        {
            return CheckParentType(ViewControlType.Grid);
        }

        public virtual bool ShouldSerializeRowSpan()
        {
            return CheckParentType(ViewControlType.Grid);
        }

        public virtual bool ShouldSerializeColumnSpan()
        {
            return CheckParentType(ViewControlType.Grid);
        }

        public virtual bool ShouldSerializeXmlAdditionalProperty()
        {
            return XmlAdditionalProperty != null && XmlAdditionalProperty.Count() > 0;
        }

        /// <summary>
        /// Window settings are saved only on the root element.
        /// </summary>
        public virtual bool ShouldSerializeWindowSettings()
        {
            return IsRootElement;
        }

        public virtual bool ShouldSerializeHorizontalAlignment()
        {
            return HorizontalAlignment != null;
        }

        public virtual bool ShouldSerializeVerticalAlignment()
        {
            return VerticalAlignment != null;
        }

        public virtual bool ShouldSerializeFontSize()
        {
            return FontSize != null;
        }

        #endregion

        /// <summary>
        /// False for a root item; otherwise compares the parent item's control type.
        /// </summary>
        protected bool CheckParentType(ViewControlType parent)
        {
            if (Item.Parent == null)
                return false;
            return Item.Parent.ControlType == parent;
        }

        /// <summary>
        /// Spans start at 1, so a new control occupies one grid cell.
        /// </summary>
        public ViewControl()
        {
            RowSpan = 1;
            ColumnSpan = 1;
        }

        /// <summary>
        /// A source that is not a ViewControl leaves this control untouched. Nullable sizes,
        /// offsets and alignments, and non-empty grid sizes, overwrite only when the source has
        /// them; enabled, visibility, spans, font size and colours are copied as they stand, nulls
        /// included.
        /// </summary>
        internal override void CopyFrom(ViewElement source)
        {
            var c = source as ViewControl;
            if (c == null)
                return;
            if (c.CanvasLeft != null) CanvasLeft = c.CanvasLeft;
            if (c.CanvasTop != null) CanvasTop = c.CanvasTop;
            if (!string.IsNullOrEmpty(c.GridHeight)) GridHeight = c.GridHeight;
            if (!string.IsNullOrEmpty(c.GridWidth)) GridWidth = c.GridWidth;
            if (c.Height != null) Height = c.Height;
            if (c.Width != null) Width = c.Width;
            IsEnabled = c.IsEnabled;
            IsVisibile = c.IsVisibile;
            if (c.VerticalAlignment != null) VerticalAlignment = c.VerticalAlignment;
            if (c.HorizontalAlignment != null) HorizontalAlignment = c.HorizontalAlignment;
            RowSpan = c.RowSpan;
            ColumnSpan = c.ColumnSpan;
            FontSize = c.FontSize;
            Foreground = c.Foreground;
            Background = c.Background;
        }

        protected override void ApplyBaseProperty(XamlNode node)
        {
            base.ApplyBaseProperty(node);
            // Only the text false, in any casing, becomes a literal attribute; any other text,
            // true included, is written as a binding with that path.
            if (!string.IsNullOrEmpty(IsEnabled))
            {
                if (IsEnabled.ToLower() == "false")
                    node.SetAttribute("IsEnabled", "false");
                else
                    SetBindingAttribute(node, "IsEnabled", IsEnabled);
            }
            // The converter is a static resource, so it must be defined where the generated XAML
            // is loaded.
            if (!string.IsNullOrEmpty(IsVisibile))
            {
                SetBindingAttribute(node, "Visibility", IsVisibile + ", Converter={StaticResource BooleanToVisibilityConverter}");
            }
            // Sizes come from GetItemWidth and GetItemHeight, so a parent provider can supply them
            // when this control has none.
            var width = GetItemWidth(this);
            if (width != null)
                node.SetAttribute("Width", width.ToString());
            var height = GetItemHeight(this);
            if (height != null)
                node.SetAttribute("Height", height.ToString());
        }

        /// <summary>
        /// Walks up the parent controls until one has a font size; at a root with none the result
        /// is null and no attribute is written. Example: root FontSize 14 and child unset gives the
        /// child 14.
        /// </summary>
        protected virtual double? GetFontSize()
        {
            if (FontSize != null) return FontSize;
            if (Item.Parent != null)
                return Item.Parent.Control.GetFontSize();
            return null;
        }        

        protected virtual string GetForeground()
        {
            // Empty strings count as unset, so the colour comes from the nearest ancestor that
            // names one; GetBackground works the same way.
            if (!string.IsNullOrEmpty(Foreground)) return Foreground;
            if (Item.Parent != null)
                return Item.Parent.Control.GetForeground();
            return null;
        }

        protected virtual string GetBackground()
        {
            if (!string.IsNullOrEmpty(Background)) return Background;
            if (Item.Parent != null)
                return Item.Parent.Control.GetBackground();
            return null;
        }

        /// <summary>
        /// Example: behaviorName Name and command Save build vg:Command="{Binding Path=Save,
        /// Mode=OneWay}" on a vg:Name element.
        /// </summary>
        protected void AddBehavior(XamlNode node, string behaviorName, string command)
        {
            AddGeneralBehavior(node, behaviorName, "vg:" + "Command" + "=" + "\"{Binding Path=" + command + ", Mode=OneWay}\"");
        }

        /// <summary>
        /// Appends a parsed vg behavior element under the node's Interaction.Behaviors child,
        /// creating that child in the interactivity namespace on first use so that later behaviors
        /// share it.
        /// </summary>
        protected void AddGeneralBehavior(XamlNode node, string behaviorName, string statement)
        {
            //add Interaction.Behavior Node

            var behaviorsNode = node.ChildElements.FirstOrDefault(x => x.Name == "Interaction.Behaviors");
            if (behaviorsNode == null)
            {
                behaviorsNode = node.CreateElement("i", "http://schemas.microsoft.com/expression/2010/interactivity",
                    "Interaction.Behaviors");
                node.AppendChild(behaviorsNode);
            }

            // The namespace declarations sit inside the fragment so it parses on its own with the
            // vg prefix resolved.
            string xmlns = "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:vg=\"clr-namespace:ViewMaker.Core.Silverlight;assembly=SilverlightViewMaker.Core\"";
            var behavior =
                node.ParseElement("<" +
                "vg" + ":" + behaviorName + " " +
                statement +
                " " +
                xmlns +
                " />");
            behaviorsNode.AppendChild(behavior);
        }

        /// <summary>
        /// Stretches the control both ways, drops any fixed height, sets ColumnSpan to 0 and gives
        /// it a star grid row height.
        /// </summary>
        protected void StreachAlign()
        {
            this.VerticalAlignment = LayoutVerticalAlignment.Stretch;
            this.HorizontalAlignment = LayoutHorizontalAlignment.Stretch;
            this.Height = null;
            this.ColumnSpan = 0;
            this.GridHeight = "*";
        }

        /// <summary>
        /// The control's own Width wins. If the control does not allow overriding, the result is
        /// null; otherwise a parent element that is an IItemPropProvider decides for the same ctrl.
        /// Example: Width null, CanOverrideWidth true and parent returning 200 gives 200.
        /// </summary>
        public virtual int? GetItemWidth(ViewControl ctrl)
        {
            if (ctrl.Width != null)
                return ctrl.Width;
            if (!ctrl.CanOverrideWidth)
                return null;
            if (Item.Parent != null && Item.Parent.Element is IItemPropProvider)
                return ((IItemPropProvider)Item.Parent.Element).GetItemWidth(ctrl);
            return null;
        }

        /// <summary>
        /// Same chain as GetItemWidth, using Height and CanOverrideHeight.
        /// </summary>
        public virtual int? GetItemHeight(ViewControl ctrl)
        {
            if (ctrl.Height != null)
                return ctrl.Height;
            if (!ctrl.CanOverrideHeight)
                return null;
            if (Item.Parent != null && Item.Parent.Element is IItemPropProvider)
                return ((IItemPropProvider)Item.Parent.Element).GetItemHeight(ctrl);
            return null;
        }
    }
}
