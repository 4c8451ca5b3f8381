/*
 * A built view that can be shown modelessly, shown as a dialog, or closed.
 */
namespace ViewMaker.Core
{
    public interface IView : IViewContent
    {
        void Show();
        void ShowDialog();
        void Close();
    }
}
