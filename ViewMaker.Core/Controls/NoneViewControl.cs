/*
 * Placeholder control for ViewControlType.None that emits no XAML; it returns an empty list so
 * callers can still add its result to their own.
 */
using System.Collections.Generic;
namespace ViewMaker.Core.Controls
{
    public class NoneViewControl : ViewControl
    {
        public NoneViewControl()
        {
            ControlType = ViewControlType.None;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            return new List<XamlNode>();
        }
    }
}
