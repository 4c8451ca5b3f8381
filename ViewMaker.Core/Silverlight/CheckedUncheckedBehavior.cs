/*
 * Runs a bound command whenever the attached toggle button is checked or unchecked. Before running
 * it, the CheckBox's IsChecked binding is pushed to its source, so the command sees the new state.
 * The command runs with a null parameter and without a CanExecute check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight
{
    public class CheckedUncheckedBehavior : Behavior<ToggleButton>
    {
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// The change callback is empty, and the command is read only when an event fires.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CheckedUncheckedBehavior), new PropertyMetadata(new PropertyChangedCallback(CommandCallback)));

        static void CommandCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Checked += new RoutedEventHandler(AssociatedObject_CheckedUnchecked);
            this.AssociatedObject.Unchecked += new RoutedEventHandler(AssociatedObject_CheckedUnchecked);
        }

        void AssociatedObject_CheckedUnchecked(object sender, RoutedEventArgs e)
        {
            if (Command == null) return;

            // OriginalSource is used, so the update happens only when the event came from a
            // CheckBox. Other toggle buttons run the command without an explicit source update.
            var checkbox = e.OriginalSource as CheckBox;
            if(checkbox!=null)
            {
                var exp=checkbox.GetBindingExpression(CheckBox.IsCheckedProperty);
                if(exp!=null)exp.UpdateSource();
            }
 
            Command.Execute(null);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // New delegate instances still remove the earlier handlers, because delegate equality
            // compares the target and the method.
            this.AssociatedObject.Checked -= new RoutedEventHandler(AssociatedObject_CheckedUnchecked);
            this.AssociatedObject.Unchecked -= new RoutedEventHandler(AssociatedObject_CheckedUnchecked);
        }
    }
}
