/*
 * Describes a check box in a generated view and emits its XAML. CreateXaml takes the nodes the
 * base control produces and appends a CheckBox element bound to the item's path, then adds the
 * optional three-state and checked/unchecked command settings. The ShouldSerialize method keeps an
 * unset IsThreeState out of serialized output.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls
{
    public class CheckBoxViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            public const string Content = "Content";
            public const string IsThreeState = "IsThreeState";
            public const string CheckedUncheckedCommand = "CheckedUncheckedCommand";
        }

        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "BindablePathList")]
        public string Content { get; set; }

        /// <summary>
        /// Null means the attribute is left off and the control's default applies;
        /// ShouldSerializeIsThreeState relies on the same null test.
        /// </summary>
        public bool? IsThreeState { get; set; }

        #region CheckedUncheckedBehavior
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [Display(GroupName = "Command")]
        public string CheckedUncheckedCommand { get; set; }
        #endregion

        public CheckBoxViewControl()
        {
            ControlType = ViewControlType.CheckBox;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> list = base.CreateXaml(parent);
            // The base nodes stay first in the returned list, so the CheckBox element is always
            // the last entry.
            var node = parent.CreateElement("CheckBox");

            SetBindingAttribute(node, "IsChecked", Item.BindPath, Item.IsOneWay);
            SetBindingAttribute(node, "Content", this.Content, true);

            if (IsThreeState != null)
            {
                // bool.ToString writes "True" or "False", which XAML accepts for a boolean
                // attribute.
                node.SetAttribute("IsThreeState", IsThreeState.ToString());
            }
            #region CheckedUncheckedBehavior
            if (!string.IsNullOrEmpty(CheckedUncheckedCommand))
            {
                AddBehavior(node, "CheckedUncheckedBehavior", CheckedUncheckedCommand);
            }
            #endregion

            ApplyBaseProperty(node);
            list.Add(node);
            return list;
        }

        /// <summary>
        /// Fixed at false, and excluded from XML serialization and from the property browser.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public override bool CanOverrideWidth
        {
            get { return false; }
        }

        public virtual bool ShouldSerializeIsThreeState()
        {
            return IsThreeState != null;
        }
    }
}
