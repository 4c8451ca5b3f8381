using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.ViewModels
{
    /// <summary>
    /// Read-only code viewer: a fixed 600 by 300 grid with headers hidden.
    /// </summary>
    [View(ViewControlType.Grid, Title = "Code Viewer")]
    [ViewProperty(PropertyName.Width, 600)]
    [ViewProperty(PropertyName.Height, 300)]
    [ViewProperty(PropertyName.Margin, "10")]
    [ViewProperty(PropertyName.HeaderPosition, LayoutHeaderPosition.Hidden)]
    public class CodeViewModel : ViewModelBase
    {
        [View(ViewControlType.TextBox)]
        [ViewProperty(PropertyName.IsReadOnly, true)]
        [ViewProperty(PropertyName.IsMultiline, true)]
        [ViewProperty(PropertyName.GridHeight, "*")]
        [ViewProperty(PropertyName.VerticalAlignment, LayoutVerticalAlignment.Stretch)]
        public string Code { get; set; }

        [Display(Name = "Close")]
        [ViewProperty(PropertyName.Height, 20)]
        public ICommand CloseCommand
        {
            get
            {
                return CreateViewCommand(ViewCommands.Close);
            }
        }
    }
}
