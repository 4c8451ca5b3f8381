/*
 * Raises Command with a row's DataContext when the same DataGrid row gets two left-button releases
 * close together. Rows are hooked as the grid loads them and unhooked as it unloads them.
 */
using System;
using System.Windows.Interactivity;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace ViewMaker.Core.Silverlight
{
	public class DataGridDoubleClickBehavior : Behavior<DataGrid>
	{
		public DataGridDoubleClickBehavior()
		{

		}

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
			"Command", typeof(ICommand), typeof(DataGridDoubleClickBehavior),
			new PropertyMetadata(CommandCallback));

		/// <summary>
		/// Static, so the threshold in milliseconds is shared by every instance.
		/// </summary>
		public static double DoubleClickDuration = 250;

		private static void CommandCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			this.AssociatedObject.LoadingRow += AssociatedObject_LoadingRow;
			this.AssociatedObject.UnloadingRow += AssociatedObject_UnloadingRow;

		}

		void AssociatedObject_LoadingRow(object sender, DataGridRowEventArgs e)
		{
			e.Row.MouseLeftButtonUp += Row_MouseLeftButtonUp;
		}

		void AssociatedObject_UnloadingRow(object sender, DataGridRowEventArgs e)
		{
			e.Row.MouseLeftButtonUp -= Row_MouseLeftButtonUp;
		}

		/// <summary>
		/// The row and time of the last unpaired click; this state is per behavior instance.
		/// </summary>
		private DataGridRow lastClickRow;
		private DateTime lastClickTime;

		void Row_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// While no command is bound, clicks are not even recorded.
			if (Command == null)
				return;

			DateTime now = DateTime.Now;
			// Example: clicks on one row at t and t+200 ms give 200 <= 250, so the command runs. A
			// click on another row starts a new pair instead.
			if (lastClickRow == sender)
			{
				var since = now.Subtract(lastClickTime).TotalMilliseconds;
				if (since <= DoubleClickDuration)
				{
					var row = (DataGridRow)sender;

					Command.Execute(row.DataContext);
					// Clearing the row makes a third quick click start a new pair rather than fire
					// again.
					lastClickRow = null;
					return;
				}
			}
			lastClickRow = sender as DataGridRow;
			lastClickTime = now;
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			this.AssociatedObject.LoadingRow -= AssociatedObject_LoadingRow;
			this.AssociatedObject.UnloadingRow -= AssociatedObject_UnloadingRow;
		}
	}
}
