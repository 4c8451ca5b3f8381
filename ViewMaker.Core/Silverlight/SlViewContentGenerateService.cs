/*
 * Builds displayable content from a view model. It first finds a layout: the one given, a
 * generated one, or a fallback. Then it generates XAML for that layout and parses it into a
 * ContentControl bound to the view model, wrapping the result for the caller. Parse or other
 * failures become a ContentControl that shows the error text instead of throwing. In editable mode
 * a layout view model and connector are created around the host and result; otherwise the result
 * is placed straight into the host.
 */
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using ViewMaker.Core.Utils;
using System.ComponentModel.Composition;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Silverlight
{
    [Export(typeof(IViewContentGenerateService))]
    public class SlViewContentGenerateService : IViewContentGenerateService
    {
        public IViewContent BuildContent(object viewModel, ViewLayoutItem layout = null, bool editable = true)
        {
            layout=GenerateViewLayout(viewModel, layout);

            var result = new ContentControl();
            // The new ContentControl acts as host, and the parsed control returned here is what
            // SlContentControlView wraps.
            var viewcontent = BuildContent(result, viewModel, layout, editable);
            return new SlContentControlView(viewcontent, layout);
        }

        protected ContentControl BuildContent(ContentControl content, object viewModel, ViewLayoutItem layout, bool editable = true)
        {
            var xaml = ServiceLocator.GetService<IXamlGenerator>().Generate(layout);
            ContentControl result;
            try
            {
                result = (ContentControl)XamlReader.Parse(xaml);
                result.DataContext = viewModel;
            }
            catch (XamlParseException ex)
            {
                // Error line numbers start at 1, so LineNumber 3 skips two lines and shows the
                // third line of the generated XAML beneath the message.
                var errorText = ex.LineNumber > 0 ? System.Linq.Enumerable.First(System.Linq.Enumerable.Skip(xaml.Split('\n'), ex.LineNumber - 1)) : "";
                result = new ContentControl();
                result.Content = ex.Message + "\n" + errorText;
            }
            catch (Exception ex)
            {
                result = new ContentControl();
                result.Content = ex.Message;
            }

            // With editing on, the parsed result is handed to SlViewLayoutViewConnector along with
            // the host and a ViewLayoutViewModel built from the layout and the view model's type.
            if (editable)
            {
                var vm = new ViewModels.ViewLayoutViewModel(layout, viewModel.GetType());
                new SlViewLayoutViewConnector(content, result, vm);
            }
            else
            {
                content.Content = result;
            }
            return result;
        }

        protected ViewLayoutItem GenerateViewLayout(object viewModel, ViewLayoutItem layout)
        {
            // A passed layout wins. Otherwise the generator is asked, and if it returns null, a
            // StackPanel holding one Label with a fixed caption is used.
            layout = layout ?? ServiceLocator.GetService<IViewLayoutGenerator>().Generate(viewModel);
            if (layout == null)
            {
                layout = layout ?? new ViewLayoutItem(null, "Empty", ViewControlType.StackPanel, null);
                ViewLayoutBuilder.SetCaption(ViewLayoutBuilder.AddChild(layout, "Message", ViewControlType.Label, null), "空");
            }
            return layout;
        }
    }
}
