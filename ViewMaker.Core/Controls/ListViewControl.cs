/*
 * Describes list-style controls bound to a collection. ItemsSource names the bound collection,
 * while SelectedValuePath and DisplayMemberPath choose how selection and display work. A fixed
 * list of strings can be kept as well: it lives in an observable collection that the edit dialog
 * changes in place, and the Items array is the form written to and read from XML. BindSelectedItem
 * turns these settings into selection bindings on a XAML node.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using ViewMaker.Core.ViewModels;
using System.Xml;

namespace ViewMaker.Core.Controls
{
    public class ListViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            public const string ItemsSource = "ItemsSource";
            public const string SelectedValuePath = "SelectedValuePath";
            public const string DisplayMemberPath = "DisplayMemberPath";
            public const string SelectionChangedCommand = "SelectionChangedCommand";
        }

        private string _itemSource;
        
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "BindablePathList")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        public string ItemsSource 
        {
            get 
            { return _itemSource; }
            // Also raises SelectedValueList, so the combo boxes for SelectedValuePath and
            // DisplayMemberPath, which list from it, refresh when the source changes.
            set
            {
                _itemSource = value;
                OnPropertyChanged(Properties.ItemsSource);
                OnPropertyChanged("SelectedValueList");
            }
        }

        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "SelectedValueList")]
        [View(ViewControlType.ComboBox)]
        public virtual string SelectedValuePath { get; set; }

        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "SelectedValueList")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        public virtual string DisplayMemberPath { get; set; }

        /// <summary>
        /// Array view of ItemsList used for XML; the getter returns a copy, so changing the array
        /// leaves the list untouched.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string[] Items
        {
            get 
            {
                if (ItemsList == null)
                    return null;
                return ItemsList.ToArray();
            }
            set 
            {
                // Null drops the list entirely; any other array is copied into the existing
                // collection, keeping the same instance that editors and bindings hold.
                if (value == null)
                {
                    ItemsList = null;
                    return;
                }
                ItemsList.Clear();                
                foreach (var val in value)
                    ItemsList.Add(val);               
            }

        }

        /// <summary>
        /// Not saved directly; its contents travel through Items.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public ObservableCollection<string> ItemsList { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "")]
        [System.Xml.Serialization.XmlIgnore]
        [ViewProperty(HyperlinkViewControl.Properties.Command, "EditItemsCommand")]
        [View(ViewControlType.Hyperlink)]
        public virtual string EditItemsLink { get { return "Items"; } }

        /// <summary>
        /// Each read builds a new command; running it opens a string-list editor over ItemsList
        /// itself, so edits land directly in the control's list.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public System.Windows.Input.ICommand EditItemsCommand
        {
            get
            {
                return CreateCommand(
                    delegate
                    {
                        var vm = new StringListEditViewModel(ItemsList);
                        ViewUtil.ShowDialog(vm, true);
                    });
            }
        }

        [ViewProperty(ComboBoxViewControl.Properties.IsEditable, true)]
        [System.ComponentModel.DataAnnotations.Display(Name="SelectionChanged", GroupName = "Command")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty(ComboBoxViewControl.Properties.ItemsSource, "Item.CommandList")]
        public string SelectionChangedCommand { get; set; }

        #region IXmlSerialization

        /// <summary>
        /// Leaves Items out when null or empty, so saved XML has no empty element.
        /// </summary>
        public virtual bool ShouldSerializeItems()
        {
            return Items != null && Items.Count() > 0;
        }

        #endregion

        /// <summary>
        /// Candidate paths for SelectedValuePath and DisplayMemberPath, built by Item from
        /// ItemsSource; null until ItemsSource is set.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public ObservableCollection<string> SelectedValueList 
        {
            get 
            {
                if (ItemsSource == null)
                    return null;
                return Item.CreateChildBindablePath(ItemsSource);
            }
        }

        public ListViewControl()
        {
            ItemsList = new ObservableCollection<string>();
        }

        /// <summary>
        /// With a SelectedValuePath, the item's bind path goes to SelectedValue and the path picks
        /// the member; otherwise the whole selected object binds to SelectedItem. Only null takes
        /// the second branch, so an empty string still binds SelectedValue.
        /// </summary>
        protected void BindSelectedItem(XamlNode node)
        {
            if (SelectedValuePath != null)
            {
                SetBindingAttribute(node, "SelectedValue", Item.BindPath, Item.IsOneWay);
                node.SetAttribute("SelectedValuePath", SelectedValuePath);
            }
            else
            {
                SetBindingAttribute(node, "SelectedItem", Item.BindPath, Item.IsOneWay);
            }
            if (DisplayMemberPath != null)
                node.SetAttribute("DisplayMemberPath", DisplayMemberPath);
        }

        /// <summary>
        /// Copies every list setting, nulls included; Items passes through the array copy, so the
        /// two controls do not share one ItemsList.
        /// </summary>
        internal override void CopyFrom(ViewElement source)
        {
            base.CopyFrom(source);
            var c = source as ListViewControl;
            if (c != null)
            {               
                ItemsSource = c.ItemsSource;
                SelectedValuePath = c.SelectedValuePath;
                DisplayMemberPath = c.DisplayMemberPath;
                SelectionChangedCommand = c.SelectionChangedCommand;
                Items = c.Items;
            }
        }
    }
        
    
   
}
