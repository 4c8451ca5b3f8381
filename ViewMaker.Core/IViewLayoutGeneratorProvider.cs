/*
 * Produces a ViewLayoutItem from the implementing object itself, with no arguments.
 */
namespace ViewMaker.Core
{
    public interface IViewLayoutGeneratorProvider
    {
        ViewLayoutItem Generate();
    }
}
