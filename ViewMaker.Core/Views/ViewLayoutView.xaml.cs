/*
 * Code-behind for the layout editor that keeps a tree view and ViewLayoutViewModel.CurrentItem in
 * step in both directions. When CurrentItem changes, the matching TreeViewItem is found by walking
 * up the item's Parent chain and expanding each level, and is then selected. When the user selects
 * in the tree, the new item is written back to CurrentItem. Combo boxes and the Delete key forward
 * to view-model commands. A delete defers reselection through the dispatcher, and while it is
 * pending, nextPost blocks tree selection events from overwriting CurrentItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Views
{
    public partial class ViewLayoutView
    {
        public ViewLayoutView()
        {
            InitializeComponent();
            Loaded += ViewLayoutView_Loaded;
            // Loaded runs again on each reload and subscribes again, so unloading unsubscribes.
            Unloaded += (sender, e) => targetViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        void ViewLayoutView_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must be a ViewLayoutViewModel when the view loads; the cast throws
            // otherwise.
            targetViewModel = (ViewLayoutViewModel)DataContext;
            targetViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void File_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting SelectedIndex below raises SelectionChanged again with no added items;
            // this check stops that second call from doing anything.
            if (e.AddedItems.Count == 1)
            {
                // Actions are chosen by the ComboBoxItem's text, which must be a string.
                var action = (string)((ComboBoxItem)e.AddedItems[0]).Content;

                if (action == "Show XAML")
                {
                    targetViewModel.ShowXamlCommand.Execute(null);
                }

                if (action == "Show Layout")
                {
                    targetViewModel.ShowLayoutViewerCommand.Execute(null);
                }

                if (action == "Close")
                {
                    targetViewModel.CloseCommand.Execute(null);
                }

                // Clearing the selection lets the same entry be picked again next time.
                File.SelectedIndex = -1;
            }
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentItem")
            {
                if (targetViewModel.CurrentItem != null)
                {
                    var parent = FindTreeViewItem(targetViewModel.CurrentItem);
                    if (parent != null)
                    {
                        parent.IsSelected = true;
                    }
                }
            }
        }

        public ViewLayoutViewModel targetViewModel { get; set; }

        /// <summary>
        /// Recurses to the root first, because a child's container exists only inside its parent's
        /// generated TreeViewItem. Each level found is expanded and laid out so that its children
        /// get containers. For root &gt; panel &gt; button, the root and the panel are expanded
        /// before the button's container is looked up. Returns null when any level has no container
        /// yet.
        /// </summary>
        TreeViewItem FindTreeViewItem(ViewLayoutItem item)
        {
            TreeViewItem child = null;
            if (item.Parent == null)
            {
                child = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);
            }
            else
            {
                var parent = FindTreeViewItem(item.Parent);
                if (parent != null)
                {
                    child = (TreeViewItem)parent.ItemContainerGenerator.ContainerFromItem(item);
                }
            }
            if (child != null)
            {
                child.IsExpanded = true;
                child.UpdateLayout();
            }
            return child;
        }

        private void TreeViewItem_MouseRightButtonDown
            (object sender, MouseButtonEventArgs e)
        {
            var source = sender as FrameworkElement;
            if (source == null)
            {
                return;
            }
            // On right-click, selects the item under the pointer, found by walking up from the
            // clicked element.
            var temp = FindTreeViewItem(source);
            if (temp != null)
            {
                treeView.SelectItem(temp);
                temp.IsSelected = true;
            }
        }

        /// <summary>
        /// Walks visual parents until it reaches a TreeViewItem or the top of the tree; returns
        /// null when the element is not inside an item.
        /// </summary>
        private TreeViewItem FindTreeViewItem(DependencyObject fe)
        {
            if (fe == null)
            {
                return null;
            }
            else if (fe is TreeViewItem)
            {
                return (TreeViewItem)fe;
            }
            else
            {
                return FindTreeViewItem(VisualTreeHelper.GetParent(fe));
            }
        }

        private void AddControlListCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With nothing current, the combo keeps its choice and nothing is added.
            if (targetViewModel.CurrentItem == null)
            {
                return;
            }

            if (AddControlListCombo.SelectedItem != null)
            {
                targetViewModel.AddControlCommand.Execute(AddControlListCombo.SelectedItem);
                AddControlListCombo.SelectedIndex = -1;
            }
        }
        private void AddItemListCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (targetViewModel.CurrentItem == null)
            {
                return;
            }

            if (AddItemListCombo.SelectedItem != null)
            {
                targetViewModel.GenerateItemCommand.Execute(AddItemListCombo.SelectedItem);
                AddItemListCombo.SelectedIndex = -1;
            }
        }

        private void treeView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (targetViewModel.CurrentItem == null)
                {
                    return;
                }

                // CurrentItem is read again after the command, so the reselection uses whatever
                // item CurrentItem holds after the removal.
                targetViewModel.RemoveItemCommand.Execute(null);
                SetNextPosition(targetViewModel.CurrentItem);
                e.Handled = true;
            }
        }

        private ViewLayoutItem nextPost;
        void SetNextPosition(ViewLayoutItem next)
        {
            // While nextPost is set, treeView_SelectedItemChanged ignores the tree events raised
            // by the removal.
            nextPost = next;

            //現在選択中のアイテムを削除するとtreeview側でアクセスエラーが発生する為
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                nextPost = null;

                // Going through null first ensures a different value is assigned even when next is
                // already current.
                targetViewModel.CurrentItem = null;
                targetViewModel.CurrentItem = next;

                treeView.Focus();
            }));
        }

        private void treeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (nextPost != null)
            {
                return;
            }

            //選択したアイテムをCurrentItemにセット
            targetViewModel.CurrentItem = e.NewValue as ViewLayoutItem;
        }
    }
}
