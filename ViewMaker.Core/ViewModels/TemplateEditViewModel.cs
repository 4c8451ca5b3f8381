/*
 * View model for a window that edits the XAML generator's template text. The constructor loads the
 * template saved in the shared WindowSettings, falling back to SlXamlGenerator.Template when that
 * is blank. OK checks the text by parsing it before saving it, and Reset restores the built-in
 * text and clears the saved one. Cancel closes without saving. The class attributes size the
 * window and lay it out as a grid.
 */
using System;
using System.Windows.Markup;
using ViewMaker.Core.Controls;
using ViewMaker.Core.Silverlight;
using System.Windows.Input;
using System.ComponentModel.DataAnnotations;
namespace ViewMaker.Core.ViewModels
{
    [ViewProperty("Width", 600)]
    [ViewProperty("Height", 400)]
    [View(ViewControlType.Grid, Title = "XamlGenerator Template")]
    [ViewProperty("Margin", "10")]
    public class TemplateEditViewModel : ViewModelBase
    {
        /// <summary>
        /// This is the caller's settings object, and OK and Reset write into it directly.
        /// </summary>
        WindowSettings settings;

        [ViewProperty("IsMultiline", true)]
        [ViewProperty("Height", null)]
        [ViewProperty("GridHeight", "*")]
        [ViewProperty("HorizontalAlignment", LayoutHorizontalAlignment.Stretch)]
        [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
        public string Template
        {
            get { return _template; }
            set
            {
                _template = value;
                OnPropertyChanged("Template");
            }
        }
        string _template;

        [Display(Name = "OK", Order = 1)]
        public ICommand OK
        {
            get
            {
                // Each read of the property creates a new command object.
                return CreateCommand(() =>
                {
                    try
                    {
                        // Parsing only validates; the result is discarded. If Parse throws, the
                        // saved template stays unchanged and the error is shown, and the window
                        // closes in either case because Close follows the try/catch.
                        XamlReader.Parse(Template);
                        settings.Template = Template;
                    }
                    catch (Exception ex)
                    {
                        this.ShowMessage(ex.Message, "Error");
                    }
                    ExecuteViewCommand(ViewCommands.Close);
                });
            }
        }

        [Display(Name = "Reset", Order = 2)]
        public ICommand Reset
        {
            get
            {
                return CreateCommand(() =>
                {
                    Template = SlXamlGenerator.Template;
                    // Storing null rather than the built-in text means the next open falls back
                    // through the constructor's blank check.
                    settings.Template = null;
                });
            }
        }

        [Display(Name = "Cancel", Order = 3)]
        public ICommand Cancel
        {
            get { return CreateViewCommand(ViewCommands.Close); }
        }

        public TemplateEditViewModel(WindowSettings settings)
        {
            this.settings = settings;
            Template = settings.Template;
            if (String.IsNullOrWhiteSpace(Template))
            {
                Template = SlXamlGenerator.Template;
            }
        }
    }
}
