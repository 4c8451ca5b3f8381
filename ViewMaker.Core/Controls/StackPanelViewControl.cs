/*
 * Emits a StackPanel with the configured Orientation and appends its children in order, with no
 * positions computed. Header children go through CreateHeaderControl, which sets their attributes;
 * other children get SetItemAttribute before being appended. The result is the wrapper from
 * CreatePanel when one exists, else the StackPanel itself.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls {
    public class StackPanelViewControl : PanelViewControl {

        public class Properties : PanelViewControl.Properties {
            public const string Orientation = "Orientation";
        }       
        
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "OrientationList")]
		[Display(GroupName = "Layout")]
        public LayoutOrientation Orientation { get; set; }

        /// <summary>
        /// Header and item widths are always written, even when null. The constructor fills both
        /// from the stack panel settings.
        /// </summary>
        public override bool ShouldSerializeHeaderWidth() {
            return true;
        }

        public override bool ShouldSerializeItemWidth() {
            return true;
        }

        public StackPanelViewControl() {
            ControlType = ViewControlType.StackPanel;
            IsPanel = true;
            Orientation = LayoutOrientation.Vertical;
            HeaderWidth = ViewMakerSettings.Instance.DefaultStackPanelHeaderWidth;
            ItemWidth = ViewMakerSettings.Instance.DefaultStackPanelItemWidth;
        }

		//<StackPanel ...>            
		//.....
		//</StackPanel>
		public override List<XamlNode> CreateXaml(XamlNode parent) {

            XamlNode itemControl = CreatePanel(parent, "StackPanel");              
            itemControl.SetAttribute("Orientation", Orientation.ToString());

			//for children            
			foreach (ViewLayoutItem childItem in Item.Children) {
                
                //header
                var header = childItem.Element as HeaderViewControl;
                if (header != null)
                {
                    foreach(XamlNode node in CreateHeaderControl(childItem, itemControl))
                    {
                        itemControl.AppendChild(node);
                    }            
                    continue;
                }

                //item

				var childXamlNodes = childItem.CreateXaml(itemControl);
				foreach (var childXamlNode in childXamlNodes) {

					SetItemAttribute(childItem, childXamlNode);
                    itemControl.AppendChild(childXamlNode);                        
				}
            }

            // The DataContext binding and base properties go on the StackPanel itself, not on any
            // wrapper.
            SetBindingAttribute(itemControl, "DataContext", Item.BindPath, true);

            base.ApplyBaseProperty(itemControl);

            return new List<XamlNode>() { Decoration != null ? Decoration : itemControl };
        }       

        /// <summary>
        /// base.CopyFrom runs first, so the fixed Left position below overrides whatever
        /// HeaderPosition the source carried.
        /// </summary>
        internal override void CopyFrom(ViewElement source) {
            base.CopyFrom(source);

            //header只能在左边
            HeaderPosition = LayoutHeaderPosition.Left;
        }
	}
}
