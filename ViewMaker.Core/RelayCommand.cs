using System;
using System.Windows.Input;

namespace ViewMaker.Core
{
	/// <summary>
	/// Command that, when built with a view model, brackets each run with OnCommandExecuting and
	/// OnCommandExecuted.
	/// </summary>
	public class RelayCommand : ICommand
	{
		private readonly Action<object> _action;
		private readonly Predicate<object> _canExecute;

		private readonly ViewModelBase _vm;

		public RelayCommand(ViewModelBase vm, Action<object> action, Predicate<object> canExecute = null)
			:this(action, canExecute)
		{
			_vm = vm;
		}

		public RelayCommand(Action<object> action, Predicate<object> canExecute = null)
		{
			if (action == null) throw new ArgumentNullException("action");
			_action = action;
			_canExecute = canExecute;
		}

		public RelayCommand(ViewModelBase vm, Action action, Predicate<object> canExecute = null)
			: this(action, canExecute)
		{
			_vm = vm;
		}

		public RelayCommand(Action action, Predicate<object> canExecute = null)
		{
			if (action == null) throw new ArgumentNullException("action");
			// Wraps the parameterless action so both forms share one execution path; the parameter
			// is discarded.
			_action = _ => action();
			_canExecute = canExecute;
		}

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute(parameter);
		}

		public event EventHandler CanExecuteChanged;

		public virtual void RaiseCanExecuteChanged(EventArgs arg)
		{
			if (CanExecuteChanged != null)
			{
				CanExecuteChanged(this, arg);
			}
		}

		/// <summary>
		/// Exceptions from the action, or from OnCommandExecuting, are caught and passed to
		/// OnCommandExecuted instead of propagating; without a view model there is no one to
		/// report to, so they propagate to the caller.
		/// </summary>
		public void Execute(object parameter)
		{
			Exception ex = null;
			try
			{
				if (_vm != null)
				{
					_vm.OnCommandExecuting(this, parameter);
				}
				_action(parameter);
			}
			catch (Exception e)
			{
				if (_vm == null)
					throw;
				ex = e;
			}
			finally
			{
				if (_vm != null)
				{
					_vm.OnCommandExecuted(this, ex);
				}
			}
		}
	}
}
