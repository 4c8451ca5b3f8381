/*
 * Adds font size, foreground and background attributes to a control's XAML node after the base
 * attributes, taking each value from the nearest ancestor when the control sets none.
 */
namespace ViewMaker.Core.Controls
{
    public abstract class ControlViewControl : ViewControl
    {
        public class Properties : ViewControl.Properties
        {

        }

        protected override void ApplyBaseProperty(XamlNode node)
        {
            base.ApplyBaseProperty(node);

            // Invariant culture keeps a dot as the decimal separator, so 12.5 is written as 12.5
            // under any locale.
            var FontSize = GetFontSize();
            if (FontSize != null)
                node.SetAttribute("FontSize", FontSize.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));

            var Foreground = GetForeground();
            if (!string.IsNullOrEmpty(Foreground))
                node.SetAttribute("Foreground", Foreground);

            var Background = GetBackground();
            if (!string.IsNullOrEmpty(Background))
                node.SetAttribute("Background", Background);
        }

        
    }
}
