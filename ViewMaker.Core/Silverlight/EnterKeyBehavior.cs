/*
 * Hooks KeyDown when the behaviour is attached and unhooks it on detaching, so the handler lives
 * only as long as the attachment. Command is a dependency property so that markup can bind it.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight
{
    /// <summary>
    /// Runs the bound command each time Enter is pressed in the attached element; the command gets
    /// a null parameter.
    /// </summary>
    public class EnterKeyBehavior : Behavior<UIElement>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(ICommand),
            typeof(EnterKeyBehavior),
            new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }

        void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            // Any other key, or no bound command, leaves the press alone; this handler never sets
            // e.Handled, so the key still reaches other handlers.
            if (e.Key != Key.Enter || Command == null) return;
            Command.Execute(null);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        }
    }
}
