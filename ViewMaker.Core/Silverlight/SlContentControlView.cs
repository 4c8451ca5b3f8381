/*
 * Wraps a built Silverlight control as view content. On construction it turns off tab stop,
 * attaches a ViewCommandBehavior with a helper from the service locator, and applies the root
 * item's window font size and colors where they are set. Content returns the topmost ancestor
 * reached through Parent links.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.Silverlight
{
    public class SlContentControlView : IViewContent
    {
        private Control targetControl;

        public SlContentControlView(Control targetContent, ViewLayoutItem root)
        {
            targetControl = targetContent;
            targetControl.IsTabStop = false;
            var behavior = new ViewCommandBehavior { Helper = ServiceLocator.GetService<IViewCommandHelper>() };
            Interaction.GetBehaviors(targetControl).Add(behavior);
            SetContentControlInfo(root);
        }

        private void SetContentControlInfo(ViewLayoutItem root)
        {
            var win = root.Control.WindowSettings;
            // Each window setting is applied only when present, so unset values keep the control's
            // own defaults.
            if (win.FontSize != null)
            {
                targetControl.FontSize = win.FontSize.Value;
            }
            if (!string.IsNullOrEmpty(win.Foreground))
            {
                targetControl.Foreground = SilverlightUtil.GetColor(win.Foreground);
            }
            if (!string.IsNullOrEmpty(win.Background))
            {
                targetControl.Background = SilverlightUtil.GetColor(win.Background);
            }
        }

        public object Content
        {
            // Resolved on each read, so it reflects where the control is placed at that moment.
            get { return GetRootParent(targetControl); }
        }

        private FrameworkElement GetRootParent(FrameworkElement obj)
        {
            // Climbs while Parent is a FrameworkElement. With no such parent, the control itself
            // is returned.
            var parent = obj.Parent as FrameworkElement;
            if (parent == null)
            {
                return obj;
            }
            else
            {
                return GetRootParent(parent);
            }
        }
    }

}
