/*
 * Builds view content for a view-model from an optional layout; content is editable by default.
 */
namespace ViewMaker.Core
{
    public interface IViewContentGenerateService
    {
        IViewContent BuildContent(object viewModel, ViewLayoutItem layout = null, bool editable = true);
    }
}
