/*
 * Generates an SDK TreeView whose root items bind one-way to the item's path, using a
 * HierarchicalDataTemplate that binds each node's children and optionally shows DisplayMember in a
 * TextBlock. A set SelectedObject adds an interactivity behavior with a TwoWay binding, and
 * SelectedItemChangedCommand is attached through AddBehavior. Editor combo boxes draw their
 * suggestions from TreeViewItemBindableList, which is derived from the bind path.
 * ItemPropertyChanged raises a change for that list whenever BindPath changes, so the suggestions
 * stay current. The constructor hides the header, and width and height overrides are disabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using ViewMaker.Core.Silverlight;
using System.Windows.Data;

namespace ViewMaker.Core.Controls
{
    public class TreeViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            public const string ItemsSource = "ItemsSource";
            public const string DisplayMember = "DisplayMember";
            public const string IsSelected = "IsSelected";
            public const string IsExpanded = "IsExpanded";
            public const string SelectedObject = "SelectedObject";
            public const string SelectedItemChangedCommand = "SelectedItemChangedCommand";
        }

        /// <summary>
        /// Editable combo box: TreeViewItemBindableList supplies suggestions, but free text is
        /// accepted.
        /// </summary>
        [ViewProperty("ItemsSource", "TreeViewItemBindableList")]
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        public string ItemsSource { get; set; }

        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "TreeViewItemBindableList")]
        [ViewProperty("IsEditable", true)]
        public string DisplayMember { get; set; }

        /// <summary>
        /// The IsEnabled view property ties this editor to IsWpf, and SelectedObject below to
        /// IsSilverlight, so which ones can be edited depends on the target platform.
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "TreeViewItemBindableList")]
        [ViewProperty("IsEnabled", "IsWpf")]
        public string IsSelected { get; set; }

        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("IsEnabled", "IsWpf")]
        [ViewProperty("ItemsSource", "TreeViewItemBindableList")]
        public string IsExpanded { get; set; }

        [ViewProperty("IsEnabled", "IsSilverlight")]
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "BindablePathList")]
        public string SelectedObject { get; set; }

        [ViewProperty("IsEditable", true)]
        [Display(Name = "SelectedItemChanged", GroupName = "Command")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        public string SelectedItemChangedCommand { get; set; }

        /// <summary>
        /// Computed, so it is hidden from the property grid and from XML serialization. It is null
        /// when there is no bind path, otherwise the child paths returned by
        /// Item.CreateChildBindablePath.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public ObservableCollection<string> TreeViewItemBindableList
        {
            get
            {
                if (Item.BindPath == null) return null;
                return Item.CreateChildBindablePath(Item.BindPath);
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool CanOverrideWidth
        {
            get
            {
                return false;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public override bool CanOverrideHeight
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true unconditionally, so the vertical alignment is serialized in every case.
        /// </summary>
        public override bool ShouldSerializeVerticalAlignment()
        {
            return true;
        }

        public TreeViewControl()
        {
            ControlType = ViewControlType.TreeView;
            HeaderPosition = LayoutHeaderPosition.Hidden;
            StreachAlign();
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var xamls = base.CreateXaml(parent);

            var node = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "TreeView");
            var itemTemplateNode = node.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "TreeView.ItemTemplate");
            node.AppendChild(itemTemplateNode);
            var hierarchicalDataTemplate = node.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "HierarchicalDataTemplate");
            // AppendChild returns the appended node, and the template bindings below are placed on
            // that returned node.
            var htNode = itemTemplateNode.AppendChild(hierarchicalDataTemplate);

            SetBindingAttribute(node, "ItemsSource", Item.BindPath, true);
            // This ItemsSource is set on the template, so it names the child collection of each
            // node and the hierarchy repeats at every level.
            SetBindingAttribute(htNode, "ItemsSource", ItemsSource, true);

            if (!String.IsNullOrEmpty(DisplayMember))
            {
                var tb = htNode.AddElement("TextBlock");
                SetBindingAttribute(tb, "Text", DisplayMember, true);
            }

            // The behavior is parsed from literal text carrying its own vg namespace declaration.
            // The {{ and }} are String.Format escapes, so SelectedObject "Current" yields
            // vg:SelectedObject="{Binding Path=Current, Mode=TwoWay}".
            if (!String.IsNullOrEmpty(SelectedObject))
            {
                var beh = node.CreateElement("i", "http://schemas.microsoft.com/expression/2010/interactivity", "Interaction.Behaviors");
                node.AppendChild(beh);
                var trv = node.ParseElement(String.Format(@"<vg:TreeViewItemBehavior vg:SelectedObject=""{{Binding Path={0}, Mode=TwoWay}}"" xmlns:vg=""clr-namespace:ViewMaker.Core.Silverlight;assembly=SilverlightViewMaker.Core"" />", SelectedObject));
                beh.AppendChild(trv);
            }

            if (!String.IsNullOrEmpty(SelectedItemChangedCommand))
            {
                AddBehavior(node, "TreeViewSelectedItemChangedBehavior", SelectedItemChangedCommand);
            }

            ApplyBaseProperty(node);
            xamls.Add(node);

            return xamls;
        }

        /// <summary>
        /// Base handling runs first; the computed suggestion list is then announced as changed,
        /// because it depends on BindPath.
        /// </summary>
        protected override void ItemPropertyChanged(PropertyChangedEventArgs e)
        {
            base.ItemPropertyChanged(e);
            if (e.PropertyName == "BindPath")
            {
                OnPropertyChanged("TreeViewItemBindableList");
            }
        }
    }
}
