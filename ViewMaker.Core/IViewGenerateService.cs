/*
 * Extends content building with building a full window view for a view-model.
 */
namespace ViewMaker.Core
{
    public interface IViewGenerateService : IViewContentGenerateService
    {
        IView BuildWindowView(object viewModel, ViewLayoutItem layout = null, bool editable = true);
    }
}
