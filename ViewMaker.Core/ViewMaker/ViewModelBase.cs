using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using ViewMaker.Core;

namespace ViewMaker
{
    /// <summary>
    /// Base of every view model: change notification, commands and view commands.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged, IViewCommand
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<ViewCommandEventArgs> ViewCommandNotified;

        /// <summary>
        /// A null name tells the bindings that every property changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Asks the view to run a command; a handler may fill the parameter before this returns.
        /// </summary>
        public void ExecuteViewCommand(string command, object parameter = null)
        {
            if (ViewCommandNotified != null)
            {
                ViewCommandNotified(this, new ViewCommandEventArgs() { Command = command, Parameter = parameter });
            }
        }

        protected ICommand CreateCommand(Action action)
        {
            return new RelayCommand(this, action);
        }

        protected ICommand CreateCommand(Action<object> action, Predicate<object> canExecute = null)
        {
            return new RelayCommand(this, action, canExecute);
        }

        /// <summary>
        /// A command that raises the given view command, its parameter handed on.
        /// </summary>
        protected ICommand CreateViewCommand(string command)
        {
            return new RelayCommand(this, x => ExecuteViewCommand(command, x));
        }

        protected internal virtual void OnCommandExecuting(ICommand command, object parameter)
        {
            ExecuteViewCommand(ViewCommands.BeginCommand);
        }

        /// <summary>
        /// The end notice carries the exception of a failed command, or null.
        /// </summary>
        protected internal virtual void OnCommandExecuted(ICommand command, Exception exception)
        {
            ExecuteViewCommand(ViewCommands.EndCommand, exception);
        }

        /// <summary>
        /// Throws ValidationException when the value breaks the property's DataAnnotations.
        /// </summary>
        protected void ValidateProperty(string propertyName, object value)
        {
            Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = propertyName });
        }
    }
}
