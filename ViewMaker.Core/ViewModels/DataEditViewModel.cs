/*
 * Runs an edit session on an IEditableObject for a dialog with OK and Cancel buttons. BeginCommand
 * calls BeginEdit, OK commits with EndEdit and Cancel rolls back with CancelEdit, and both then
 * ask the view to close. The editing flag makes the commit or rollback happen only after Begin and
 * at most once. The layout comes from saved layout data when available, and otherwise from type
 * info.
 */
using System.Linq;
using System.Windows.Input;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.ViewModels
{
	/// <summary>
	/// If the view runs CancelCommand on unload, as named here, an edit already committed by OK is
	/// not rolled back, because editing is false by then.
	/// </summary>
	[ViewProperty("LoadCommand", "BeginCommand")]
	[ViewProperty("UnloadCommand", "CancelCommand")]
	[ViewProperty("Margin", "10")]
	[View(ViewControlType.Grid)]
	public class DataEditViewModel<T> : ViewModelBase, IViewLayoutGeneratorProvider
		where T : System.ComponentModel.IEditableObject
	{
		const int buttonWidth = 60;

		[System.ComponentModel.Browsable(true)]
		public T Data { get; set; }

		[System.ComponentModel.Browsable(false)]
		public ICommand BeginCommand { get { return base.CreateCommand(Begin); } }

		/// <summary>
		/// Set by Begin and cleared by whichever of Ok or Cancel runs first.
		/// </summary>
		bool editing;
		private void Begin()
		{
			this.Data.BeginEdit();
			editing = true;
		}

		[System.ComponentModel.DataAnnotations.Display(Name = "OK", Order = 1)]
		[ViewProperty("Width", buttonWidth)]
		public ICommand OkCommand { get { return CreateCommand(Ok); } }

		private void Ok()
		{
			if (editing)
			{
				Data.EndEdit();
				editing = false;
			}
			ExecuteViewCommand(ViewCommands.Close);
		}

		[ViewProperty("Width", buttonWidth)]
		[System.ComponentModel.DataAnnotations.Display(Name = "Cancel", Order = 2)]
		public ICommand CancelCommand { get { return CreateCommand(Cancel); } }

		private void Cancel()
		{
			if (editing)
			{
				Data.CancelEdit();
				editing = false;
			}
			ExecuteViewCommand(ViewCommands.Close);
		}

		public DataEditViewModel(T data)
		{
			this.Data = data;
		}


		ViewLayoutItem IViewLayoutGeneratorProvider.Generate()
		{
			var generator = ServiceLocator.GetService<IViewLayoutGenerator>();
			// A null result falls back to generating the layout from type info.
			var item = generator.Generate(this, LayoutGenerateFlag.LayoutData | LayoutGenerateFlag.SkipLoadError);
			if (item != null)
				return item;
			item = generator.Generate(this, LayoutGenerateFlag.TypeInfo);
			// The caption comes from the ViewAttribute on T, not on this view model, and is set
			// only when it has a Title.
			var title = typeof(T).GetCustomAttributes(typeof(ViewAttribute), false).Cast<ViewAttribute>().FirstOrDefault();
			if (title != null && title.Title != null)
				item.Caption = title.Title;
			return item;
		}
	}
}
