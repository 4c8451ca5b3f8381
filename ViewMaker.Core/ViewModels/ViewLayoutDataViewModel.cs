/*
 * Dialog that lists stored layouts by name. The names come from the persistence service, found
 * through ServiceLocator, when the dialog is constructed, and they are re-read after each delete.
 * The name selected in CurrentData drives the Show, Save As and Delete commands, and each does
 * nothing while no entry is selected.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using System.Xml.Serialization;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.ViewModels
{
    [View(ViewControlType.Grid, Title = "Layout List"), ViewProperty("Margin", "10"), ViewProperty("Height", 300), ViewProperty("Width", 600)]
    public class ViewLayoutDataViewModel : ViewModelBase
    {
        protected IViewLayoutPersistenceService ViewLayoutPersistence
        {
            // Resolved on every access rather than cached, so each command uses whatever service
            // is registered at that moment.
            get { return ServiceLocator.GetService<IViewLayoutPersistenceService>(); }
        }

        [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden), ViewProperty("ItemsSource", "LayoutDataList"), ViewProperty("GridHeight","*"), ViewProperty("VerticalAlignment", LayoutVerticalAlignment.Stretch), View(ViewControlType.ListBox)]
        public string CurrentData { get; set; }

        private List<string> _layoutDataList;
        [Browsable(false)]
        public List<string> LayoutDataList
        {
            get { return _layoutDataList; }
            // Replacing the whole list and raising the notification is what makes the list box
            // redraw after a delete.
            set { _layoutDataList = value; OnPropertyChanged("LayoutDataList"); }
        }

        public ViewLayoutDataViewModel()
        {
            LayoutDataList = ViewLayoutPersistence.ListData();
        }

        [Display(Name = "Show")]
        public ICommand ShowCommand
        {
            get { return CreateCommand(ShowAction); }
        }
        private void ShowAction()
        {
            if (CurrentData == null) return;
            // Loads the selected layout, serializes it to XML text in memory, and shows that text
            // in a CodeViewModel dialog.
            using (var sw = new StringWriter())
            {
                var xs = new XmlSerializer(typeof(ViewLayoutItem));
                xs.Serialize(sw, ViewLayoutPersistence.Load(CurrentData));
                ViewUtil.ShowDialog(new CodeViewModel() { Code = sw.ToString() }, true);
            }
        }

        [Display(Name = "Save As")]
        public ICommand SaveAsCommand
        {
            get { return CreateCommand(SaveAsAction); }
        }
        private void SaveAsAction()
        {
            if (CurrentData == null) return;
            // The stream is null when the save dialog is cancelled; a using block accepts null, so
            // nothing is written and no error occurs.
            using (var str = this.ShowSaveFile("(*.xml)|*.xml"))
            {
                if (str != null)
                {
                    var layout = ViewLayoutPersistence.Load(CurrentData);
                    ViewLayoutPersistence.Serialize(layout, str);
                }
            }
        }

        [Display(Name = "Delete")]
        public ICommand DeleteComamnd
        {
            get { return CreateCommand(DeleteAction); }
        }
        private void DeleteAction()
        {
            if (CurrentData == null) return;
            // The list is re-queried from the service instead of being edited locally, so it
            // matches what is actually stored.
            ViewLayoutPersistence.Delete(CurrentData);
            LayoutDataList = ViewLayoutPersistence.ListData();
        }

        [Display(Name = "Close")]
        public ICommand CloseCommand
        {
            get { return CreateViewCommand(ViewCommands.Close); }
        }
    }
}
