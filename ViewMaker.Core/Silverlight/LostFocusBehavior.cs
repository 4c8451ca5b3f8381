/*
 * Interactivity behavior that runs a bound ICommand with a null parameter whenever the attached
 * element loses focus. The handler is hooked in OnAttached and removed in OnDetaching, so the
 * element keeps no reference to the behavior once it is detached. A null command makes the event a
 * no-op.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight
{
    public class LostFocusBehavior : Behavior<UIElement>
    {
        #region Command
        /// <summary>
        /// A dependency property so that Command can be set by a XAML binding; its change callback
        /// does nothing.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(ICommand),
            typeof(LostFocusBehavior),
            new PropertyMetadata(CommandCallback));

        static void CommandCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        #endregion

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.LostFocus += AssociatedObject_LostFocus;
        }

        void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Command == null) return;
            Command.Execute(null);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
        }
    }
}
