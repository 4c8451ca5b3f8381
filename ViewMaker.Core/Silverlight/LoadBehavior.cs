/*
 * Runs a bindable command with a null parameter when a FrameworkElement raises Loaded. The handler
 * is hooked in OnAttached and removed in OnDetaching, so a detached behavior no longer fires.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight
{
    public class LoadBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty
            CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(LoadBehavior),
            new PropertyMetadata(CommandCallback));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private static void CommandCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Loaded can be raised again when the element re-enters the visual tree, so the
            // command may run more than once.
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no command is bound.
            if (Command == null)
            {
                return;
            }
            Command.Execute(null);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }
    }
}
