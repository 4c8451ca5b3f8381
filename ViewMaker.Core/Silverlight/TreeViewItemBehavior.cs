/*
 * Copies the attached TreeView's selected item into the SelectedObject dependency property on
 * every selection change, so the selection can be used through a binding. Updates flow only from
 * the tree to the property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight
{
    public class TreeViewItemBehavior : Behavior<TreeView>
    {
        public TreeViewItemBehavior()
        {

        }

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>
        /// The change callback is empty, so setting SelectedObject from outside does not change the
        /// tree's selection.
        /// </summary>
        public static readonly DependencyProperty SelectedObjectProperty =
            DependencyProperty.Register("SelectedObject", typeof(object), typeof(TreeViewItemBehavior), new PropertyMetadata(new PropertyChangedCallback(SelectedObjectCallback)));

        static void SelectedObjectCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.SelectedItemChanged += AssociatedObject_SelectedItemChanged;
        }

        void AssociatedObject_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Reads SelectedItem from the tree instead of the event arguments, giving the same
            // item after the change.
            this.SelectedObject = this.AssociatedObject.SelectedItem;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Unsubscribing here stops further updates once the behavior is detached.
            this.AssociatedObject.SelectedItemChanged -= AssociatedObject_SelectedItemChanged;
        }
    }
}
