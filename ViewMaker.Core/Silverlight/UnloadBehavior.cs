/*
 * Behavior that runs a bound ICommand, with a null parameter, when its element raises Unloaded.
 * The handler is hooked in OnAttached and removed in OnDetaching, so it fires only while attached.
 * With no Command set, unloading does nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ViewMaker.Core.Utils;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight {
    public class UnloadBehavior : Behavior<FrameworkElement> {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(UnloadBehavior), new PropertyMetadata(CommandCallback));
        public ICommand Command {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private static void CommandCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
        }

        #region Action

        protected override void OnAttached() {
            base.OnAttached();
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e) {
            // Command is read when Unloaded fires, so a binding that changes after attach still
            // applies.
            if (Command == null)
            {
                return;
            }

            Command.Execute(null);
        }

        protected override void OnDetaching() {
            base.OnDetaching();
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
        }

        #endregion
    }
}
