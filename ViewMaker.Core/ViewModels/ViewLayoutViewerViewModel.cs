/*
 * Shows the XML of the layout applied to a ViewLayoutViewModel and lets the user store it under
 * that view model's default layout name, export it to a file, load a replacement from a file,
 * delete the stored copy or browse all stored layouts. targetLayout starts as the target's first
 * root item, and Load swaps it and also replaces the target's root so the new layout is displayed.
 * Messages go to a status footer. The class supplies its own layout through
 * IViewLayoutGeneratorProvider, adding the footer explicitly when it has to build one from type
 * information.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Windows.Input;
using System.Xml.Serialization;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.ViewModels
{
    [View(ViewControlType.Grid, Title = "Layout XML"), ViewProperty("Margin", "10"), ViewProperty("Width", 600), ViewProperty("Height", 300), ViewProperty("HeaderWidth", 100)]
    public class ViewLayoutViewerViewModel : ViewModelBase, IViewLayoutGeneratorProvider
    {
        /// <summary>
        /// Kept so Save can tell the target to reset its layout data and Load can replace the
        /// target's root items.
        /// </summary>
        private ViewLayoutViewModel targetViewModel;
        private ViewLayoutItem targetLayout;
        
        [Display(Name="File name"), ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
        public string Name { get; private set; }
        
        [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden), ViewProperty("IsReadOnly", true), ViewProperty("GridHeight", "100*"), View(ViewControlType.TextBox), ViewProperty("IsMultiline", true)]
        public string Code { get; set; }

        protected IViewLayoutPersistenceService ViewLayoutPersistence
        {
            get { return ServiceLocator.GetService<IViewLayoutPersistenceService>(); }
        }

        public ViewLayoutViewerViewModel(ViewLayoutViewModel vm)
        {
            targetViewModel = vm;
            // Root must hold at least one item; only the first is viewed, saved or exported.
            targetLayout = vm.Root[0];
            // The name comes from the view model type, so Save and Delete always act on that
            // type's default stored entry.
            Name = ViewLayoutPersistence.GetDefaultLayoutName(vm.ViewModelType);
            // Must be set before any command runs, since the commands report through it.
            Status = new StatusFooterViewModel();
            GenerateXml(targetLayout);
        }

        private void GenerateXml(ViewLayoutItem layout)
        {
            using (var sw = new StringWriter())
            {
                var xs = new XmlSerializer(typeof(ViewLayoutItem));
                xs.Serialize(sw, layout);
                Code = sw.ToString();
                // Code's auto-property setter raises no notification, so the change is raised here
                // for the bound text box.
                OnPropertyChanged("Code");
            }
        }
        
        [Display(Name = "Save")]
        public ICommand SaveCommand
        {
            get { return CreateCommand(SaveAction); }
        }
        private void SaveAction()
        {
            ViewLayoutPersistence.Save(targetLayout, Name);
            // After storing, the target resets its layout data, and DeleteCommand is re-raised so
            // the binding fetches a fresh command whose CanExecute now sees the stored entry.
            targetViewModel.ResetLayoutData();
            OnPropertyChanged("DeleteCommand");
            Status.SetInformationMessage("Saved");
        }

        [Display(Name = "Save As")]
        public ICommand SaveAsCommand
        {
            get { return CreateCommand(SaveAsAction); }
        }
        private void SaveAsAction()
        {
            using (var str = this.ShowSaveFile("(*.xml)|*.xml"))
            {
                if (str != null)
                {
                    // Writes only to the chosen external file; the stored layout and the target
                    // view model are unchanged.
                    ViewLayoutPersistence.Serialize(targetLayout, str);
                    Status.SetInformationMessage("Saved");
                }
            }
        }

        [Display(Name = "Load")]
        public ICommand LoadCommand
        {
            get { return CreateCommand(LoadAction); }
        }
        private void LoadAction()
        {
            using (var str = this.ShowOpenFile("(*.xml)|*.xml"))
            {
                if (str != null)
                {
                    // Order matters: targetLayout is replaced first so a later Save stores the
                    // loaded layout, the XML text is regenerated, then the target's Root is
                    // cleared and refilled to show it; nothing is stored until Save is used.
                    var newLayout = ViewLayoutPersistence.Deserialize(str);
                    targetLayout = newLayout;
                    GenerateXml(newLayout);
                    //refresh layout
                    targetViewModel.Root.Clear();
                    targetViewModel.Root.Add(targetLayout);
                }
            }
        }

        [Display(Name = "Delete")]
        public ICommand DeleteCommand
        {
            // CanExecute asks the service whether Name is stored, so Delete stays disabled until a
            // layout has been saved.
            get { return CreateCommand(x => DeleteAction(), x => ViewLayoutPersistence.Exists(Name)); }
        }
        private void DeleteAction()
        {
            // Checked again because CanExecute may be stale: the All Layouts dialog can delete the
            // same entry.
            if (!ViewLayoutPersistence.Exists(Name)) return;
            ViewLayoutPersistence.Delete(Name);
            OnPropertyChanged("DeleteCommand");
            Status.SetInformationMessage("Deleted");
        }

        [Display(Name = "All Layouts")]
        public ICommand ShowDataCommand
        {
            get
            {
                return CreateCommand(() =>
                {
                    ViewUtil.ShowDialog(new ViewLayoutDataViewModel(), true);
                });
            }
        }

        [Display(Name = "Close")]
        public ICommand CloseCommand
        {
            get { return CreateViewCommand(ViewCommands.Close); }
        }

        [Browsable(false), ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
        public StatusFooterViewModel Status { get; private set; }

        ViewLayoutItem IViewLayoutGeneratorProvider.Generate()
        {
            // Tries a stored layout first, ignoring load errors; if none comes back, it builds one
            // from type information and adds a child for the Status property explicitly.
            var g = ServiceLocator.GetService<IViewLayoutGenerator>();
            var layout = g.Generate(this, LayoutGenerateFlag.LayoutData | LayoutGenerateFlag.SkipLoadError);
            if (layout != null) return layout;
            layout = g.Generate(this, LayoutGenerateFlag.TypeInfo);
            var status = ViewLayoutBuilder.GenerateChild(layout, typeof(ViewLayoutViewerViewModel), "Status");
            layout.AddChild(status);
            return layout;
        }
    }
}
