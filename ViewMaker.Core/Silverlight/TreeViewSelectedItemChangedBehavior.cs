/*
 * Runs a bound command each time the attached TreeView's selection changes, passing the newly
 * selected item as the parameter. Nothing runs when no command is set, and CanExecute is not
 * checked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight
{
    public class TreeViewSelectedItemChangedBehavior : Behavior<TreeView>
    {
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// The change callback is empty, and the command is read only when the event fires.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(TreeViewSelectedItemChangedBehavior), new PropertyMetadata(new PropertyChangedCallback(CommandCallback)));

        static void CommandCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.SelectedItemChanged += AssociatedObject_SelectedItemChanged;
        }

        void AssociatedObject_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (Command == null) return;
            // NewValue is the item just selected and may be null when the selection is cleared.
            Command.Execute(e.NewValue);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.SelectedItemChanged -= AssociatedObject_SelectedItemChanged;
        }
    }
}
