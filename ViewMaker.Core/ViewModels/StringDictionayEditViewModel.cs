/*
 * View model for a dialog that edits a string-to-string dictionary. The constructor copies each
 * entry into an observable row list. Edits, additions and removals change only those rows until Ok
 * writes them back into the same dictionary instance the caller passed and then closes the view.
 * Cancel closes without writing, so the dictionary stays untouched. The Key and Value properties
 * mirror the selected row, and the attributes on the class and its members tell the view generator
 * how to lay out the grid, edit boxes and buttons.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace ViewMaker.Core.ViewModels
{
    [ViewProperty("Height", 300)]
    [ViewProperty("Width", 400)]
    [View(ViewControlType.Grid, Title = "Dictionary Editor")]
    [ViewProperty("Margin", "10")]
    [ViewProperty("ItemMargin", "0,0,0,5")]
    public class StringDictionayEditViewModel : ViewModelBase
    {
        /// <summary>
        /// One editable row. Raising PropertyChanged on each set keeps the grid cell in step when
        /// the row is edited through the outer Key and Value properties.
        /// </summary>
        public class StringDictionayEditItem : ViewModelBase
        {
            private string _key;
            public string Key
            {
                get { return _key; }
                set { _key = value; OnPropertyChanged("Key"); }
            }

            private string _value;
            public string Value
            {
                get { return _value; }
                set { _value = value; OnPropertyChanged("Value"); }
            }
        }

        private const int ButtonWidth = 60;

        #region Property

        private StringDictionayEditItem _selectedItem;
        [ViewProperty("IsReadOnly", true)]
        [ViewProperty("GridHeight", "*")]
        [ViewProperty("VerticalAlignment", LayoutVerticalAlignment.Stretch)]
        [ViewProperty("Height", null)]
        [ViewProperty("SelectedItem", "SelectedItem")]
        [ViewProperty("HeaderPosition", LayoutHeaderPosition.Hidden)]
        [View(ViewControlType.DataGrid)]
        public ObservableCollection<StringDictionayEditItem> List { get; set; }

        [Browsable(false)]
        public StringDictionayEditItem SelectedItem
        {
            get { return _selectedItem; }
            // Besides the selection itself, this signals Key, Value and IsEditable, because all
            // three are computed from the selected row. Without it, the edit boxes would keep
            // showing the previous row and keep its enabled state.
            set
            {
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged("Key");
                OnPropertyChanged("Value");
                OnPropertyChanged("IsEditable");
            }
        }

        [Browsable(false)]
        public bool IsEditable
        {
            get
            {
                // Drives IsEnabled of both edit boxes, so they are disabled while no row is
                // selected.
                return (SelectedItem != null);
            }
        }

        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("IsEnabled", "IsEditable")]
        [ViewProperty("ItemsSource", "Keys")]
        [Display(Name = "Edit Key")]
        public string Key
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem.Key;
                }
                return null;
            }
            // With no selection the value is discarded, yet the notification still fires, so the
            // bound box rereads the getter and shows null again.
            set
            {
                if (SelectedItem != null)
                {
                    SelectedItem.Key = value;
                }
                OnPropertyChanged("Key");
            }
        }

        private ObservableCollection<string> _values;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("IsEnabled", "IsEditable")]
        [ViewProperty("ItemsSource", "Values")]
        [Display(Name = "Edit Value")]
        public string Value
        {
            get
            {
                if (SelectedItem != null)
                {
                    return SelectedItem.Value;
                }
                return null;
            }
            // Same rule as the Key setter: without a selection, the value is dropped and the box
            // is refreshed.
            set
            {
                if (SelectedItem != null)
                {
                    SelectedItem.Value = value;
                }
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Keys and Values start as empty lists in the constructor and supply the suggestion items
        /// of the two combo boxes.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<string> Keys { get; set; }

        [Browsable(false)]
        public ObservableCollection<string> Values
        {
            get
            {
                return _values;
            }
            set
            {
                _values=value;
                OnPropertyChanged("Values");
            }
        }

        #endregion

        #region View

        [Display(Name = "AddNew")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand AddNewCommand
        {
            get
            {
                return CreateCommand(AddNew);
            }
        }


        [Display(Name = "Remove")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand DeleteCommand
        {
            get
            {
                return CreateCommand(Delete);
            }
        }

        [Display(Name = "Ok")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand OkCommand
        {
            get
            {
                return CreateCommand(Ok);
            }
        }

        [Display(Name = "Cancel")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand CancelCommand
        {
            get
            {
                return CreateViewCommand(ViewCommands.Close);
            }
        }

        #endregion

        /// <summary>
        /// Holds the caller's dictionary itself, not a copy, so the changes Ok makes are visible to
        /// the caller.
        /// </summary>
        private Dictionary<string, string> originalList { get; set; }

        public StringDictionayEditViewModel(Dictionary<string, string> dict)
        {
            originalList = dict;
            // A null dictionary makes Select throw ArgumentNullException here. Rows follow the
            // dictionary's enumeration order.
            List = new ObservableCollection<StringDictionayEditItem>(
                 dict.Select(x => new StringDictionayEditItem() { Key = x.Key, Value = x.Value })
            );
            this.Keys = new ObservableCollection<string>();
            this.Values = new ObservableCollection<string>();
        }

        private void AddNew()
        {
            // The new row has a null Key and Value, and selecting it enables the edit boxes. If
            // its key is still empty at Ok, the row is dropped.
            StringDictionayEditItem item = new StringDictionayEditItem();
            this.List.Add(item);

            this.SelectedItem = item;
        }

        private void Delete()
        {
            // Does nothing when no row is selected.
            if (SelectedItem == null)
            {
                return;
            }
            this.List.Remove(SelectedItem);
        }

        /// <summary>
        /// Rows with an empty key are dropped. A repeated key throws before the dictionary is
        /// cleared, so it is left as it was.
        /// </summary>
        private void Ok()
        {
            List.Where(x => !string.IsNullOrEmpty(x.Key)).ToDictionary(x => x.Key, x => x.Value);
            originalList.Clear();
            // This loop runs only after the check above has passed, so the keys are known to be
            // unique and Add cannot throw. For example, rows (a,1), ("",2) and (b,null) leave the
            // dictionary as {a:1, b:null}.
            foreach (var item in List)
            {
                if (!string.IsNullOrEmpty(item.Key))
                {
                    originalList.Add(item.Key, item.Value);
                }
            }

            ExecuteViewCommand(ViewCommands.Close);
        }
    }
}
