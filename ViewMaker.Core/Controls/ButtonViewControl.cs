/*
 * Describes a button in the layout model and turns it into a single XAML Button element. The
 * content is an Image when ImageSource is set, otherwise the item's caption as text. The binding
 * and the shared base properties are then applied to that same element.
 */
using System.Collections.Generic;
using ViewMaker.Core.Utils;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls {
    public class ButtonViewControl : ControlViewControl {

        public class Properties : ControlViewControl.Properties {
            /// <summary>
            /// Constant whose value matches the ImageSource property name.
            /// </summary>
            public const string ImageSource = "ImageSource";
        }

        [Display(Name="Image Source")]
        public string ImageSource { get; set; }
        
        public ButtonViewControl() {
			ControlType = ViewControlType.Button;

            RowSpan = 1;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent) {
            List<XamlNode> ret = new List<XamlNode>();

            //Button 
            var buttonControl = parent.CreateElement("Button");
            if (!string.IsNullOrEmpty(ImageSource)) {
                buttonControl.AddElement("Image").SetAttribute("Source", ImageSource);
            } else {
                buttonControl.InnerText = Item.Caption;
            }
            SetBindingAttribute(buttonControl, CommandGroup, Item.BindPath, true);
            ApplyBaseProperty(buttonControl);
            ret.Add(buttonControl);

            return ret;
        }
	}
}
