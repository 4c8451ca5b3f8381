/*
 * Turns a Selector's SelectionChanged event into a call on a bindable Command. Once attached, each
 * selection change executes Command; detaching removes the handler so later changes no longer
 * reach it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight
{
    public class SelectionChangedBehavior : Behavior<Selector>
    {
        #region Command

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(SelectionChangedBehavior), new PropertyMetadata(CommandCallback));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private static void CommandCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += this.AssociatedObject_SelectionChanged;
        }

        /// <summary>
        /// Nothing happens while Command is unset.
        /// </summary>
        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.Command == null)
            {
                return;
            }

            // Only e.AddedItems is passed, not the whole selection. When a single-selection list
            // switches items, the parameter holds just the new item; when the selection is
            // cleared, it is empty.
            Command.Execute(e.AddedItems);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= this.AssociatedObject_SelectionChanged;
        }
    }
}
