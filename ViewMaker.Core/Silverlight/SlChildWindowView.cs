/*
 * Wraps a Silverlight ChildWindow as a view. The constructor sets the view model as DataContext,
 * hosts the given content, applies the layout root's caption and window settings, and attaches a
 * ViewCommandBehavior whose helper comes from the service locator. When the settings name a
 * closing command, a ChildWindowClosingBehavior is bound to that path, so closing runs the view
 * model's command. Show, ShowDialog and Close forward to the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace ViewMaker.Core.Silverlight
{
    public class SlChildWindowView:IView,IViewContent
    {
      public ChildWindow window;
      private ContentControl conetnt;

		public SlChildWindowView (ContentControl content, ViewLayoutItem root, object viewModel)
        { 
            window = new ChildWindow();
            window.DataContext = viewModel;
            conetnt = content;
            window.Content = conetnt;

            window.Title = root.Caption;

            SetWindowsInfo(root); 

            var behavior = new ViewCommandBehavior()
            {
                Helper = Utils.ServiceLocator.GetService<IViewCommandHelper>()
            };
            Interaction.GetBehaviors(window).Add(behavior);
      }

      private void SetWindowsInfo(ViewLayoutItem root)
      {     
          if (root.Caption!=null)
            window.Title=root.Caption;

            // Each setting is applied only when present, so unset values keep the ChildWindow
            // defaults; root.Control and its WindowSettings must not be null.
            var settings = root.Control.WindowSettings;

            if (settings.Height!=null)
                window.Height=(double)settings.Height;
            if (settings.Width!=null)
                window.Width=(double)settings.Width;
            if (settings.FontSize!=null)
              window.FontSize=settings.FontSize.Value;
            if (!string.IsNullOrEmpty( settings.Foreground))
                window.Foreground=SilverlightUtil.GetColor( settings.Foreground);
            if (!string.IsNullOrEmpty( settings.Background))
                window.Background=SilverlightUtil.GetColor( settings.Background);

            if (!string.IsNullOrEmpty(settings.ClosingCommand))
            {
                var closingCommandBinder = new ChildWindowClosingBehavior();
                // The ClosingCommand text is used as the binding path for the behavior's Command
                // property.
                BindingOperations.SetBinding(closingCommandBinder, ChildWindowClosingBehavior.CommandProperty, new Binding(settings.ClosingCommand));
                Interaction.GetBehaviors(window).Add(closingCommandBinder);
            }
      }

	  public void Show()
      {
        window.Show();
      }
	  public void ShowDialog()
      {
        window.Show();
      }
	  public void Close()
      {
        window.Close();
      }            

		public object Content
		{
			get { return conetnt; }
		}
    }
}
