/*
 * A window whose menu handlers build a view for a new view model with ViewUtil.BuildContent and
 * show it in main. The clear handler empties main, forces a garbage collection, and logs whether
 * the last test and sample view models are still alive, along with the heap size.
 */
using System.Windows;
using System.Diagnostics;
using System;
namespace ViewMaker.SampleApplication
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Weak references let ClearClick check whether a view model survived without the window
        /// itself keeping it alive.
        /// </summary>
        private WeakReference testViewModelRef;
        private WeakReference sampleViewModelRef;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var vm=new Core.Tests.TestViewModel();
            // Each click replaces the reference, so only the latest instance is tracked.
            testViewModelRef = new WeakReference(vm);
            main.Content = ViewUtil.BuildContent(vm, true);
        }

        private void MenuItem_Click2(object sender, RoutedEventArgs e)
        {
            var vm = new Core.Tests.SampleViewModel();
            sampleViewModelRef = new WeakReference(vm);
            main.Content = ViewUtil.BuildContent(vm, true);
        }

        private void MenuItem_Online(object sender, RoutedEventArgs e)
        {
            main.Content = ViewUtil.BuildContent(new OnlineViewMaker(), true);
        }

        private void ClearClick(object sender, RoutedEventArgs e)
        {
            main.Content = null;

            // Finalizers are run after the collection so that objects awaiting finalization do not
            // skew the IsAlive checks below.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // This stays null until the matching menu item has been clicked at least once.
            if (testViewModelRef != null)
                Debug.WriteLine("testViewModelRef:" + testViewModelRef.IsAlive);

            if (sampleViewModelRef != null)
                Debug.WriteLine("sampleViewModelRef:" + sampleViewModelRef.IsAlive);

            // Passing true makes GetTotalMemory allow a collection before it reports.
            Debug.WriteLine("TotalMemory:" + GC.GetTotalMemory(true).ToString());
        }
    }
}
