/*
 * Lays children out on a Canvas at absolute positions. Each child keeps its own CanvasLeft and
 * CanvasTop. When one is missing it is filled in and stored back on the child's control: Left gets
 * 0, and Top gets a running y1 that grows by each child's Height or by the vertical offset
 * setting. The nodes produced for one child are placed side by side, starting from that child's
 * left edge.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace ViewMaker.Core.Controls {
    public class CanvasViewControl : PanelViewControl {

        /// <summary>
        /// Header and item widths are always written. The constructor fills both from the canvas
        /// settings.
        /// </summary>
        public override bool ShouldSerializeHeaderWidth() {
            return true;
        }

        public override bool ShouldSerializeItemWidth() {
            return true;
        }

        public CanvasViewControl() {
            ControlType = ViewControlType.Canvas;
            IsPanel = true;
            HeaderWidth = ViewMakerSettings.Instance.DefaultCanvasHeaderWidth;
            ItemWidth = ViewMakerSettings.Instance.DefaultCanvasItemWidth;
            HeaderPosition = LayoutHeaderPosition.Left;

        }

	
		public override List<XamlNode> CreateXaml(XamlNode parent) {
            XamlNode itemControl = CreatePanel(parent, "Canvas");
                      
			//children
			int y1 = 0;
			foreach (ViewLayoutItem childItem in Item.Children) {	

                //header
                var header = childItem.Element as HeaderViewControl;

                // Writing the defaults back means a later build reuses these positions. Example:
                // with no Heights and an offset of 30, three unpositioned children get tops 0, 30
                // and 60.
                childItem.Control.CanvasLeft = childItem.Control.CanvasLeft ?? 0;
                childItem.Control.CanvasTop = childItem.Control.CanvasTop ?? y1;

                int x = childItem.Control.CanvasLeft.Value;
                int y = childItem.Control.CanvasTop.Value;

                if (header != null)
                {

                    // A header child yields label and item nodes. Each node moves x right by the
                    // child's Width, else by ItemWidth, else by the horizontal offset. Example:
                    // with Width null and ItemWidth 100, the label sits at x and the item at
                    // x+100.
                    foreach (XamlNode node in CreateHeaderControl(childItem, itemControl))
                    {
                        
                        itemControl.AppendChild(node);

                        //for child
                        SetCanvasLeftTop(node, x, y);

                        //add width
                        x = x + (childItem.Control.Width ?? ItemWidth ?? ViewMakerSettings.Instance.CanvasHorizontalOffset);                                
                    }

                    //add height
                    y1 += childItem.Control.Height ?? ViewMakerSettings.Instance.CanvasVerticalOffset;

                    //加点高度间距
                    if (header.ActualHeaderPosition == LayoutHeaderPosition.Top)
                    {
                        y1 += ViewMakerSettings.Instance.CanvasVerticalOffset;
                    }
                    // Header children skip the plain-item path below, because CreateHeaderControl
                    // has already set their attributes.
                    continue;
                }            

				var childXamlNodes = childItem.CreateXaml(itemControl);
				foreach (var childXamlNode in childXamlNodes) {

					SetItemAttribute(childItem, childXamlNode);
					
					itemControl.AppendChild(childXamlNode);

                    //for child
                    SetCanvasLeftTop(childXamlNode, x, y);

                    //add width
                    x = x + (childItem.Control.Width ?? ItemWidth ?? ViewMakerSettings.Instance.CanvasHorizontalOffset);
				}

                //add height
                y1 += childItem.Control.Height ?? ViewMakerSettings.Instance.CanvasVerticalOffset;
            }

            SetBindingAttribute(itemControl, "DataContext", Item.BindPath, true);

            base.ApplyBaseProperty(itemControl);


            // When CreatePanel wrapped the canvas, the wrapper is returned, since the canvas is
            // its child.
            return new List<XamlNode>() { Decoration != null ? Decoration : itemControl };
		}

        private void SetCanvasLeftTop(XamlNode item, int x, int y)
        {
            //Canvsa的left和top属性，按需设置
            item.SetAttribute("Canvas.Left", x.ToString());
            item.SetAttribute("Canvas.Top", y.ToString());
        }
	}
}
