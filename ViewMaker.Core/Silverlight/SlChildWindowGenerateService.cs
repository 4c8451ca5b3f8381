/*
 * Builds a Silverlight child-window view for a view model and is exported through MEF as
 * IViewGenerateService. The layout is resolved first. Content is then built into a ContentControl
 * and wrapped in an SlChildWindowView together with that layout and the view model.
 */
using System.Windows;
using System.Windows.Controls;
using ViewMaker.Core.Utils;
using System.ComponentModel.Composition;

namespace ViewMaker.Core.Silverlight
{
    /// <summary>
    /// ViewContent生成サービス Silverlight用
    /// </summary>
    [Export(typeof(IViewGenerateService))]
    public class SlChildWindowGenerateService : SlViewContentGenerateService, IViewGenerateService
    {
        /// <summary>
        /// 画面構築する
        /// </summary>
        /// <param name="viewModel">ViewModel</param>
        /// <param name="layout">レイアウト情報</param>
        /// <param name="editable">編集可能か</param>
        /// <returns>View</returns>
        public IView BuildWindowView(object viewModel, ViewLayoutItem layout = null, bool editable = true)
        {
            layout = GenerateViewLayout(viewModel, layout);

            // The wrapper takes no tab stop itself, so tabbing goes to the built controls.
            ContentControl content = new ContentControl { IsTabStop = false };
            BuildContent(content, viewModel, layout, editable);

            var view = new SlChildWindowView(content, layout, viewModel);
            return view;
        }
    }
}
