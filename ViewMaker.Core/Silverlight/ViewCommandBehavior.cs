/*
 * Behavior that hands its element to an IViewCommandHelper. Attach is called with the element when
 * the behavior attaches, and Detach when it detaches. Helper is read only at those two moments,
 * and a null Helper skips the call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.Silverlight {
    public class ViewCommandBehavior : Behavior<FrameworkElement>{

        #region Dependency Property

        /// <summary>
        /// Registered as an attached property, but read and set through the instance Helper
        /// wrapper.
        /// </summary>
        public static readonly DependencyProperty HelperProperty = DependencyProperty.RegisterAttached("Helper",
                                                typeof(IViewCommandHelper), typeof(ViewCommandBehavior), new PropertyMetadata(new PropertyChangedCallback(HelperCallback)));
        public IViewCommandHelper Helper {
            get { return (IViewCommandHelper) GetValue(HelperProperty); }
            set { SetValue(HelperProperty, value); }
        }

        private static void HelperCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        }
        #endregion

        #region action

        protected override void OnAttached() {
            base.OnAttached();
            if (Helper != null) {
                Helper.Attach(AssociatedObject);
            }
        }

        protected override void OnDetaching() {
            base.OnDetaching();
            if (Helper != null) {
                Helper.Detach();
            }
        }

        #endregion
    }
}
