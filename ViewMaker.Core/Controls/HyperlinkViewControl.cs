/*
 * Emits a HyperlinkButton after whatever nodes the header base class produces. Content is bound
 * one-way to the item's path. A non-empty Command takes precedence and is bound through
 * CommandGroup, so no NavigateUri is emitted in that case. Otherwise NavigateUri is bound to the
 * explicit NavigateUri, or to the item's path when that is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ViewMaker.Core.Silverlight;
namespace ViewMaker.Core.Controls
{
    public class HyperlinkViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            public const string Command = "Command";
            public const string NavigateUri = "NavigateUri";
            public const string DisableRequestNavigation = "DisableRequestNavigation";
        }
        
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [Display(GroupName = "Command")]
        public string Command { get; set; }

        public string NavigateUri { get; set; }

        [Display(Name = "Disable Navigation")]
        [ViewProperty("IsEnabled", "IsWpf")]
        public bool DisableRequestNavigation { get; set; }

        public HyperlinkViewControl()
        {
            ControlType = ViewControlType.Hyperlink;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var xamls = base.CreateXaml(parent);

            var node = parent.CreateElement("HyperlinkButton");

            SetBindingAttribute(node, "Content", Item.BindPath, true);
            // An empty Command string counts as unset and falls through to navigation.
            if (!String.IsNullOrEmpty(Command))
            {
                SetBindingAttribute(node, CommandGroup, Command, true);
            }
            else
            {
                // The ?? falls back only on null, so an empty NavigateUri string is bound as it is
                // rather than replaced by the bind path.
                SetBindingAttribute(node, "NavigateUri", NavigateUri ?? Item.BindPath, true);
            }

            ApplyBaseProperty(node);

            xamls.Add(node);
            return xamls;
        }
    }
}
