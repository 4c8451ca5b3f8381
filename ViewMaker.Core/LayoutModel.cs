/*
 * Enumerations for layout orientation, header placement, and vertical and horizontal alignment.
 * The grid control reads Vertical orientation and Flat header placement to choose the cell order
 * and header cells.
 */
using System.Windows;

namespace ViewMaker.Core
{
    public enum LayoutOrientation
    {
        Horizontal,
        Vertical,
    }

    public enum LayoutHeaderPosition
    {
        Default,
        Left,
        Top,
        Hidden,
        Flat,
    }

    public enum LayoutVerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch,
    }
    public enum LayoutHorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch,
    }
}
