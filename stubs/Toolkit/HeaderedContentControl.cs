// Stand-in for the Silverlight Toolkit's HeaderedContentControl, in an assembly of its name so
// that the markup's toolkit prefix finds it.
namespace System.Windows.Controls
{
    /// <summary>
    /// Shows its Header above its content, as the Toolkit's control does: WPF's GroupBox does that
    /// work, where WPF's own HeaderedContentControl has no template that shows the header.
    /// </summary>
    public class HeaderedContentControl : GroupBox
    {
    }
}
