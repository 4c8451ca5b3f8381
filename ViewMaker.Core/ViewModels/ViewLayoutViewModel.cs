/*
 * Backs the layout editor window. The edited layout tree lives in Root, whose first item is what
 * XAML generation, serialization and saving work on. CurrentItem tracks the selected node, and
 * changing it refreshes the property panels built by ViewUtil.BuildContent. Commands add, wrap,
 * retype, move and remove nodes. A serialized byte snapshot, taken at construction and after each
 * save, is compared on Hide to decide whether to offer saving. Requests to the window, such as
 * hiding or finding a rendered element, go out as named commands through ExecuteViewCommand.
 */
using ViewMaker.Core.Controls;
using ViewMaker.Core.Utils;
using ViewMaker.Core.Views;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace ViewMaker.Core.ViewModels
{
    [View(typeof(ViewLayoutView), Title = "Layout Editor")]
    public class ViewLayoutViewModel : ViewModelBase, IViewLayoutEditor
    {
        #region Properties

        /// <summary>
        /// Gets or sets the root.
        /// </summary>
        /// <value>The root.</value>
        public ObservableCollection<ViewLayoutItem> Root { get; set; }

        /// <summary>
        /// These services are looked up from ServiceLocator on every access rather than kept in
        /// fields.
        /// </summary>
        protected IViewLayoutGenerator ViewLayoutGenerator { get { return ServiceLocator.GetService<IViewLayoutGenerator>(); } }

        protected IXamlGenerator XamlGenerator { get { return ServiceLocator.GetService<IXamlGenerator>(); } }

        protected internal IViewLayoutPersistenceService ViewLayoutPersistence { get { return ServiceLocator.GetService<IViewLayoutPersistenceService>(); } }

        ViewLayoutItem _currentItem;
        /// <summary>
        /// Gets or sets the current item.
        /// </summary>
        /// <value>The current item.</value>
        public ViewLayoutItem CurrentItem
        {
            get
            {
                return this._currentItem;
            }
            // The change handler moves from the old item to the new one, so only the selected
            // item's changes reach this view model. ItemContent and ControlContent are
            // re-announced because both are computed from CurrentItem. There is no equality check,
            // so assigning the same item again still raises every notification.
            set
            {
                if (this._currentItem != null)
                {
                    _currentItem.PropertyChanged -= new PropertyChangedEventHandler(_currentItem_PropertyChanged);
                }
                this._currentItem = value;
                this.OnPropertyChanged("CurrentItem");
                if (this._currentItem != null)
                {
                    _currentItem.PropertyChanged += new PropertyChangedEventHandler(_currentItem_PropertyChanged);
                }
                this.OnPropertyChanged("ItemContent");
                this.OnPropertyChanged("ControlContent");
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the _currentItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        void _currentItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the item's Control rebuilds the control panel; other property
            // changes are ignored here.
            if (e.PropertyName == "Control")
            {
                this.OnPropertyChanged("ControlContent");
            }
        }

        /// <summary>
        /// Gets or sets the type of the view model.
        /// </summary>
        /// <value>The type of the view model.</value>
        public Type ViewModelType { get; private set; }

        string _xamlString;
        /// <summary>
        /// Written only by GenerateXamlCode and holds the XAML for the whole layout.
        /// </summary>
        public string XamlCode
        {
            get
            {
                return this._xamlString;
            }
            private set
            {
                this._xamlString = value;
                this.OnPropertyChanged("XamlCode");
            }
        }

        /// <summary>
        /// プロパティパネルの内容
        /// </summary>
        /// <value>The item content.</value>
        public object ItemContent
        {
            get
            {
                // A failure while building the panel content is shown as its message text instead
                // of reaching the binding.
                try
                {
                    if (this.CurrentItem == null)
                    {
                        return null;
                    }
                    return ViewUtil.BuildContent(this.CurrentItem, false);
                }
                catch (Exception ex)
                {
                    //テンプレートデータの構築に失敗
                    return ex.Message;
                }
            }
        }

        public object ControlContent
        {
            get
            {
                try
                {
                    if (this.CurrentItem == null)
                    {
                        return null;
                    }
                    // Built from the item's Element, whereas ItemContent is built from the item
                    // itself.
                    return ViewUtil.BuildContent(this.CurrentItem.Element, false);
                }
                catch (Exception ex)
                {
                    //テンプレートデータの構築に失敗
                    return ex.Message;
                }
            }
        }

        public string InfoText
        {
            get
            {
                return this._infoText;
            }
            set
            {
                this._infoText = value;
                this.OnPropertyChanged("InfoText");
            }
        }

        /// <summary>
        /// Set by Close before the close command is sent to the view.
        /// </summary>
        public bool Closing { get; set; }

        #endregion

        #region constructor

        public ViewLayoutViewModel(ViewLayoutItem targetLayout, Type targetType)
        {
            // Order matters: the layout must be in Root before XAML is generated and before
            // ResetLayoutData serializes Root[0]. That way the first snapshot matches the unedited
            // layout, and Hide finds no changes until something is edited.
            this.ViewModelType = targetType;

            this.Root = new ObservableCollection<ViewLayoutItem>();
            targetLayout.Owner = this;
            this.Root.Add(targetLayout);
            this.GenerateXamlCode();
            ResetLayoutData();

        }

        #endregion

        #region Commands

        /// <summary>
        /// 更新
        /// </summary>
        public ICommand RefreshCommad { get { return base.CreateCommand(this.GenerateXamlCode); } }

        public ICommand GenerateItemCommand
        {
            get
            {
                // Enabled only while an item is selected and its element accepts children; the
                // action checks both again before doing anything.
                return this.CreateCommand(x => this.GenerateItemAction(x), x => this.CurrentItem != null && this.CurrentItem.Element.CanAddChild);
            }
        }

        private void GenerateItemAction(object arg)
        {
            var param = (string)arg;
            if (this.CurrentItem == null)
            {
                return;
            }

            if (!this.CurrentItem.Element.CanAddChild)
            {
                return;
            }

            // The parameter is a property name on the selected item's binding type. An unknown
            // name, or a generator that returns null, ends the action with nothing changed;
            // otherwise the generated item is attached with AddChild and the XAML is regenerated.
            PropertyInfo pi = this.CurrentItem.GetBindingType().GetProperty(param);

            if (pi == null)
            {
                return;
            }
            var item = this.ViewLayoutGenerator.GenerateChild(this.CurrentItem, pi,LayoutGenerateFlag.All);
            if (item == null)
            {
                return;
            }
            this.CurrentItem.AddChild(item);
            this.GenerateXamlCode();
        }

        public ICommand AddControlCommand
        {
            get
            {
                return this.CreateCommand(this.AddControlAction);
            }
        }

        private void AddControlAction(object arg)
        {
            // The parameter must be a boxed ViewControlType, or the cast throws.
            var type = (ViewControlType)arg;

            var item = new ViewLayoutItem(this.CurrentItem, "", type);

            // Panels and data grids receive the new item as their first child; any other control
            // gets it as its next sibling. Afterwards the new item becomes the selection.
            if (this.CurrentItem.Element.IsPanel || this.CurrentItem.ControlType == ViewControlType.DataGrid)
            {
                this.CurrentItem.AddFirst(item);
            }
            else
            {
                this.CurrentItem.AddAfter(item);
            }

            this.GenerateXamlCode();

            this.CurrentItem = item;
        }

        public ICommand InsertControlCommand
        {
            get
            {
                return this.CreateCommand(this.InsertControlAction);
            }
        }

        private void InsertControlAction(object arg)
        {
            // With no parameter, the selected item is wrapped in a StackPanel.
            if (arg == null)
            {
                arg = ViewControlType.StackPanel;
            }
            var type = (ViewControlType)arg;
            var item = new ViewLayoutItem(null, "", type);
            // When wrapping the top item, the new container joins Root before the old item leaves
            // it, so Root is never empty in between. The container then takes over the old item's
            // Owner and WindowSettings, which are cleared on the old item.
            if (this.CurrentItem.IsRootElement)
            {
                var systemItem = this.CurrentItem;
                var owner = systemItem.Owner;
                this.Root.Add(item);
                item.Rename(item.Name);
                item.Caption = item.Name;
                this.Root.Remove(systemItem);
                item.AddChild(systemItem);
                item.Owner = owner;
                item.Element.WindowSettings = systemItem.Element.WindowSettings;
                systemItem.Owner = null;
                systemItem.Element.WindowSettings = null;
            }
            else
            {
                // A nested item is wrapped in place. For parent children A, B, C with B selected:
                // AddChild gives A, B, C, N; Move(3, 1) gives A, N, B, C; removing B gives A, N,
                // C; and B becomes N's child.
                var systemItem = this.CurrentItem;
                var parentSystemItem = systemItem.Parent;
                parentSystemItem.AddChild(item);
                item.Caption = item.Name;
                parentSystemItem.Children.Move(parentSystemItem.Children.IndexOf(item), parentSystemItem.Children.IndexOf(systemItem));
                systemItem.Remove();
                item.Children.Add(systemItem);
            }
            this.CurrentItem = item;
        }

        public ICommand ModifyControlCommand
        {
            get
            {
                // Replaces the selected item's control with one of the given type; the command
                // parameter is cast directly.
                return this.CreateCommand(x => this.CurrentItem.SetControl((ViewControlType)x));
            }
        }

        public ICommand ShowXamlCommand
        {
            get
            {
                return this.CreateCommand(this.ShowXamlAction);
            }
        }

        private void ShowXamlAction()
        {
            var dat = new CodeViewModel();
            dat.Code = this.XamlCode;

            ViewUtil.ShowDialog(dat, true);
        }

        public ICommand ShowCurrentXamlCommand
        {
            get
            {
                return this.CreateCommand(this.ShowCurrentXamlAction);
            }
        }

        private void ShowCurrentXamlAction()
        {
            if (this.CurrentItem == null)
            {
                return;
            }

            var dat = new CodeViewModel();
            var sb = new StringBuilder();

            // Only the selected subtree is rendered, under a throwaway Temp parent node, with each
            // returned top-level node on its own line.
            foreach (var node in this.CurrentItem.CreateXaml(XamlNode.LoadXaml("<Temp/>")))
            {
                sb.AppendLine(node.GetXamlCode());
            }

            dat.Code = sb.ToString();

            ViewUtil.ShowDialog(dat, true);
        }

        public ICommand RemoveItemCommand
        {
            get
            {
                return this.CreateCommand(this.RemoveItemAction);
            }
        }

        internal void RemoveItemAction()
        {
            // The top item cannot be removed.
            if (this.CurrentItem.IsRootElement)
            {
                return;
            }
            // The next selection is the previous sibling, or the second sibling when the removed
            // item was first, or the parent when it was the only child. For siblings A, B, C,
            // removing A selects B and removing C also selects B.
            var nextSelect = this.CurrentItem.Parent;

            if (this.CurrentItem.Parent.Children.Count != 1)
            {
                for (int i = 0; i < this.CurrentItem.Parent.Children.Count; i++)
                {
                    if (this.CurrentItem.Parent.Children[i] == this.CurrentItem)
                    {
                        nextSelect = this.CurrentItem.Parent.Children[i > 0 ? i - 1 : 1];
                        break;
                    }
                }
            }

            this.CurrentItem.Remove();


            this.CurrentItem = nextSelect;
        }

        public ICommand ShowLayoutViewerCommand
        {
            get
            {
                return this.CreateCommand(this.ShowLayoutViewerAction);
            }
        }

        private void ShowLayoutViewerAction()
        {
            var dat = new ViewLayoutViewerViewModel(this);
            ViewUtil.ShowDialog(dat, true);
        }

        /// <summary>
        /// Serialized layout bytes from the last reset or save; Hide compares against them to
        /// detect unsaved edits.
        /// </summary>
        private byte[] orignailLayoutData;

        internal void ResetLayoutData()
        {
            this.orignailLayoutData = this.SerializeLayoutData();
        }

        /// <summary>
        /// Serializes the layout data.
        /// </summary>
        /// <returns></returns>
        private byte[] SerializeLayoutData()
        {
            // Serializes Root[0] through the persistence service into memory, so two states can be
            // compared byte for byte.
            using (var ms = new MemoryStream())
            {
                this.ViewLayoutPersistence.Serialize(this.Root[0], ms);
                return ms.ToArray();
            }
        }

        public ICommand SaveLayoutCommand
        {
            get
            {
                return this.CreateCommand(this.SaveLayoutAction);
            }
        }

        internal void SaveLayoutAction()
        {
            var vl = this.Root;
            if (vl.Count == 0)
            {
                return;
            }

            // Saves Root[0] under the service's default layout name for ViewModelType, then takes
            // a new snapshot so Hide stops reporting changes.
            var svc = ServiceLocator.GetService<IViewLayoutPersistenceService>();
            svc.Save(this.Root[0], svc.GetDefaultLayoutName(this.ViewModelType));
            this.InfoText = "Saved";
            this.orignailLayoutData = this.SerializeLayoutData();
        }

        /// <summary>
        /// 上に一つ移動します
        /// </summary>
        [Browsable(false)]
        public ICommand UpCommand
        {
            get
            {
                // Enabled when nothing is selected or the selection is not the top item; the
                // action itself does nothing without a selection.
                return this.CreateCommand(X => this.UpAction(), x => this.CurrentItem == null || !this.CurrentItem.IsRootElement);
            }
        }

        private void UpAction()
        {
            if (this.CurrentItem == null)
            {
                return;
            }

            //現在の選択されているアイテムを覚えておいて、
            //アクションを実行し、また選択状態を戻します
            var oldItem = this.CurrentItem;
            this.CurrentItem.Up();
            // The setter runs even though the value is unchanged, re-announcing CurrentItem,
            // ItemContent and ControlContent after the move.
            this.CurrentItem = oldItem;
        }

        /// <summary>
        /// 下に一つ移動します
        /// </summary>
        [Browsable(false)]
        public ICommand DownCommand
        {
            get
            {
                // Same enabling rule as UpCommand.
                return this.CreateCommand(x => this.DownAction(), x => this.CurrentItem == null || !this.CurrentItem.IsRootElement);
            }
        }

        private void DownAction()
        {
            if (this.CurrentItem == null)
            {
                return;
            }

            //現在の選択されているアイテムを覚えておいて、
            //アクションを実行し、また選択状態を戻します
            var oldItem = this.CurrentItem;
            this.CurrentItem.Down();
            this.CurrentItem = oldItem;
        }

        /// <summary>
        /// 左に一つ移動します
        /// 
        /// 同項末尾に移動します
        /// </summary>
        [Browsable(false)]
        public ICommand LeftCommand
        {
            get
            {
                // Same enabling rule as UpCommand.
                return this.CreateCommand(x => this.LeftAction(), x => this.CurrentItem == null || !this.CurrentItem.IsRootElement);
            }
        }

        private void LeftAction()
        {
            if (this.CurrentItem == null)
            {
                return;
            }

            //現在の選択されているアイテムを覚えておいて、
            //アクションを実行し、また選択状態を戻します
            var oldItem = this.CurrentItem;
            this.CurrentItem.Left();
            this.CurrentItem = oldItem;
        }

        /// <summary>
        /// 右に一つ移動します
        /// 
        /// 同項先頭に移動します
        /// </summary>
        [Browsable(false)]
        public ICommand RightCommand
        {
            get
            {
                // Same enabling rule as UpCommand.
                return this.CreateCommand(x => this.RightAction(), x => this.CurrentItem == null || !this.CurrentItem.IsRootElement);
            }
        }

        private void RightAction()
        {
            if (this.CurrentItem == null)
            {
                return;
            }

            //現在の選択されているアイテムを覚えておいて、
            //アクションを実行し、また選択状態を戻します
            var oldItem = this.CurrentItem;
            this.CurrentItem.Right();
            this.CurrentItem = oldItem;
        }

        public ICommand CloseCommand
        {
            get
            {
                // Closing from the window goes through Hide, so the unsaved-changes prompt comes
                // first.
                return this.CreateCommand(() => this.Hide());
            }
        }

        [Browsable(false)]
        public ICommand EditViewControlSettingsCommand
        {
            get
            {
                // Opens an editor dialog on the shared ViewMakerSettings.Instance object.
                return this.CreateCommand(() => ViewUtil.ShowDialog(new DataEditViewModel<ViewMakerSettings>(ViewMakerSettings.Instance), true));
            }
        }

        #endregion

        #region IViewLayoutEditor メンバー

        public void Activate()
        {
            this.ExecuteViewCommand("Activate", null);
        }

        public void Hide()
        {
            // If the current serialization differs from the snapshot and the user confirms, the
            // layout is saved before the view is asked to hide. Cancelling the prompt still hides
            // the view, without saving.
            if (!this.SerializeLayoutData().SequenceEqual(this.orignailLayoutData))
            {
                //保存されていない

                if (ViewModelExtension.ShowOKCancel(this, string.Format("Do you want to save [{0}] layout?", this.Root[0].Caption), "Confirm"))
                {
                    this.SaveLayoutAction();
                }
            }

            this.ExecuteViewCommand("Hide", null);
        }

        public void Close()
        {
            // The flag is set before the close command is sent to the view.
            this.Closing = true;
            this.ExecuteViewCommand(ViewCommands.Close, null);
        }

        public bool SelectByName(string name)
        {
            if (this.Root.Count == 0)
            {
                return false;
            }

            // FindChild is called on Root[0]; when nothing matches, the selection stays as it was
            // and false is returned.
            var result = this.Root[0].FindChild(name);
            if (result != null)
            {
                this.CurrentItem = result;
                return true;
            }

            return false;
        }

        #endregion

        public void GenerateXamlCode()
        {
            // XamlCode becomes null when Root holds no layout.
            this.XamlCode = this.Root != null && this.Root.Count > 0 ? this.XamlGenerator.Generate(this.Root[0]) : null;
        }

        protected internal override void OnCommandExecuting(ICommand command, object parameter)
        {
            // Clears the status text, such as "Saved", before a command runs through this hook.
            this.InfoText = "";
            base.OnCommandExecuting(command, parameter);
        }

        //// ********************************************
        //// Controlモードの場合
        //// ********************************************

        public ICommand ControlTypeSelectionChangedCommand
        {
            get
            {
                return this.CreateCommand(this.ControlTypeSelectionChanged);
            }
        }

        private void ControlTypeSelectionChanged()
        {
            // Only for a named Canvas. Its size is copied from the rendered element, truncated to
            // int, and its children are stacked top to bottom at left 0. A child without a
            // rendered element advances by CanvasVerticalOffset instead of its height: for heights
            // 25, missing and 30 with an offset of 20, the tops are 0, 25 and 45.
            if (this.CurrentItem.ControlType == ViewControlType.Canvas && this.CurrentItem.Name != null)
            {
                var element = this.GetElement(this.CurrentItem.Name);
                if (element != null)
                {
                    this.CurrentItem.Control.Height = (int)element.ActualHeight;
                    this.CurrentItem.Control.Width = (int)element.ActualWidth;
                }
                int top = 0;
                foreach (var item in this.CurrentItem.Children)
                {
                    item.Control.CanvasTop = top;
                    item.Control.CanvasLeft = 0;
                    var childElement = this.GetElement(item.Name);
                    if (childElement != null)
                    {
                        top += (int)childElement.ActualHeight;
                    }
                    else
                    {
                        top += ViewMakerSettings.Instance.CanvasVerticalOffset;
                    }
                }
            }
        }

        private FrameworkElement GetElement(string name)
        {
            // The request object is handed to the view under the GetElement command and read back
            // afterwards; Element stays null unless the view fills it.
            var info = new GetElementCommandInfo();
            info.Name = name;
            ExecuteViewCommand("GetElement", info);
            return info.Element;
        }

        /// <summary>
        /// Request and reply in one object: Name is set by GetElement, and Element is filled by the
        /// view.
        /// </summary>
        internal class GetElementCommandInfo
        {
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the element.
            /// </summary>
            public FrameworkElement Element { get; set; }
        }

        /// <summary>
        /// Status text behind InfoText; set to "Saved" after saving and cleared when a command
        /// starts.
        /// </summary>
        private string _infoText;
    }
}
