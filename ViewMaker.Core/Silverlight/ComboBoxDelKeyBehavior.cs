/*
 * A ComboBox behavior that clears the selection when Delete is pressed, but only while IsEnabled
 * is true. It listens to KeyDown from the moment it is attached until it is detached.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows.Resources;

namespace ViewMaker.Core.Silverlight
{
    public class ComboBoxDelKeyBehavior : Behavior<ComboBox>
    {
        /// <summary>
        /// This backs IsEnabled. The key handler reads it on every key press, so changes take
        /// effect immediately.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached(
            "IsEnabled",
            typeof(bool),
            typeof(ComboBoxDelKeyBehavior),
            new PropertyMetadata(IsEnabledCallback));

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }


        static void IsEnabledCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        protected override void OnAttached()
        {
            base.OnAttached();
            
            this.AssociatedObject.KeyDown += new KeyEventHandler(AssociatedObject_KeyDown);
        }

        void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (e.Key != Key.Delete)
            {
                return;
            }

            // The event's original source must itself be the ComboBox. SelectedIndex -1 means no
            // item is selected.
            ComboBox target = e.OriginalSource as ComboBox;
            if (target != null)
            {
                target.SelectedIndex = -1;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // This unhooks the same handler method that OnAttached added, so key presses no longer
            // reach this behavior.
            this.AssociatedObject.KeyDown -= new KeyEventHandler(AssociatedObject_KeyDown);
        }
    }
}
