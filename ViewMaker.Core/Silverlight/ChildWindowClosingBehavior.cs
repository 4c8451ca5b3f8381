/*
 * Lets a view model react to a ChildWindow closing. While attached, it forwards each Closing event
 * to a bindable Command and passes the CancelEventArgs as the parameter, so the command can set
 * Cancel and keep the window open. OnDetaching removes the handler that OnAttached added.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight
{
    public class ChildWindowClosingBehavior : Behavior<ChildWindow>
    {
        /// <summary>
        /// Registered as a dependency property so that Command can be set through a binding.
        /// </summary>
        public static readonly DependencyProperty
            CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ChildWindowClosingBehavior),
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
            AssociatedObject.Closing += AssociatedObject_Closing;
        }

        void AssociatedObject_Closing(object sender, CancelEventArgs e)
        {
            // With no command bound, the close goes ahead unchanged.
            if (Command == null)
            {
                return;
            }
            Command.Execute(e);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Closing -= AssociatedObject_Closing;
        }

    }
}
