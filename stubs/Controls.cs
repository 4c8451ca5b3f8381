// Stand-ins for the Silverlight SDK and Toolkit controls that the library names, each handing on
// to the WPF control that does that work. The generated markup's sdk prefix names WPF's own
// controls, and the default namespace takes these stand-ins too.
using System.IO;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "System.Windows.Controls", AssemblyName = "PresentationFramework")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "System.Windows", AssemblyName = "PresentationFramework")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]

namespace System.Windows.Controls
{
    /// <summary>
    /// Silverlight's pop-up window: a WPF Window (Title, size, font, colours, Show, Close, Closing).
    /// </summary>
    public class ChildWindow : Window
    {
    }

    /// <summary>
    /// The Toolkit's AutoCompleteBox: an editable WPF ComboBox.
    /// </summary>
    public class AutoCompleteBox : ComboBox
    {
        public AutoCompleteBox()
        {
            IsEditable = true;
        }
    }

    /// <summary>
    /// Silverlight's HyperlinkButton: a WPF Button.
    /// </summary>
    public class HyperlinkButton : Button
    {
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
