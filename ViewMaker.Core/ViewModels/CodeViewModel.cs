/*
 * A view model whose attributes lay out a 600 by 300 grid with a margin of 10 and hidden headers.
 * It holds a read-only multiline text box for Code that fills the remaining height ("*") and
 * stretches vertically, plus a Close button 20 high.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using ViewMaker.Core.ViewModels;
using ViewMaker.Core.Controls;

namespace ViewMaker.Core.ViewModels
{
    [View(ViewControlType.Grid, Title = "Code Viewer")]
    [ViewProperty(GridViewControl.Properties.Width, 600)]
    [ViewProperty(GridViewControl.Properties.Height, 300)]
    [ViewProperty(GridViewControl.Properties.Margin, "10")]
    [ViewProperty(GridViewControl.Properties.HeaderPosition, LayoutHeaderPosition.Hidden)]
    public class CodeViewModel : ViewModelBase
    {
        [View(ViewControlType.TextBox)]
        [ViewProperty(TextBoxViewControl.Properties.IsReadOnly, true)]
        [ViewProperty(TextBoxViewControl.Properties.IsMultiline, true)]
        [ViewProperty(TextBoxViewControl.Properties.GridHeight, "*")]
        [ViewProperty(TextBoxViewControl.Properties.VerticalAlignment, LayoutVerticalAlignment.Stretch)]
        public string Code { get; set; }

        [Display(Name = "Close")]
        [ViewProperty(ButtonViewControl.Properties.Height, 20)]
        public ICommand CloseCommand
        {
            get
            {
                // Returns the command made by CreateViewCommand for ViewCommands.Close.
                return CreateViewCommand(ViewCommands.Close);
            }
        }
    }
}
