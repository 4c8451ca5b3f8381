/*
 * Describes a combo box in a view layout and writes its XAML as either an editable AutoCompleteBox
 * or a plain ComboBox. Two settings rule each other out in the designer. IsEditable can be turned
 * on only while SelectedValuePath and DisplayMemberPath are both empty, and the two paths can be
 * edited only while IsEditable is false. Each setter therefore also raises a change notice for the
 * derived enabled flag that reads it. CreateXaml adds its own node after whatever the base class
 * returned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    public class ComboBoxViewControl : ListViewControl
    {
        /// <summary>
        /// Name constants used as keys in the ViewProperty attributes, extending the base list with
        /// the two combo-box-only settings.
        /// </summary>
        public class Properties : ListViewControl.Properties
        {
            public const string IsEditable = "IsEditable";
            public const string EnableSetNullByDel = "EnableSetNullByDel";
        }

        public ComboBoxViewControl()
        {
            ControlType = ViewControlType.ComboBox;
        }

        /// <summary>
        /// In the designer this path is picked from SelectedValueList in an editable combo box, and
        /// it is disabled while IsEditable is true.
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [ViewProperty(Properties.ItemsSource, "SelectedValueList")]
        [ViewProperty(Properties.IsEditable, true)]
        [ViewProperty(Properties.IsEnabled, "IsEnableDisplayAndSelectedPath")]
        public override string SelectedValuePath
        {
            get
            {
                return base.SelectedValuePath;
            }
            set
            {
                base.SelectedValuePath = value;
                OnPropertyChanged("SelectedValuePath");
                // IsEnableIsEditable is computed from this path, so without this notice the
                // designer would keep a stale enabled state for IsEditable.
                OnPropertyChanged("IsEnableIsEditable");
            }
        }

        [View(ViewControlType.ComboBox)]
        [ViewProperty(Properties.ItemsSource, "SelectedValueList")]
        [ViewProperty(Properties.IsEditable, true)]
        [ViewProperty(Properties.IsEnabled, "IsEnableDisplayAndSelectedPath")]
        public override string DisplayMemberPath
        {
            get
            {
                return base.DisplayMemberPath;
            }
            set
            {
                base.DisplayMemberPath = value;
                OnPropertyChanged("DisplayMemberPath");
                // Same reason as for SelectedValuePath: the IsEditable enabled flag depends on
                // this value.
                OnPropertyChanged("IsEnableIsEditable");
            }
        }

        [ViewProperty(Properties.IsEnabled, "IsEnableIsEditable")]
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                _isEditable = value;
                OnPropertyChanged(Properties.IsEditable);
                // The two path properties are enabled from IsEnableDisplayAndSelectedPath, which
                // reads this value, so they must be told it changed.
                OnPropertyChanged("IsEnableDisplayAndSelectedPath");
            }
        }
        private bool _isEditable;

        [Browsable(false)]
        public bool IsEnableDisplayAndSelectedPath
        {
            get
            {
                return !IsEditable;
            }
        }

        [Browsable(false)]
        public bool IsEnableIsEditable
        {
            get
            {
                // True only when both paths are null or empty. For example, SelectedValuePath "Id"
                // with no DisplayMemberPath gives false, which disables IsEditable.
                return string.IsNullOrEmpty(SelectedValuePath) && string.IsNullOrEmpty(DisplayMemberPath);
            }
        }

        /// <summary>
        /// Shown as a hyperlink bound to EditItemsCommand, disabled while editable, excluded from
        /// XML serialization and given an empty display name.
        /// </summary>
        [View(ViewControlType.Hyperlink)]
        [XmlIgnore]
        [ViewProperty(Properties.IsEnabled, "IsEnableDisplayAndSelectedPath")]
        [ViewProperty(HyperlinkViewControl.Properties.Command, "EditItemsCommand")]
        [Display(Name = "")]
        public override string EditItemsLink
        {
            get
            {
                return base.EditItemsLink;
            }
        }

        [Display(Description = "enable to set null value by delete key")]
        public bool EnableSetNullByDel { get; set; }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            // Base output comes first, and this control's node is appended at the end of the list.
            var results = base.CreateXaml(parent);
            XamlNode node;
            if (IsEditable)
            {
                // The AutoCompleteBox lives in the System.Windows.Controls.Input assembly, so it
                // is emitted under the "input" prefix with that clr-namespace.
                node = parent.CreateElement(
                   "input", "clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls.Input",
                   "AutoCompleteBox");
                SetBindingAttribute(node, "ItemsSource", ItemsSource, true);
                // ItemsSource is passed true, while Text follows the item's own IsOneWay setting.
                SetBindingAttribute(node, "Text", Item.BindPath, Item.IsOneWay);
                // A prefix length of 0 with FilterMode None lets the drop-down open with no typed
                // text and list every item unfiltered.
                node.SetAttribute("MinimumPrefixLength", "0");
                node.SetAttribute("FilterMode", "None");

                if (!string.IsNullOrEmpty(SelectionChangedCommand))
                {
                    AddBehavior(node, "AutoCompleteBoxSelectionChangedBehavior", SelectionChangedCommand);
                }
            }
            else
            {
                node = parent.CreateElement("ComboBox");
                SetBindingAttribute(node, "ItemsSource", ItemsSource, true);
                // When fixed items exist, each one is written as a system:String child of
                // ComboBox.Items.
                if (ItemsList.Count > 0)
                {
                    var items = node.AddElement("ComboBox.Items");
                    foreach (var item in Items)
                    {
                        var stringitem = items.CreateElement("system", "clr-namespace:System;assembly=mscorlib", "String");
                        items.AppendChild(stringitem).InnerText = item;
                    }
                }
                BindSelectedItem(node);
                if (!string.IsNullOrEmpty(SelectionChangedCommand))
                {
                    AddBehavior(node, "SelectionChangedBehavior", SelectionChangedCommand);
                }
                // The delete-key behavior is added only when EnableSetNullByDel is set, and only
                // on the ComboBox branch.
                if (EnableSetNullByDel)
                {
                    AddGeneralBehavior(node, "ComboBoxDelKeyBehavior", "vg:IsEnabled=\"true\"");
                }
            }
            // Common base settings are applied to whichever node was built.
            ApplyBaseProperty(node);
            results.Add(node);
            return results;
        }
    }
}
