/*
 * Embeds a user control chosen by assembly-qualified type name. TypeNameList offers exported
 * UserControl types from the assembly of the item's binding type. When TypeName is set, CreateXaml
 * wraps an element built by GetUcXaml in a stretched ContentControl and binds the inner element's
 * DataContext to the item's path. IsEnabled and Visibility are cleared on the inner element and
 * bound on the wrapper, while the name is cleared on the wrapper and put on the inner element.
 * Without a TypeName, only the base class's nodes are returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using ViewMaker.Core.Silverlight;
using System.Windows.Controls;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    public class UserControlViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            public const string TypeName = "TypeName";
        }
        
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "TypeNameList")]
        [View(ViewControlType.ComboBox)]
        public string TypeName { get; set; }
        
        [Browsable(false)]
        [XmlIgnore]
        public override bool CanOverrideWidth
        {
            get
            {
                return false;
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public override bool CanOverrideHeight
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Recomputed on every read by reflecting over all exported types of that assembly.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public List<string> TypeNameList
        {
            get
            {
                return Item.GetBindingType().Assembly.GetExportedTypes()
                    .Where(x => typeof (UserControl).IsAssignableFrom(x))
                    .Select(x => x.AssemblyQualifiedName)
                    .ToList();

            }
        }

        public UserControlViewControl()
        {
            ControlType = ViewControlType.UserControl;
            IsPanel = false;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var xamls = base.CreateXaml(parent);

            if (!String.IsNullOrEmpty(TypeName))
            {
                var contentControl = parent.CreateElement("ContentControl");
                contentControl.SetAttribute("HorizontalContentAlignment", LayoutHorizontalAlignment.Stretch.ToString());
                contentControl.SetAttribute("VerticalContentAlignment", LayoutVerticalAlignment.Stretch.ToString());
                var node = contentControl.ParseElement(GetUcXaml());
                contentControl.AppendChild(node);
                SetBindingAttribute(node, "DataContext", Item.BindPath, true);
                ApplyBaseProperty(node);
                // Whatever ApplyBaseProperty wrote for these two is removed from the inner
                // element, so the bindings below act on the ContentControl alone.
                node.SetAttribute("IsEnabled", null);
                node.SetAttribute("Visibility", null);
                if (!String.IsNullOrEmpty(IsEnabled))
                {
                    SetBindingAttribute(contentControl, "IsEnabled", IsEnabled, true);
                }
                if (!String.IsNullOrEmpty(IsVisibile))
                {
                    // The converter clause rides on the path text; IsVisibile "ShowDetails" gives
                    // "ShowDetails, Converter={StaticResource BooleanToVisibilityConverter}", so
                    // that resource must exist where the view is loaded.
                    SetBindingAttribute(contentControl, "Visibility", IsVisibile + ", Converter={StaticResource BooleanToVisibilityConverter}", true);
                }
                // The name ends up only on the inner control, and only when Item.Name is not
                // blank.
                contentControl.SetAttribute("Name", null);
                if (!String.IsNullOrWhiteSpace(Item.Name))
                {
                    node.SetAttribute("Name", Item.Name);
                }
                xamls.Add(contentControl);
            }


            return xamls;
        }

        /// <summary>
        /// For "Shop.Views.OrderView, Shop", part 0 ends in "OrderView", which becomes the element
        /// name. The index is 20 - 9 - 1 = 10, so the CLR namespace is "Shop.Views" and the
        /// assembly is "Shop". The result is &lt;uc:OrderView
        /// xmlns:uc="clr-namespace:Shop.Views;assembly=Shop"/&gt;.
        /// </summary>
        private string GetUcXaml()
        {
            if (String.IsNullOrEmpty(TypeName)) throw new NotSupportedException("TypeName is null or empty");

            var asmQualifiedNamespace = TypeName.Split(',');
            // Fewer than two comma parts means no assembly name is present.
            if (asmQualifiedNamespace.Length < 2) throw new NotSupportedException("TypeName is invalid format");
            var @namespace = asmQualifiedNamespace[0].Split('.').Last().Trim();
            var index = asmQualifiedNamespace[0].Length - @namespace.Length - 1;
            // A type name with no dot, such as "OrderView", gives 9 - 9 - 1 = -1; this clamps it
            // to 0, leaving an empty namespace.
            if (index < 0) index = 0;
            var namespaceWithoutNS = asmQualifiedNamespace[0].Substring(0, index).Trim();
            var asm = asmQualifiedNamespace[1].Trim();

            var xaml = @"<uc:" + @namespace + " xmlns:uc=\"clr-namespace:" + namespaceWithoutNS + ";assembly=" + asm + "\"" + "/>";

            return xaml;
        }
    }
}
