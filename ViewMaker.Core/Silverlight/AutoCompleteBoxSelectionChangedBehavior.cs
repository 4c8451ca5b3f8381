/*
 * Forwards an AutoCompleteBox's SelectionChanged event to a bindable Command. The handler is
 * subscribed when the behavior is attached and removed when it detaches.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Controls;

namespace ViewMaker.Core.Silverlight
{
	public class AutoCompleteBoxSelectionChangedBehavior : Behavior<AutoCompleteBox>
	{
		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
			"Command", typeof(ICommand), typeof(AutoCompleteBoxSelectionChangedBehavior),
			new PropertyMetadata(CommandCallback));

		/// <summary>
		/// Nothing to do here: the handler reads Command on each event, so a rebound command takes
		/// effect at once.
		/// </summary>
		private static void CommandCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			this.AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;

		}

		void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (Command == null)
				return;

			// Passes the AddedItems collection rather than a single item, and does not consult
			// CanExecute.
			this.Command.Execute(e.AddedItems);

		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			this.AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
		}
	}
}
