/*
 * Represents one node of an editable view layout tree, pairing a display element with a binding
 * path into a view-model type. It also exposes the lists an editor needs to pick control types,
 * binding paths, commands and child properties. Binding types are resolved top-down: the root
 * reads the view-model type from the owner held at the root, and each child resolves its own
 * BindPath against its parent's binding type, unwrapping single-argument generic collections to
 * their element type. Tree edits (add, insert, move, indent, outdent) keep Parent links and
 * renumber names so every non-empty name stays unique across the whole tree. XAML is produced per
 * node by the element and can be altered by CreatedXaml handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Serialization;
using ViewMaker.Core.Controls;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core
{
    /// <summary>
    /// Node in a layout tree that holds display properties, one element and ordered children, and
    /// offers the operations and lists used to arrange and bind them.
    /// </summary>
    [ViewProperty("ItemWidth", 200)]
    [View(ViewControlType.Grid)]
    public class ViewLayoutItem : ViewModelBase
    {
    	/// <summary>
    	/// Deepest nesting level MakeBindablePath recurses into. With 1, it lists a type's
    	/// properties and one level of their properties, e.g. Customer and Customer.Name but not
    	/// Customer.Address.Zip.
    	/// </summary>
    	private const int MakeBindablePathDeepSize = 1;

		/// <summary>
		/// Raised by CreateXaml after the element builds its nodes; handlers receive the parent
		/// node and may replace or edit the node list that CreateXaml returns.
		/// </summary>
		public event EventHandler<XamlNodeCreatedEventArgs> CreatedXaml;

		/// <summary>
		/// Gets or sets the parent.
		/// </summary>
		/// <value>The parent.</value>
        [Browsable(false)]
        [XmlIgnore]
        public ViewLayoutItem Parent { get; set; }

        [Browsable(false)]
        public string Title
        {
            get
            {
                // Combines name and control type, e.g. Address(TextBox); the Name and Element
                // setters raise Title so bound displays refresh.
                return this.Name + "(" + this.ControlType + ")";
            }
        }
        
		private string _caption;
		public string Caption
		{ 
			get { return _caption; } 
			set{ _caption = value; OnPropertyChanged("Caption"); }
		}

        private string _name;
		public string Name
		{ 
			get { return _name; } 
			// Title is derived from Name, so it is announced as changed too.
			set{ _name = value; OnPropertyChanged("Name"); OnPropertyChanged("Title"); }
		}
		
		private bool _isOneWay;
		/// <summary>
		/// bindingのmodeメンバがOneWayかどうか？
		/// </summary>
		[DisplayAttribute(Name = "OneWay Binding")]
        [DefaultValue(false)]
		public bool IsOneWay
		{ 
			get { return _isOneWay; } 
			set{ _isOneWay = value; OnPropertyChanged("IsOneWay"); }
		}

		private string _description;
		public string Description
		{
			get { return _description; }
			set { _description = value; OnPropertyChanged("Description"); }
		}

		private string _group;
		public string Group
		{
			get { return _group; }
			set { _group = value; OnPropertyChanged("Group"); }
		}

		/// <summary>
		/// Created on first access, so the Add handler is attached exactly once. Parent is not
		/// serialized; links are set by that handler whenever items are added, including when a
		/// serializer fills this collection.
		/// </summary>
		private ObservableCollection<ViewLayoutItem> _children;
		[Browsable(false)]
		public ObservableCollection<ViewLayoutItem> Children
		{ 
			get
            {
                if (this._children == null)
                {
                    this._children = new ObservableCollection<ViewLayoutItem>();
                    this._children.CollectionChanged += new NotifyCollectionChangedEventHandler(_children_CollectionChanged);
                }
                return this._children;
            }
		}

        private void _children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add is handled, and Insert also reports Add. Remove and Move leave an item's
            // Parent as it was, which Left relies on.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ViewLayoutItem item in e.NewItems)
                {
                    item.Parent = this;
                }
            }
        }

        private ViewElement _element;
        /// <summary>
        /// Lists each concrete element type the XML serializer may meet, so each one is written and
        /// read back under its own element name; a type not listed here cannot be serialized in
        /// this property.
        /// </summary>
        [XmlElement(typeof(GridViewControl))]
        [XmlElement(typeof(StackPanelViewControl))]
        [XmlElement(typeof(ButtonViewControl))]
        [XmlElement(typeof(CanvasViewControl))]
        [XmlElement(typeof(CheckBoxViewControl))]
        [XmlElement(typeof(ComboBoxViewControl))]
        [XmlElement(typeof(DataGridViewControl))]
        [XmlElement(typeof(DataGridColumnViewElement))]
        [XmlElement(typeof(DataGridTextColumnViewElement))]
        [XmlElement(typeof(DataGridComboBoxColumnViewElement))]
        [XmlElement(typeof(DataGridCheckBoxColumnViewElement))]
        [XmlElement(typeof(DatePickerViewControl))]
        [XmlElement(typeof(HeaderViewControl))]
        [XmlElement(typeof(HyperlinkViewControl))]
        [XmlElement(typeof(ItemsControlViewControl))]
        [XmlElement(typeof(LabelViewControl))]
        [XmlElement(typeof(ListBoxViewControl))]
        [XmlElement(typeof(ListViewControl))]
        [XmlElement(typeof(LiteralViewControl))]
        [XmlElement(typeof(NoneViewControl))]
        [XmlElement(typeof(PanelViewControl))]
        [XmlElement(typeof(RadioButtonListViewControl))]
        [XmlElement(typeof(TabControlViewControl))]
        [XmlElement(typeof(TextBoxViewControl))]
        [XmlElement(typeof(TreeViewControl))]
        [XmlElement(typeof(UserControlViewControl))]
        [XmlElement(typeof(ViewControl))]
        [XmlElement(typeof(ViewElement))]
        public ViewElement Element
        {
            get { return _element; }
            set
            {
                _element = value;
                // Back-reference so the element can reach its layout item; Control, ControlType
                // and Title derive from the element, hence the extra notifications.
                _element.Item = this;
                OnPropertyChanged("Element");
                OnPropertyChanged("Control");
                OnPropertyChanged("ControlType");
                OnPropertyChanged("Title");
            }
        }

        public ViewControl Control
        {
            // Null when the element is a ViewElement that is not a ViewControl.
            get { return this.Element as ViewControl; }
            set { this.Element = value; }
        }

        /// <summary>
        /// Gets or sets the type of the control.
        /// </summary>
        /// <value>The type of the control.</value>
        [XmlIgnore]
        [ViewProperty("SelectionChangedCommand", "Owner.ControlTypeSelectionChangedCommand")]
        [Display(Name = "Control Type")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "SelectableTypeList")]
        public ViewControlType ControlType
        {
            // The editor shows this as a combo box filled from SelectableTypeList; reading it
            // needs a non-null Element.
            get { return this.Element.ControlType; }
            set
            {
                // Selecting the current type again does nothing; a different type swaps the
                // element through SetControl, which copies settings from the old one.
                if (this.Element.ControlType != value)
                {
                    SetControl(value);
                }
            }
        }

        private string _bindPath;
        /// <summary>
        /// Shown as an editable combo box filled from BindPathList, so a path not in the list can
        /// also be typed.
        /// </summary>
        [ViewProperty("ItemsSource", "BindPathList")]
        [Display(Name = "Binding Path")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
		public string BindPath
		{
            get { return _bindPath; }
            set
            {
                _bindPath = value;
                OnPropertyChanged("BindPath");
                // The path lists and AddItemList are computed from BindPath, so they are announced
                // as changed. IsOneWay is recomputed only for a non-null path, and only once an
                // owner and a parent are reachable.
                OnPropertyChanged("AddItemList");
                OnPropertyChanged("BindablePathList");
                OnPropertyChanged("CommandList");

                if (value != null)
                {
                    SetIsOneWay();
                }
            }
		}

        /// <summary>
        /// Only the root's value is read: the Owner getter climbs to the root, so a value set on a
        /// child is never returned by Owner.
        /// </summary>
        internal IViewLayoutEditor _owner;
        [Browsable(false)]
        [XmlIgnore]
        public IViewLayoutEditor Owner
        {
            get 
            {
                ViewLayoutItem p = this;
                while (p.Parent != null)
                {
                    p = p.Parent;
                }
                return p._owner;
            }
            set { this._owner = value; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public ObservableCollection<ViewControlType> SelectableTypeList
        {
            get
            {
                ObservableCollection<ViewControlType> list = new ObservableCollection<ViewControlType>();
                // Cases are checked in order and the first match wins. DataGrid and ItemsControl
                // may only stay themselves or become UserControl, data-grid items switch among
                // column kinds, panels among panel types, and TabControl to itself or UserControl;
                // everything else gets the full list.
                switch (this.ControlType)
                {
                    case ViewControlType.DataGrid:
                        {
                            list.Add(ViewControlType.DataGrid);
                            list.Add(ViewControlType.UserControl);
                            return list;
                        }
                    case ViewControlType.ItemsControl:
                        {
                            list.Add(ViewControlType.ItemsControl);
                            list.Add(ViewControlType.UserControl);
                            return list;
                        }
                }
                if (this.Element.IsDataGridItem)
                {
                    list.Add(ViewControlType.DataGridTextColumn);
                    list.Add(ViewControlType.DataGridCheckBoxColumn);
                    list.Add(ViewControlType.DataGridComboBoxColumn);
                    return list;
                }
                if (this.Element.IsPanel)
                {
                    list.Add(ViewControlType.StackPanel);
                    list.Add(ViewControlType.Grid);
                    list.Add(ViewControlType.Canvas);
                    list.Add(ViewControlType.UserControl);
                    return list;
                }

                switch (this.ControlType)
                {
                    case ViewControlType.TabControl:
                        {
                            list.Add(ViewControlType.TabControl);
                            list.Add(ViewControlType.UserControl);
                            return list;
                        }
                }

                list.Add(ViewControlType.Label);
                list.Add(ViewControlType.TextBox);
                list.Add(ViewControlType.ListBox);
                list.Add(ViewControlType.ComboBox);
                list.Add(ViewControlType.RadioButtonList);
                list.Add(ViewControlType.ItemsControl);
                list.Add(ViewControlType.CheckBox);
                list.Add(ViewControlType.DatePicker);
                list.Add(ViewControlType.Hyperlink);
                list.Add(ViewControlType.Button);
                list.Add(ViewControlType.StackPanel);
                list.Add(ViewControlType.Grid);
                list.Add(ViewControlType.Canvas);
                list.Add(ViewControlType.TabControl);
                list.Add(ViewControlType.DataGrid);
                list.Add(ViewControlType.TreeView);
                list.Add(ViewControlType.Literal);
                list.Add(ViewControlType.UserControl);
                return list;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public ObservableCollection<string> BindPathList
        {
            get
            {
                // Buttons bind to commands, so they get ICommand paths; every other control gets
                // data paths.
                if (this.ControlType == ViewControlType.Button)
                {
                    return this.CommandList;
                }
                return this.BindablePathList;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public ObservableCollection<string> BindablePathList
        {
            get
            {
                List<string> bindablePath = new List<string>();
                // A child's BindPath is relative to its parent's binding type, so the candidates
                // come from the parent. The root lists paths of its own binding type, which is the
                // view-model type when its path is empty or '.'.
                MakeBindablePath(
                    bindablePath,
                    this.Parent != null ? this.Parent.GetBindingType() : this.GetBindingType(),
                    null,
                    0
                    );
                ObservableCollection<string> ret = new ObservableCollection<string>();
                // Sorted with the default string comparer into a fresh collection on each read, so
                // no two callers share a list.
                bindablePath
                    .OrderBy<string, string>(x => x) // なんと、Enumerableだけに定義。
                    .ToList()
                    .ForEach(x => ret.Add(x));
                return ret;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public ObservableCollection<string> CommandList
        {
            get
            {
                List<string> commandList = new List<string>();
                // Same walk as BindablePathList but with isData false, so only ICommand-typed
                // properties are collected, at the top level or one level down.
                MakeBindablePath(
                    commandList,
                    this.Parent != null ? this.Parent.GetBindingType() : this.GetBindingType(),
                    null,
                    0,
                    false
                    );
                ObservableCollection<string> ret = new ObservableCollection<string>();
                commandList
                    .OrderBy<string, string>(x => x) // なんと、Enumerableだけに定義。
                    .ToList()
                    .ForEach(x => ret.Add(x));
                return ret;
            }
        }

        /// <summary>
        /// リスト追加できるかどうかチェックする。
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public ObservableCollection<string> AddItemList
        {
            get
            {
                // Returns null, not an empty list, when the element cannot take children.
                if (!this.Element.CanAddChild)
                {
                    return null;
                }

                List<string> addList = new List<string>();
                // Offers the property names of this item's own binding type, e.g. for an item
                // bound to List<Order>, the properties of Order. A property is dropped when the
                // type declaring it is filtered out by IsListedType.
                Type t = this.GetBindingType();
                if (t != null)
                {
                    AddBindableType(addList, t, this.BindPath);
                }
                ObservableCollection<string> ret = new ObservableCollection<string>(addList.OrderBy<string, string>(x => x));
                return ret;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public ObservableCollection<ViewControlType> AddControlList
        {
            get
            {
                ObservableCollection<ViewControlType> list = new ObservableCollection<ViewControlType>();
                // Data-grid items take only column kinds as children and a TabControl only panel
                // types; any other element gets the full list.
                if (this.Element.IsDataGridItem)
                {
                    list.Add(ViewControlType.DataGridTextColumn);
                    list.Add(ViewControlType.DataGridCheckBoxColumn);
                    list.Add(ViewControlType.DataGridComboBoxColumn);
                    return list;
                }
                switch (this.ControlType)
                {
                    case ViewControlType.TabControl:
                        {
                            list.Add(ViewControlType.StackPanel);
                            list.Add(ViewControlType.Grid);
                            list.Add(ViewControlType.Canvas);
                            return list;
                        }
                }

                list.Add(ViewControlType.Label);
                list.Add(ViewControlType.TextBox);
                list.Add(ViewControlType.ListBox);
                list.Add(ViewControlType.ComboBox);
                list.Add(ViewControlType.RadioButtonList);
                list.Add(ViewControlType.ItemsControl);
                list.Add(ViewControlType.CheckBox);
                list.Add(ViewControlType.DatePicker);
                list.Add(ViewControlType.Hyperlink);
                list.Add(ViewControlType.Button);
                list.Add(ViewControlType.StackPanel);
                list.Add(ViewControlType.Grid);
                list.Add(ViewControlType.Canvas);
                list.Add(ViewControlType.TabControl);
                list.Add(ViewControlType.DataGrid);
                list.Add(ViewControlType.TreeView);
                list.Add(ViewControlType.Literal);
                list.Add(ViewControlType.UserControl);
                return list;
            }
        }

        public ObservableCollection<string> CreateChildBindablePath(string childPath)
        {
            if (this.BindablePathList==null)
            {
                return null;
            }

            // view側の作成
            ObservableCollection<string> childBindablePath = new ObservableCollection<string>();
            List<string> bindablePath = new List<string>();
            // childPath is resolved against the parent's binding type, so this item must have a
            // parent. A single-argument generic collection is then unwrapped: 'Orders' of type
            // List<Order> yields Order, whose properties are listed when IsListedType accepts it,
            // or its commands instead for a Button.
            Type t = this.GetProperyType(this.Parent.GetBindingType(), childPath);

            t = this.GetBindingType(t);
            if (IsListedType(t))
            {
                MakeBindablePath(
                    bindablePath,
                    t,
                    null,
                    0,
                    this.ControlType != ViewControlType.Button
                    );
            }
            bindablePath
                .OrderBy<string, string>(x => x) // なんと、Enumerableだけに定義。
                .ToList()
                .ForEach(x => childBindablePath.Add(x));

            return childBindablePath;
        }

        [Browsable(false)]
        [XmlIgnore]
        public bool IsRootElement
        {
            get
            {
                return (this.Parent == null);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewLayoutItem"/> class.
        /// </summary>
		public ViewLayoutItem()
		{
            // Caption starts as an empty string rather than null for items made without arguments,
            // such as by the XML serializer.
            this.Caption = "";
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewLayoutItem"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="name">The name.</param>
        /// <param name="type">The control type.</param>
        /// <param name="bindPath">The bind path.</param>
        /// <param name="info">The generator info.</param>
		internal ViewLayoutItem(ViewLayoutItem parent, string name, ViewControlType type, string bindPath, ViewLayoutGenerator.GeneratorInfo info)
			: this(parent, name, type, bindPath, info.IsReadOnly, info.DisplayName, info.Description, info.Group)
		{
		}

		/// <summary>
		/// Convenience overload: the header becomes the caption and the item starts two-way.
		/// </summary>
		public ViewLayoutItem(ViewLayoutItem parent, string name, ViewControlType type, string bindPath = null, string header = null)
			: this(parent, name, type, bindPath, false, header)
		{
		}

		/// <summary>
		/// Wraps an already built element instead of creating one from a control type.
		/// </summary>
		public ViewLayoutItem(ViewLayoutItem parent, string name, ViewElement custom)
			: this(parent, name, custom, null, false, null)
		{
		}

		public ViewLayoutItem(ViewLayoutItem parent, string name, ViewControlType type, string bindPath, bool isReadonly, string caption, string description = null, string group = null)
		{
			this.Parent = parent;
			this.Name = name;
			this.BindPath = bindPath;
			// BindPath is set before IsOneWay, so the isReadonly argument overrides whatever
			// SetIsOneWay derived from the property's setter.
			this.IsOneWay = isReadonly;
			this.Caption = caption ?? name??"";
			this.Description = description;
			this.Group = group;

			// The element is created last; until then Element is null, so members that read it,
			// such as ControlType and Title, must not be used.
			this.Element = ViewControlTypeExtenion.Create(type);
		}

		public ViewLayoutItem(ViewLayoutItem parent, string name, ViewElement custom, string bindPath, bool isReadonly, string caption, string description = null)
		{
			this.Parent = parent;
			this.Name = name;
			this.Caption = caption ?? name ?? "";
			this.BindPath = bindPath;

			this.Element = custom;
			// IsOneWay is assigned after BindPath here as well, so the argument overrides any
			// value SetIsOneWay computed.
			this.IsOneWay = isReadonly;
		}

        public List<XamlNode> CreateXaml(XamlNode parent)
        {
            XamlNodeCreatedEventArgs e = new XamlNodeCreatedEventArgs();
            e.Parent = parent;
            // Node building is delegated to the element; CreatedXaml handlers then see and may
            // change the result.
            e.Xaml = this.Element.CreateXaml(parent);
            
            OnCreatedXaml(e);
            
            // Returns e.Xaml as the handlers left it, which may be a different list from the one
            // the element produced.
            return e.Xaml;
        }

        protected void OnCreatedXaml(XamlNodeCreatedEventArgs e)
        {
            if (CreatedXaml != null)
            {
                CreatedXaml(this, e);
            }
        }

        public void SetControl(ViewControlType type)
        {
            ViewElement oldCon = this._element;
            // The field is set directly rather than through the Element setter. The old element,
            // when there is one, passes its settings to the new one through CopyFrom, and the same
            // change notifications as the setter follow.
            this._element = ViewControlTypeExtenion.Create(type);
            this._element.Item = this;
            if (oldCon != null)
            {
                this._element.CopyFrom(oldCon);
            }
            
            OnPropertyChanged("Element");
            OnPropertyChanged("Control");
            OnPropertyChanged("ControlType");
            OnPropertyChanged("Title");
        }

        /// <summary>
        /// Finds the child.
        /// </summary>
        /// <param name="name">The name.</param>
        public ViewLayoutItem FindChild(string name)
        {
            // Depth-first, pre-order search that includes this item, and the first match wins; a
            // null name matches an item whose Name is null.
            if (this.Name == name)
            {
                return this;
            }
            foreach (var item in this.Children)
            {
                var child = item.FindChild(name);
                if (child != null)
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds after.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddAfter(ViewLayoutItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // The root has no siblings, so nothing can be placed after it.
            if (this.Parent == null)
            {
                throw new ArgumentException("cannot add after this node.");
            }
            this.Parent.Children.Insert(this.Parent.Children.IndexOf(this) + 1, item);
            item.Parent = this.Parent;
            // Insert fires the Children Add handler, which sets Parent as well. RenameChildren
            // then renumbers the inserted subtree against the whole tree, e.g. a second 'Address'
            // becomes 'Address1'.
            item.RenameChildren();
        }

        /// <summary>
        /// Ups this instance.
        /// </summary>
        public void Up()
        {
            if (this.Parent == null)
            {
                return;
            }
            int currentIndex = this.Parent.Children.IndexOf(this);
            if (currentIndex == 0)
            {
                return;
            }
            // Move(from, to) takes the previous sibling and places it at this item's index, so the
            // two swap and this item moves up one, e.g. from index 2 to 1.
            Parent.Children.Move(currentIndex - 1, currentIndex);
        }

        /// <summary>
        /// Downs this instance.
        /// </summary>
        public void Down()
        {
            if (this.Parent == null)
            {
                return;
            }
            int currentIndex = this.Parent.Children.IndexOf(this);
            if (currentIndex == this.Parent.Children.Count - 1)
            {
                return;
            }
            // The next sibling is moved to this index, so this item moves down one; the last item
            // has no next sibling and stays put.
            Parent.Children.Move(currentIndex + 1, currentIndex);
        }

        /// <summary>
        /// Lefts this instance.
        /// </summary>
        public void Left()
        {
            // Outdents the item. Only an item inside a panel that is not the root can move out,
            // and it becomes the next sibling of that panel.
            if (this.Parent == null || this.Parent.Parent == null || !this.Parent.Element.IsPanel)
            {
                return;
            }
            var oldBindPath = this.Parent.BindPath;
            this.Parent.Children.Remove(this);
            // The parent's path is captured first. After Remove, Parent still refers to the old
            // panel because the Children handler reacts only to Add, so AddAfter places this item
            // after that panel and reassigns Parent to the panel's parent.
            this.Parent.AddAfter(this);
            if (!string.IsNullOrEmpty(oldBindPath) && !string.IsNullOrEmpty(this.BindPath))
            {
                // Makes the path relative to the new parent by prefixing the old panel's path:
                // panel 'Customer' and item 'Name' give 'Customer.Name'. An empty path on either
                // side is left unchanged.
                this.BindPath = oldBindPath + "." + this.BindPath;
            }
        }

        /// <summary>
        /// Rights this instance.
        /// </summary>
        public void Right()
        {
            if (this.Parent == null)
            {
                return;
            }
            // Indents the item: it moves to the end of the previous sibling, which must be a
            // panel. The first item has no previous sibling and stays.
            int currentIndex = this.Parent.Children.IndexOf(this);
            if (currentIndex == 0)
            {
                return;
            }
            var prev = this.Parent.Children[currentIndex - 1];
            if (!prev.Element.IsPanel)
            {
                return;
            }
            this.Parent.Children.Remove(this);
            prev.AddChild(this);
            // Makes the path relative to the new panel. With panel 'Customer', 'Customer' becomes
            // '' and 'Customer.Name' becomes 'Name'; other paths, or a panel without a path, leave
            // it unchanged.
            if (!string.IsNullOrEmpty(prev.BindPath))
            {
                if (this.BindPath == prev.BindPath)
                {
                    this.BindPath = "";
                }
                else if (this.BindPath != null && this.BindPath.StartsWith(prev.BindPath + "."))
                {
                    this.BindPath = this.BindPath.Substring(prev.BindPath.Length + 1);
                }
            }
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="item">The item.</param>
        public ViewLayoutItem AddChild(ViewLayoutItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this.Children.Add(item);
            item.Parent = this;
            // Renaming after the item is linked lets ConfirmName reach the root through Parent, so
            // uniqueness is checked against the whole tree.
            item.RenameChildren();
            return item;
        }

        /// <summary>
        /// Adds the first.
        /// </summary>
        /// <param name="item">The item.</param>
        public ViewLayoutItem AddFirst(ViewLayoutItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // Same as AddChild, but inserts at index 0.
            this.Children.Insert(0, item);
            item.Parent = this;
            item.RenameChildren();
            return item;
        }

        /// <summary>
        /// Removes this instance.
        /// </summary>
        public void Remove()
        {
            if (this.Parent == null)
            {
                // The root cannot be removed because it has no parent collection; Remove does not
                // change the removed item's own Parent field.
                throw new ArgumentException("cannot remove");
            }
            this.Parent.Children.Remove(this);
        }

        /// <summary>
        /// Renames the children.
        /// </summary>
        internal void RenameChildren()
        {
            var currentName = this.Name;
            // The name is cleared before checking, so the item does not count as a duplicate of
            // itself; children are renamed after their parent, top-down.
            this.Name = null;
            Rename(currentName);
            foreach (var item in this.Children)
            {
                item.RenameChildren();
            }
        }

        /// <summary>
        /// Renames the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        internal void Rename(string name)
        {
            // A null name, or one not used anywhere in the tree, is kept as it is. Otherwise
            // suffixes 1 to 999 are tried: with 'Name' and 'Name1' taken, the result is 'Name2'.
            // If all are taken, Name is left as it was before the call.
            if (name == null || ConfirmName(name))
            {
                this.Name = name;
                return;
            }
            for (int i = 1; i < 1000; i++)
            {
                if (ConfirmName(name + i.ToString()))
                {
                    this.Name = name + i.ToString();
                    return;
                }
            }
        }

        public bool IsListedType(Type t)
        {
            // With the setting off, every type is listed, and types without a namespace are always
            // listed. Any namespace starting with 'System' is excluded, e.g. System.String or
            // List<T>, while a view-model type in another namespace is listed.
            if (!ViewMakerSettings.Instance.EnableBindingPathFilter)
            {
                return true;
            }
            if (t.Namespace == null)
            {
                return true;
            }
            if (t.Namespace.StartsWith("System"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Confirms the name.
        /// </summary>
        /// <param name="newName">The new name.</param>
        public bool ConfirmName(string newName)
        {
            // Uniqueness is checked from the root, so names must be unique across the whole tree,
            // not just among siblings.
            ViewLayoutItem parent = this;
            while (parent.Parent != null)
            {
                parent = parent.Parent;
            }
            return !IsDuplicate(parent, newName);
        }

        /// <summary>
        /// Determines whether the specified item is duplicate.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="name">The name.</param>
        private bool IsDuplicate(ViewLayoutItem item, string name)
        {
            // Null or empty names never count as duplicates, so any number of unnamed items can
            // coexist.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            if (item.Name == name)
            {
                return true;
            }
            foreach (var child in item.Children)
            {
                if (IsDuplicate(child, name))
                {
                    return true;
                }
            }
            return false;
        }

        private void AddBindableType(List<string> addlist, Type type, string parentPath = null)
        {
            foreach (var prop in type.GetProperties())
            {
                // Checks prop.DeclaringType, so properties inherited from a filtered type, such as
                // one declared on a System base class, are left out.
                if(IsListedType(GetBindingType(prop.DeclaringType)))
                    addlist.Add(prop.Name);
            }
        }
        
        /// <summary>
        /// Gets the binding source.
        /// </summary>
        internal Type GetBindingType()
        {
            // Without an owner or a view-model type nothing can be resolved, and each item in the
            // tree returns null because all share the root's owner.
            if (this.Owner == null || Owner.ViewModelType == null)
            {
                return null;
            }

            Type t;
            if (this.Parent != null)
            {
                // Resolution recurses through every ancestor. An empty, '.' or unresolved path
                // keeps the parent's type, because GetProperyType then returns the type it was
                // given.
                t = GetProperyType(this.Parent.GetBindingType(), this.BindPath);
            }
            else if (string.IsNullOrWhiteSpace(this.BindPath) || this.BindPath == ".") // ルートは「.」限定。
            {
                t = Owner.ViewModelType;
            }
            else
            {
                t = GetProperyType(Owner.ViewModelType, this.BindPath);
            }
            // The result is unwrapped, so an item bound to List<Order> reports Order.
            return GetBindingType(t);
        }

        private Type GetBindingType(Type t)
        {
            // Only generic IEnumerable types with exactly one type argument are unwrapped.
            // List<Order> gives Order, while Dictionary<string, Order>, which has two arguments,
            // and non-generic string are returned unchanged.
            if (!t.IsGenericType)
            {
                return t;
            }
            if (!typeof(IEnumerable).IsAssignableFrom(t))
            {
                return t;
            }
            if(t.GetGenericArguments().Length !=1)
            {
                return t;
            }
            return t.GetGenericArguments()[0];
        }
        
        /// <summary>
        /// Makes the bindable path.
        /// </summary>
        /// <param name="bindablePath">The bindable path.</param>
        /// <param name="type">The type.</param>
        /// <param name="parentPath">The parent path.</param>
        private void MakeBindablePath(List<string> bindablePath, Type type, string parentPath, int deep, bool isData = true)
        {
            // With no owner or view model type there is nothing to list.
            if (type == null)
            {
                return;
            }
            foreach (PropertyInfo prop in type.GetProperties())
            {
                // Properties declared on filtered types, such as those inherited from System base
                // classes, are skipped, along with any nesting below them.
                if (!IsListedType(prop.DeclaringType))
                {
                    continue;
                }
                // Paths are dotted from the top, e.g. parentPath 'Customer' and property 'Name'
                // give 'Customer.Name'.
                var path = parentPath != null ? parentPath + "." + prop.Name : prop.Name;

                // isData true collects non-command properties and false collects only ICommand
                // properties. Either way the walk continues below each listed property, so nested
                // commands such as 'Child.SaveCommand' are found.
                if (isData)
                {
                    if (!typeof(ICommand).IsAssignableFrom(prop.PropertyType))
                    {
                        bindablePath.Add(path);
                    }
                }
                else
                {
                    if (typeof(ICommand).IsAssignableFrom(prop.PropertyType))
                    {
                        bindablePath.Add(path);
                    }
                }

                // ネストしてMakeBindablePathをするかどうかは、指定のあるなしは考慮しない！
                if (IsListedType(prop.PropertyType) && deep < MakeBindablePathDeepSize)
                {
                    // Recursion stops once deep reaches MakeBindablePathDeepSize; with 1, level 0
                    // recurses once and level 1 does not.
                    this.MakeBindablePath(bindablePath, prop.PropertyType, path, deep + 1, isData);
                }
            }
        }

        // path = Name1.Name2.Name3
        private Type GetProperyType(Type type, string path)
        {
            if (type == null)
            {
                return null;
            }

            // Falls back to the given type when the path resolves to no property, so '', '.' or an
            // unknown first name keep the type unchanged.
            var prop = GetBindingPropInfo(type, path);
            if (prop != null)
            {
                return prop.PropertyType;
            }
            return type;
        }

        private void SetIsOneWay()
        {
            // Only children with a reachable owner are checked, because the property is looked up
            // on the parent's binding type.
            if (this.Owner == null || this.Parent == null)
            {
                return;
            }

            var prop = GetBindingPropInfo(this.Parent.GetBindingType(), this.BindPath);
            if (prop != null)
            {
                // Read-only when there is no public setter, e.g. a get-only property or one with a
                // private set.
                this.IsOneWay =  (prop.GetSetMethod() == null || prop.CanWrite == false);
            }
        }

        /// <summary>
        /// 指定されたBindPathをたどって、一番深い層のプロパティ情報を返す。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="path"></param>
        private PropertyInfo GetBindingPropInfo(Type type, string path)
        {
            if (type == null)
            {
                return null;
            }
            // Empty and '.' mean the source itself, so there is no property to return.
            if (string.IsNullOrEmpty(path) || path == ".")
            {
                return null;
            }

            var qry = path.Split(new char[] { '.' });

            var prop = type.GetProperty(qry[0]);
            if (prop != null)
            {
                var t = prop.PropertyType;
                // Each segment is looked up on the previous property's type. The walk stops at the
                // first unknown segment and returns the deepest property found, so
                // 'Customer.Nickname' without Nickname returns Customer; the result is null only
                // when the first segment is unknown.
                for (var i = 1; i < qry.Length; i++)
                {
                    var tmp = t.GetProperty(qry[i]);
                    if (tmp == null)
                    {
                        break;
                    }
                    prop = tmp;
                    t = prop.PropertyType;
                }
                return prop;
            }

            return null;
        }
    }
}
