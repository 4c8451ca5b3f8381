/*
 * Shared base for layout panels that turns a layout item and its children into nested XAML. A
 * subclass's CreateXaml calls CreatePanel first. CreatePanel may wrap the panel in a
 * HeaderedContentControl or ContentControl and records that wrapper in Decoration. The subclass
 * then emits each child, sending header children through CreateHeaderControl and the others
 * through SetItemAttribute. Finally it calls ApplyBaseProperty and returns Decoration when
 * present. Header and item settings left null are resolved by asking the parent element through
 * IHeaderPropProvider or IItemPropProvider, so values inherit down the layout tree.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Xml.Serialization;
using ViewMaker.Core.Utils;
using ViewMaker.Core.Silverlight;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls {
    public abstract class PanelViewControl : ViewControl , IHeaderPropProvider{

        #region Properties

        /// <summary>
        /// Constants whose values equal the property names below, extending the base set;
        /// subclasses extend this set again.
        /// </summary>
        public class Properties : ViewControl.Properties {
            public const string HeaderPosition = "HeaderPosition";
            public const string HeaderWidth = "HeaderWidth";
            public const string HeaderHeight = "HeaderHeight";
            public const string HeaderHorizontalContentAlignment = "HeaderHorizontalContentAlignment";
            public const string HeaderFontSize = "HeaderFontSize";
            public const string HeaderForeground = "HeaderForeground";
            public const string HeaderBackground = "HeaderBackground";
            public const string HasHeader = "HasHeader";
            public const string ItemWidth = "ItemWidth";
            public const string ItemHeight = "ItemHeight";
            public const string ItemMargin = "ItemMargin";
            public const string Margin = "Margin";
            public const string LoadCommand = "LoadCommand";
            public const string UnloadCommand = "UnloadCommand";
        }

        #region Header

        /// <summary>
        /// Sets where child headers sit relative to their items. The constructor takes the default
        /// from ViewMakerSettings.
        /// </summary>
        [Display(Name = "Header Position", GroupName = "Layout")]
        [ViewProperty("ItemsSource", "HeaderPositionList")]
        [View(ViewControlType.ComboBox)]
        public LayoutHeaderPosition HeaderPosition { get; set; }

        /// <summary>
        /// Null means not set here; GetHeaderWidth then asks the parent panel.
        /// </summary>
        [Display(Name = "Header Width", GroupName = "Layout")]
        public int? HeaderWidth { get; set; }

        [Display(Name = "Header Height", GroupName = "Layout")]
        public int? HeaderHeight { get; set; }

        [Display(Name = "Header HAlign", Description = "Header Horizontal Alignment", GroupName = "Layout")]
        [ViewProperty("ItemsSource", "HorizontalAlignmentList")]
        [View(ViewControlType.ComboBox)]
        public LayoutHorizontalAlignment? HeaderHorizontalContentAlignment { get; set; }

        [Display(Name = "Header FontSize", GroupName = "Style")]
        public double? HeaderFontSize { get; set; }

        [Display(Name = "Header Foreground", GroupName = "Style")]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "ColorList")]
        [View(ViewControlType.ComboBox)]                
		public string HeaderForeground { get; set; }

        [Display(Name = "Header Background", GroupName = "Style")]
        [View(ViewControlType.ComboBox)]        
        [ViewProperty("ItemsSource", "ColorList")]
        [ViewProperty("IsEditable", true)]
		public string HeaderBackground { get; set; }

        [Display(Description = "Header Visibility", GroupName = "Style")]
        public bool HasHeader { get; set; }

        #endregion

        #region Item

        /// <summary>
        /// Width given to child items. SetCompositeItemAttribute writes it onto composite-header
        /// items that have no explicit Width and whose element allows width override.
        /// </summary>
        [Display(Name = "Item Width", GroupName = "Layout")]
        public int? ItemWidth { get; set; }

        [Display(Name = "Item Height", GroupName = "Layout")]
        public int? ItemHeight { get; set; }

        /// <summary>
        /// Margin string applied to child nodes that still have no Margin after their own
        /// CreateXaml.
        /// </summary>
        [Display(Name = "Item Margin", GroupName = "Layout")]
        public string ItemMargin { get; set; }

        #endregion

        /// <summary>
        /// Margin of the panel element itself, written by ApplyBaseProperty when non-empty.
        /// </summary>
        [Display(GroupName = "Layout")]
        public string Margin { get; set; }
        
        /// <summary>
        /// Command name attached through LoadBehavior by ApplyBaseProperty. The combo box offers
        /// Item.CommandList.
        /// </summary>
        [ViewProperty("IsEditable", true)]
        [Display(GroupName = "Command")]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [View(ViewControlType.ComboBox)]
        public string LoadCommand { get; set; }

        [ViewProperty("ItemsSource", "Item.CommandList")]
        [Display(GroupName = "Command")]
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        public string UnloadCommand { get; set; }

        #endregion

        #region ViewElement implement

        //shouldserilaize to xml
        public virtual bool ShouldSerializeHeaderWidth() {
            // Written only when set, so an unset width stays null and inherits through
            // GetHeaderWidth.
            return HeaderWidth != null;
        }

        //shouldserilaize to xml
        public virtual bool ShouldSerializeItemWidth() {
            return true;
        }

        //shouldserilaize to xml
        public virtual bool ShouldSerializeHeaderHorizontalContentAlignment() {
            return HeaderHorizontalContentAlignment != null;
        }

        /// <summary>
        /// Both alignments are always written; the constructor gives them Stretch.
        /// </summary>
        public override bool ShouldSerializeVerticalAlignment() {
			return true;
		}
		public override bool ShouldSerializeHorizontalAlignment() {
			return true;
		}

        public virtual bool ShouldSerializeHeaderFontSize () {
            return HeaderFontSize != null;
        }

        #endregion

        /// <summary>
        /// Margin falls back to an empty string when the setting is null. Height is cleared to null
        /// after any value the base constructor set.
        /// </summary>
        public PanelViewControl() {
            Margin = ViewMakerSettings.Instance.DefaultPanelMargin ?? "";
            HeaderPosition = ViewMakerSettings.Instance.DefaultPanelHeaderPosition;
            VerticalAlignment = LayoutVerticalAlignment.Stretch;
            HorizontalAlignment = LayoutHorizontalAlignment.Stretch;
            Height = null;
        }

        #region CreateHeaderControl

        /// <summary>
        /// Returns XAML for a header child. The result is null when the element is not a
        /// HeaderViewControl, a single Grid when the header is composite, and otherwise the nodes
        /// of the child's own CreateXaml with their attributes set. Callers append the returned
        /// nodes themselves.
        /// </summary>
        protected List<XamlNode> CreateHeaderControl(ViewLayoutItem headerItem, XamlNode parent)
        {
            HeaderViewControl header = headerItem.Element as HeaderViewControl;
            if (header == null)
            {
                return null;
            }

            //composite时特殊处理
            if (header.IsComposite)
            {
                return new List<XamlNode> { CreateCompositeHeaderControl(headerItem, parent) };
            }

            int i = 0;
            List<XamlNode> itemsXamlNode = headerItem.CreateXaml(parent);
            foreach (XamlNode itemXaml in itemsXamlNode)
            {
                // Only in the Flat position is the first node styled as a header. In every other
                // position all nodes, the first included, get item attributes.
                if (i == 0 && header.ActualHeaderPosition == LayoutHeaderPosition.Flat)
                {
                    //设置header自身属性
                    SetHeaderAttribute(header, itemXaml);

                    //Flat时，适当增加Margin，不然label会挨着一起
                    if (!itemXaml.HasAttribute("Margin") && !string.IsNullOrEmpty(ItemMargin))
                    {
                        itemXaml.SetAttribute("Margin", ItemMargin);
                    }
                }
                else
                {
                    SetItemAttribute(headerItem, itemXaml);
                }

                i++;
            }
            return itemsXamlNode;
        }

        //[ Header ]
        private XamlNode CreateCompositeHeaderControl(ViewLayoutItem headerItem, XamlNode parent)
        {
            // Builds a two-cell Grid. In the Left position there is an auto-width column for the
            // header and a star column for the rest; otherwise an auto row sits above a star row.
            // CreateHeaderControl calls this only after its HeaderViewControl type check.
            HeaderViewControl header = headerItem.Element as HeaderViewControl;

            XamlNode panelControl = parent.CreateElement("Grid");

            //create ColumnDefinitions or RowDefinitions
            XamlNode defineNode, defineChild1, defineChild2;
            if (header.ActualHeaderPosition == LayoutHeaderPosition.Left)
            {
                defineNode = panelControl.AddElement("Grid.ColumnDefinitions");

                defineChild1 = defineNode.AddElement("ColumnDefinition");
                defineChild2 = defineNode.AddElement("ColumnDefinition");

                defineChild1.SetAttribute("Width", "auto");
                defineChild2.SetAttribute("Width", "*");
            }
            else
            {
                defineNode = panelControl.AddElement("Grid.RowDefinitions");

                defineChild1 = defineNode.AddElement("RowDefinition");
                defineChild2 = defineNode.AddElement("RowDefinition");

                defineChild1.SetAttribute("Height", "auto");
                defineChild2.SetAttribute("Height", "*");
            }

            //control's property
            SetCompositePanelAttribute(headerItem, panelControl);
            
            int i = 0;

            //xaml
            foreach (XamlNode node in headerItem.CreateXaml(panelControl))
            {
                // Node 0 is the header and stays in the default cell 0. Every later node goes into
                // cell 1, so several items share that cell.
                if (i == 0)
                {
                    SetHeaderAttribute(header, node);
                }
                else
                {
                    SetCompositeItemAttribute(headerItem, node);                 

                    if (header.ActualHeaderPosition == LayoutHeaderPosition.Left)
                    {
                        node.SetAttribute("Grid.Column", "1");
                    }
                    else
                    {
                        node.SetAttribute("Grid.Row", "1"); 
                    }
                }
                panelControl.AppendChild(node);
                i++;
            }
            return panelControl;
        }

        //header's property
        protected void SetHeaderAttribute(HeaderViewControl headerControl, XamlNode item)
        {
            // Copies the header's own vertical alignment when it is set. A header placed on top is
            // given Left horizontal alignment.
            if (headerControl.HeaderVerticalAlignment != null)
            {
                item.SetAttribute("VerticalAlignment", headerControl.HeaderVerticalAlignment.ToString());
            }

            if (headerControl.ActualHeaderPosition == LayoutHeaderPosition.Top)
            {
                item.SetAttribute("HorizontalAlignment", LayoutHorizontalAlignment.Left.ToString());
            }            
        }
       
        //crate panel作为header时，item的属性
        private void SetCompositeItemAttribute(ViewLayoutItem targetItem, XamlNode targetXaml)
        {
            // ItemWidth reaches the item only when three things hold: the item has no Width of its
            // own, its element allows width override (panels return false), and ItemWidth is set.
            // The item is always vertically centred in its cell.
            bool hasExplicitWidth = targetItem.Control.Width != null;

            if (!hasExplicitWidth
                && targetItem.Element.CanOverrideWidth
                && ItemWidth != null) {
                targetXaml.SetAttribute("Width", ItemWidth.ToString());
            }

            targetXaml.SetAttribute("VerticalAlignment", LayoutVerticalAlignment.Center.ToString());            
        }

        //create panel作为header时，panel的属性
        private void SetCompositePanelAttribute(ViewLayoutItem targetItem, XamlNode targetXaml)
        {
            // Places the composite Grid the same way SetItemAttribute places a plain item.
            // Explicit alignments are copied, an explicit Width without a HorizontalAlignment
            // gives Left, and ItemMargin fills a missing Margin.
            if (targetItem.Control.VerticalAlignment != null)
            {
                targetXaml.SetAttribute("VerticalAlignment", targetItem.Control.VerticalAlignment.ToString());
            }

            if (targetItem.Control.HorizontalAlignment != null)
            {
                targetXaml.SetAttribute("HorizontalAlignment", targetItem.Control.HorizontalAlignment.ToString());
            }

            else if (targetItem.Control.Width != null)
            {
                targetXaml.SetAttribute("HorizontalAlignment", LayoutHorizontalAlignment.Left.ToString());
            }

            if (!targetXaml.HasAttribute("Margin") && !string.IsNullOrEmpty(ItemMargin))
            {
                targetXaml.SetAttribute("Margin", ItemMargin);
            }
        }

        /// <summary>
        /// Virtual so that subclasses can change how children are placed. Example: a child with
        /// Width 120 and no HorizontalAlignment gets HorizontalAlignment=Left. With ItemMargin "5"
        /// and no Margin from its own CreateXaml, it also gets Margin="5".
        /// </summary>
        protected virtual void SetItemAttribute(ViewLayoutItem targetItem, XamlNode targetXaml)
        {
            if (targetItem.Control.VerticalAlignment != null)
            {
                targetXaml.SetAttribute("VerticalAlignment", targetItem.Control.VerticalAlignment.ToString());
            }

            if (targetItem.Control.HorizontalAlignment != null)
            {
                targetXaml.SetAttribute("HorizontalAlignment", targetItem.Control.HorizontalAlignment.ToString());
            }
            else if (targetItem.Control.Width != null)
            {
                //避免HorizontalAlignment为stretch，无效果
                targetXaml.SetAttribute("HorizontalAlignment", LayoutHorizontalAlignment.Left.ToString());
            }

            // The HasAttribute check keeps any Margin the child wrote itself; ItemMargin only
            // fills the gap.
            if (!targetXaml.HasAttribute("Margin") && !string.IsNullOrEmpty(ItemMargin))
            {
                targetXaml.SetAttribute("Margin", ItemMargin);
            }
        }

        #endregion

        /// <summary>
        /// Base attributes are written first, so the panel's Margin, behaviors and IsEnabled
        /// handling below take precedence over them.
        /// </summary>
        protected override void ApplyBaseProperty (XamlNode node)
        {
            base.ApplyBaseProperty(node);

            //Margin
            if (!string.IsNullOrEmpty(Margin)) {
                node.SetAttribute("Margin", Margin);
            }

            //background属性在stacpanel上无效，如果设置了背景色，则以背景色为准
            var background = GetBackground();
            if (!string.IsNullOrEmpty(background))
            {
                node.SetAttribute("Foreground", null);
            }

            //Command
            if (!string.IsNullOrEmpty(LoadCommand))
            {
                // Attaches LoadBehavior or UnloadBehavior, each with its command name.
                // UnloadBehavior executes its Command when the element unloads.
                AddBehavior(node, "LoadBehavior", LoadCommand);
            }

            if (!string.IsNullOrEmpty(UnloadCommand))
            {
                AddBehavior(node, "UnloadBehavior", UnloadCommand);
            }

            //如果有labelControl作为header，则将父panle的isEnabled设为null，底层的Item控件IsEnabled不受影响
            node.SetAttribute("IsEnabled", null);
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool CanAddChild
        {
            get { return true; }
        }

        /// <summary>
        /// Returning false keeps SetCompositeItemAttribute from forcing a parent's ItemWidth onto a
        /// nested panel.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override bool CanOverrideWidth
        {
            get { return false; }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool CanOverrideHeight
        {
            get { return false; }
        }


        /// <summary>
        /// 有可能是null
        /// </summary>
        private XamlNode _decoration;
        /// <summary>
        /// Holds the wrapper from the last CreatePanel call, or null when neither HasHeader nor
        /// IsEnabled asked for one. CreateXaml returns it instead of the panel, because the panel
        /// sits inside it.
        /// </summary>
        public XamlNode Decoration {
            get {
                return _decoration;
            }
        }

        /// <summary>
        /// Must run before Decoration is read. It resets _decoration on each call, so a wrapper
        /// from a previous build is never reused. When both HasHeader and IsEnabled apply, the
        /// IsEnabled binding goes on the HeaderedContentControl instead of a second wrapper. The
        /// returned panel element is added to the wrapper when there is one, and otherwise created
        /// from parent.
        /// </summary>
        protected XamlNode CreatePanel (XamlNode parent, string element) {
            _decoration = null;

            if (HasHeader) {
                _decoration = CreateHeaderedContentControl(parent);
            }

            //IsEnable使用HeaderedContentControl作为容器
            if (!string.IsNullOrEmpty(IsEnabled))
            {
                if (_decoration == null)
                {
                    _decoration = parent.CreateElement("ContentControl");
                }

                SetBindingAttribute(_decoration, "IsEnabled", IsEnabled, true);
                _decoration.SetAttribute("HorizontalContentAlignment", LayoutHorizontalAlignment.Stretch.ToString());
            }

            XamlNode panelControl;
            if (_decoration != null) {
                panelControl = _decoration.AddElement(element);
            } else {
                panelControl = parent.CreateElement(element);
            }

            return panelControl;
        }

        /// <summary>
        /// The header text is the item's caption, or empty when that is null. Font size, foreground
        /// and background come from GetFontSize, GetForeground and GetBackground, each written only
        /// when set.
        /// </summary>
        protected XamlNode CreateHeaderedContentControl (XamlNode parent) {

            XamlNode header = parent.CreateElement ("toolkit", "clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls.Toolkit"
                                                , "HeaderedContentControl");
            header.SetAttribute("HorizontalContentAlignment", LayoutHorizontalAlignment.Stretch.ToString());

            header.SetAttribute ("Header", Item.Caption ?? "");

            //FontSize
            var fontSize = GetFontSize();
            if (fontSize != null) {
                // Invariant culture keeps the decimal point, so 12.5 becomes "12.5" where some
                // cultures would write "12,5".
                header.SetAttribute ("FontSize", fontSize.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            //Foreground
            var foreground = GetForeground();
            if (!string.IsNullOrEmpty(foreground))
            {
                header.SetAttribute("Foreground", foreground);
            }

            //Background
            var background = GetBackground();
            if (!string.IsNullOrEmpty(background))
            {
                header.SetAttribute("Background", background);
            }

            return header;
        }

        /// <summary>
        /// When the source is not a panel, only the base copy happens. Nullable and string layout
        /// values overwrite this panel only when the source has them, so this panel's defaults
        /// survive otherwise. Header style values and commands are copied as they are, nulls
        /// included.
        /// </summary>
        internal override void CopyFrom(ViewElement source) {
            base.CopyFrom(source);

            var src = source as PanelViewControl;
            if (src == null) {
                return;
            }

            HeaderPosition = src.HeaderPosition;
            if (src.HeaderWidth != null) {
                this.HeaderWidth = src.HeaderWidth;
            }

            if(src.HeaderHorizontalContentAlignment != null)
            {
                this.HeaderHorizontalContentAlignment = src.HeaderHorizontalContentAlignment;
            }
            if(src.ItemWidth != null)
            {
                this.ItemWidth = src.ItemWidth;
            }
            if(!string.IsNullOrEmpty(src.Margin))
            {
                Margin = src.Margin;
            }
            if(!string.IsNullOrEmpty(src.ItemMargin))
            {
                ItemMargin = src.ItemMargin;
            }

            HeaderFontSize = src.HeaderFontSize;
            HeaderForeground = src.HeaderForeground;
            HeaderBackground = src.HeaderBackground;

            LoadCommand  = src.LoadCommand;
            UnloadCommand = src.UnloadCommand;
        }
        
        #region IHeaderPropProvider

		/// <summary>
		/// Each header getter returns this panel's own value if set. Otherwise it asks the parent
		/// element, when that is an IHeaderPropProvider, and so recurses up the tree; it returns
		/// null at the root or at a parent that is not a provider. Example: a panel with a null
		/// HeaderWidth inside one with HeaderWidth 80 answers 80. The ctrl argument is only passed
		/// along.
		/// </summary>
		public virtual LayoutHorizontalAlignment? GetHeaderHorizontalContentAlignment(ViewControl ctrl) {
            LayoutHorizontalAlignment? ret = this.HeaderHorizontalContentAlignment;
			if (ret != null) {
                return this.HeaderHorizontalContentAlignment;
			}
			
            if (Item.Parent != null)
			{
                IHeaderPropProvider pp = Item.Parent.Element as IHeaderPropProvider;
				if (pp!=null) {
					return pp.GetHeaderHorizontalContentAlignment(ctrl);
				}

			}

			return null;
		}

		/// <summary>
		/// Uses the panel's own VerticalAlignment, not a header-specific property. Since the
		/// constructor sets Stretch, the parent is consulted only after that value has been
		/// cleared.
		/// </summary>
		public virtual LayoutVerticalAlignment? GetHeaderVerticalAlignment(ViewControl ctrl) {
			LayoutVerticalAlignment? ret = this.VerticalAlignment;
			if (ret != null) {
				return this.VerticalAlignment;
			}
			
			if (this.Item.Parent != null) {
                IHeaderPropProvider pp = this.Item.Parent.Element as IHeaderPropProvider;
				if (pp!=null) {
					return pp.GetHeaderVerticalAlignment(ctrl);
				}

			}

			return null;
		}
		
		public virtual int? GetHeaderWidth(ViewControl ctrl) {
            int? ret = this.HeaderWidth;
			if (ret != null) {
                return this.HeaderWidth;
			}
			
			if (this.Item.Parent != null) {
                IHeaderPropProvider pp = this.Item.Parent.Element as IHeaderPropProvider;
				if (pp!=null) {
					return pp.GetHeaderWidth(ctrl);
				}

			}

			return null;
		}

        public virtual int? GetHeaderHeight(ViewControl ctrl)
        {
            int? ret = this.HeaderHeight;
            if (ret != null)
            {
                return this.HeaderHeight;
            }

            if (this.Item.Parent != null)
            {
                IHeaderPropProvider pp = this.Item.Parent.Element as IHeaderPropProvider;
                if (pp != null)
                {
                    return pp.GetHeaderHeight(ctrl);
                }

            }

            return null;
        }

        public virtual double? GetHeaderFontSize(ViewControl ctrl)
        {
            double? ret = this.HeaderFontSize;
            if (ret != null)
            {
                return this.HeaderFontSize;
            }

            if (this.Item.Parent != null)
            {
                IHeaderPropProvider pp = this.Item.Parent.Element as IHeaderPropProvider;
                if (pp != null)
                {
                    return pp.GetHeaderFontSize(ctrl);
                }

            }

            return null;
        }

		/// <summary>
		/// Strings count as unset when null or empty, unlike the nullable getters.
		/// </summary>
		public virtual string GetHeaderForeground(ViewControl ctrl) {
            if (!string.IsNullOrEmpty(this.HeaderForeground)) {
                return this.HeaderForeground;
			}
			
			if (this.Item.Parent != null) {
                IHeaderPropProvider pp = this.Item.Parent.Element as IHeaderPropProvider;
				if (pp!=null) {
					return pp.GetHeaderForeground(ctrl);
				}

			}

			return null;
		}

		public virtual string GetHeaderBackground(ViewControl ctrl) {
            if (!string.IsNullOrEmpty(this.HeaderBackground)) {
                return this.HeaderBackground;
			}
			
			if (this.Item.Parent != null) {
                IHeaderPropProvider pp = this.Item.Parent.Element as IHeaderPropProvider;
				if (pp!=null) {
					return pp.GetHeaderBackground(ctrl);
				}

			}

			return null;
		}

		/// <summary>
		/// A panel asked about itself answers with its own Width. For any other control it gives
		/// ItemWidth, or else the answer of the parent's IItemPropProvider.
		/// </summary>
		public override int? GetItemWidth(ViewControl ctrl) {
			if (ctrl == this) {
				return ctrl.Width;
			}
			
			int? ret = this.ItemWidth;
			if (ret != null) {
                return this.ItemWidth;
			}
			
			if (this.Item.Parent != null) {
                IItemPropProvider pp = this.Item.Parent.Element as IItemPropProvider;
				if (pp!=null) {
					return pp.GetItemWidth(ctrl);
				}

			}
			
			return null;
		}
		
		/// <summary>
		/// Same rule as GetItemWidth, using Height and ItemHeight.
		/// </summary>
		public override int? GetItemHeight(ViewControl ctrl) {
			if (ctrl == this) {
				return ctrl.Height;
			}
			
			int? ret = this.ItemHeight;
			if (ret != null) {
                return this.ItemHeight;
			}
			
			if (this.Item.Parent != null) {
                IItemPropProvider pp = this.Item.Parent.Element as IItemPropProvider;
				if (pp!=null) {
					return pp.GetItemHeight(ctrl);
				}

			}
			
			return null;
		}

		#endregion
    }
}
