/*
 * Supplies an optional width and height for an item control.
 */
using System.Windows;

namespace ViewMaker.Core.Controls
{
    public interface IItemPropProvider
    {
        int? GetItemWidth(ViewControl ctrl);
        int? GetItemHeight(ViewControl ctrl);
    }
}
