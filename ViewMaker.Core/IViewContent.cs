/*
 * Exposes a generated view's content as an untyped object.
 */
namespace ViewMaker.Core
{
    public interface IViewContent
    {
        object Content { get; }
    }
}
