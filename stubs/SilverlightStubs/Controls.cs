// Stand-ins for the Silverlight SDK and Toolkit controls that the library names, each handing on
// to the WPF control that does that work. WPF's XAML reader looks a prefixed name up in the
// assembly that maps its namespace, so the generated markup's sdk names are forwarded from here
// to WPF's own controls, and the default namespace takes these stand-ins too.
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "System.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "System.Windows")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]
[assembly: TypeForwardedTo(typeof(Label))]
[assembly: TypeForwardedTo(typeof(DatePicker))]
[assembly: TypeForwardedTo(typeof(DataGrid))]
[assembly: TypeForwardedTo(typeof(DataGridTextColumn))]
[assembly: TypeForwardedTo(typeof(DataGridCheckBoxColumn))]
[assembly: TypeForwardedTo(typeof(DataGridTemplateColumn))]
[assembly: TypeForwardedTo(typeof(TabControl))]
[assembly: TypeForwardedTo(typeof(TabItem))]
[assembly: TypeForwardedTo(typeof(TreeView))]
[assembly: TypeForwardedTo(typeof(System.Windows.HierarchicalDataTemplate))]

namespace System.Windows.Controls
{
    /// <summary>
    /// Silverlight's pop-up window: a WPF Window (Title, size, font, colours, Show, Close, Closing).
    /// </summary>
    public class ChildWindow : Window
    {
    }

    /// <summary>
    /// Silverlight's HyperlinkButton: a WPF Button that, given a NavigateUri, opens it on a click.
    /// </summary>
    public class HyperlinkButton : Button
    {
        public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register(
            "NavigateUri", typeof(Uri), typeof(HyperlinkButton));

        public Uri NavigateUri
        {
            get { return (Uri)GetValue(NavigateUriProperty); }
            set { SetValue(NavigateUriProperty, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (NavigateUri != null)
                Process.Start(NavigateUri.ToString());
        }
    }

    /// <summary>
    /// Silverlight's OpenFileDialog over Microsoft.Win32's.
    /// </summary>
    public class OpenFileDialog
    {
        private readonly Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        public FileInfo File
        {
            get { return new FileInfo(dialog.FileName); }
        }

        public bool? ShowDialog()
        {
            return dialog.ShowDialog();
        }
    }

    /// <summary>
    /// Silverlight's SaveFileDialog over Microsoft.Win32's.
    /// </summary>
    public class SaveFileDialog
    {
        private readonly Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        public bool? ShowDialog()
        {
            return dialog.ShowDialog();
        }

        public Stream OpenFile()
        {
            return dialog.OpenFile();
        }
    }

    /// <summary>
    /// The Toolkit's TreeView extension: selects the item's container.
    /// </summary>
    public static class TreeViewExtensions
    {
        public static void SelectItem(this TreeView view, object item)
        {
            var container = item as TreeViewItem ?? view.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            if (container != null)
                container.IsSelected = true;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>
    /// The Toolkit's visual tree extension over WPF's VisualTreeHelper.
    /// </summary>
    public static class VisualTreeExtensions
    {
        public static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                yield return VisualTreeHelper.GetChild(element, i);
        }
    }
}
