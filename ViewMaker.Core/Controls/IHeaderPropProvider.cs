/*
 * Supplies header styling for a given control: width, height, content alignment, font size and
 * colors. The results are nullable or strings, so an implementation can return null for any value.
 */
using System.Windows;

namespace ViewMaker.Core.Controls
{
    public interface IHeaderPropProvider
    {
        int? GetHeaderWidth(ViewControl ctrl);
        int? GetHeaderHeight(ViewControl ctrl);

        LayoutHorizontalAlignment? GetHeaderHorizontalContentAlignment(ViewControl ctrl);
        LayoutVerticalAlignment? GetHeaderVerticalAlignment(ViewControl ctrl);
        double? GetHeaderFontSize(ViewControl ctrl);
        string GetHeaderForeground(ViewControl ctrl);
        string GetHeaderBackground(ViewControl ctrl);
    }
}
