/*
 * Converts a root ViewLayoutItem into a string of generated XAML.
 */
namespace ViewMaker.Core
{
    public interface IXamlGenerator
    {
        string Generate(ViewLayoutItem rootItem);
    }
}
