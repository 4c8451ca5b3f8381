/*
 * A generic view model that holds a content object and is tied to DialogView through the View
 * attribute. Its ShowCommand calls ViewUtil.ShowDialog on Content with true.
 */
using System.Windows.Input;
using ViewMaker.Core.Views;

namespace ViewMaker.Core.ViewModels
{
    [View(typeof(DialogView))]
    public class DialogViewModel<T> : ViewModel
    {
        private T _content;

        public T Content
        {
            get { return _content; }
            set { _content = value; }
        }

        private ICommand _showCommand;

        public ICommand ShowCommand
        {
            get { return _showCommand; }
            set { _showCommand = value; }
        }

        public DialogViewModel(T model)
        {
            this.Content = model;
            // The command is created at construction, but the public setter can replace it later.
            this.ShowCommand = new RelayCommand(ShowAction);
        }

        public void ShowAction()
        {
            ViewUtil.ShowDialog(Content, true);
        }
    }
}
