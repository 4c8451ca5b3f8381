/*
 * Static entry points that turn any non-null view model into a generated view or content. Each
 * method rejects null with ArgumentNullException, then resolves IViewGenerateService from the
 * service locator on every call. Show and ShowDialog build a window view through BuildView and
 * then display it. The editable flag, true by default, is passed straight to the service.
 */
using System;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Xml.Serialization;
using ViewMaker.Core;
using ViewMaker.Core.Views;
using ViewMaker.Core.Utils;

namespace ViewMaker
{
    public static class ViewUtil
    {
        public static void Show(object vm, bool editable= true)
        {
            if(vm==null){
              throw new ArgumentNullException("vm");
            }

            var view=BuildView(vm,editable);
            view.Show();
        }

        public static void ShowDialog(object vm, bool editable= true)
        {
            if (vm == null)
            {
              throw new ArgumentNullException("vm");
            }
            var view = BuildView(vm,editable);
            view.ShowDialog();
        }

        public static object BuildContent(object vm, bool editable = true)
        {
            if (vm == null)
            {
                throw new ArgumentNullException("vm");
            }

            var service = ServiceLocator.GetService<IViewGenerateService>();
            // Returns only the Content of the built result; the second argument is passed as null.
            return service.BuildContent(vm, null, editable).Content;
        }

        public static IView BuildView(object vm, bool editable = true)
        {
            if (vm == null)
            {
                throw new ArgumentNullException("vm");
            }

            var service = ServiceLocator.GetService<IViewGenerateService>();

            var view = service.BuildWindowView(vm, null, editable);

            return view;
        }
    }
}
