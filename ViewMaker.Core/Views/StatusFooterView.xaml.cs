/*
 * Clears the status footer's message whenever the user clicks with either mouse button or presses
 * a key anywhere in the window that hosts it. On Loaded it climbs the visual tree to the topmost
 * FrameworkElement and hooks those events there, so input outside the footer also clears the
 * message.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ViewMaker.Core.Views
{
    public partial class StatusFooterView : UserControl
    {
        public StatusFooterView()
        {
            InitializeComponent();

            this.Loaded += StatusFooterView_Loaded;
        }

        void StatusFooterView_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement parent = this;
            while (VisualTreeHelper.GetParent(parent) is FrameworkElement)
            {
                parent = (FrameworkElement)VisualTreeHelper.GetParent(parent);
            }
            parent.MouseLeftButtonDown += StatusFooterView_MouseDown;
            parent.MouseRightButtonDown += StatusFooterView_MouseDown;
            parent.KeyDown += StatusFooterView_KeyDown;
        }

        void StatusFooterView_KeyDown(object sender, KeyEventArgs e)
        {
            // DataContext must be a StatusFooterViewModel; otherwise the cast throws.
            var vm = (ViewModels.StatusFooterViewModel)this.DataContext;
            vm.Message = "";
        }

        void StatusFooterView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var vm = (ViewModels.StatusFooterViewModel)this.DataContext;
            vm.Message = "";
        }
    }
}
