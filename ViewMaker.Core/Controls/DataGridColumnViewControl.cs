/*
 * Base class for data grid column previews. ApplyBaseProperty writes x:Name only when the item's
 * name is not blank, writes the caption as Header, and writes Width only when it is set.
 */
namespace ViewMaker.Core.Controls
{
    public abstract class DataGridColumnViewControl : ViewControl
    {
        protected override void ApplyBaseProperty(XamlNode node)
        {
            if (!string.IsNullOrWhiteSpace(Item.Name))
                node.SetAttribute("Name", "http://schemas.microsoft.com/winfx/2006/xaml", Item.Name);

            node.SetAttribute("Header", Item.Caption);
            if (Width != null)
                node.SetAttribute("Width", Width.ToString());
        }
    }
}
