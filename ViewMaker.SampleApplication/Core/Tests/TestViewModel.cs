/*
 * A sample view model for a form that ViewUtil.BuildContent builds from its properties, which
 * carry Display, View and ViewProperty attributes. The properties cover a validated name, a
 * read-only copy of it, a date, an address, a gender radio list, an item list and an address tree.
 * Several ViewProperty strings match member names in this file (GenderList, GetNameCommand,
 * ShowSelected, Children, SelectedAddressNode), so renaming a member means updating its string
 * too. The constructor fills every sample value. TestItemViewModel supplies the list rows, and
 * AddressNode forms a tree that can be searched for its selected node.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
namespace ViewMaker.Core.Tests
{
    [View(ViewControlType.Grid)]
    public class TestViewModel : ViewModel
    {
        /// <summary>
        /// One array instance backs GenderList, so every read returns the same two values in this
        /// order.
        /// </summary>
        private Gender[] _genderList = new Gender[] { Gender.Male, Gender.Female };

        private string _name;
        private string _name2;
        private Gender _gender;

        [Browsable(true)]
        public IdData IdData { get; set; }

        [Display(Name = "名前")]
        [ViewProperty("LostFocusCommand", "GetNameCommand")]
        [Required()]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The incoming value is passed to ValidateProperty before it is stored. Unlike
                // Name2, this setter raises no change notification of its own.
                this.ValidateProperty("Name", value);
                _name = value;
            }
        }

        [ViewProperty("IsReadOnly", true)]
        [Display(Name = "名前（確定）")]
        public string Name2 { get { return _name2; } set {
            _name2 = value;
            // The string must equal the property name. This notification is what lets the copy
            // made by GetNameCommand reach anything bound to Name2.
            this.OnPropertyChanged("Name2");
        } }

        [ViewProperty("Width", 100)]
        [Display(Name = "日付")]
        public DateTime? Date { get; set; }

        [ViewProperty("Height", 120)]
        [Display(Name = "住所")]
        [View(ViewControlType.UserControl)]
        public Address AddressX { get; set; }

        [Display(Name = "電話")]
        [View(ViewControlType.Literal)]
        [ViewProperty("Literal", "<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" >999-999-9999</TextBlock>")]
        public string Tel { get; set; }


        [Display(Name = "会員？")]
        public bool IsMember { get; set; }

        [Display(Name = "性別")]
        [ViewProperty("Orientation", LayoutOrientation.Horizontal)]
        [View(ViewControlType.RadioButtonList)]
        [ViewProperty("ItemsSource", "GenderList")]
        public Gender Gender
        {
            get
            {
                return _gender;
            }
            set
            {
                _gender = value;
            }
        }

        [Browsable(false)]
        public Gender[] GenderList { get { return _genderList; } }

        /// <summary>
        /// "ShowSelected" is the name of the command property that follows.
        /// </summary>
        [ViewProperty("DoubleClickCommand", "ShowSelected")]
        [ViewProperty("Height", 100)]
        [Browsable(true)]
        [Display(Name = "アイテム一覧")]
        public ObservableCollection<TestItemViewModel> ListData { get; set; }

        [Browsable(false)]
        public ICommand ShowSelected
        {
            get
            {
                // The getter builds a new command on each read. The parameter x is either null,
                // which shows the text "null", or is cast to TestItemViewModel, so any other type
                // throws InvalidCastException.
                return this.CreateCommand(x => this.ShowMessage(x == null ? "null" : ((TestItemViewModel)x).Name, "Message"));
            }
        }

        public TestViewModel()
        {

            IdData = new IdData { Id = 1 };
            // Assigning through the setter means the initial value also goes through
            // ValidateProperty.
            this.Name = "日本太郎";
            this.AddressX = new Address();
            // Commands raised by the address object are routed through AddressViewCommandNotified
            // to this view model.
            this.AddressX.ViewCommandNotified +=
                this.AddressViewCommandNotified;

            var coll = new ObservableCollection<TestItemViewModel>();
            coll.Add(new TestItemViewModel
            {
                Name = "山田太郎",
                Enterdate = DateTime.Today,
                IsMember = true,
            });
            coll.Add(new TestItemViewModel
            {
                Name = "鈴木花子",
                Enterdate = DateTime.Parse("2000/1/1"),
                IsMember = false,
            });
            this.ListData = coll;

            this.Gender = Gender.Female;
            this.Tel = "999-9999-9999";

            // The tree is a single root node with two children.
            this.AddressNodeList = new ObservableCollection<AddressNode>();
            var root = new AddressNode { Name = "日本" };
            this.AddressNodeList.Add(root);

            root.Children.Add(new AddressNode { Name = "大阪" });
            root.Children.Add(new AddressNode { Name = "東京" });

        }

        private void AddressViewCommandNotified(object sender, ViewCommandEventArgs e)
        {
            // The command and its parameter are passed on unchanged.
            this.ExecuteViewCommand(e.Command,e.Parameter);
        }

        [Browsable(false)]
        public ICommand GetNameCommand
        {
            get
            {
                // This copies the current Name into Name2. Because Name2's setter raises a change
                // notification, the read-only field shows the new value.
                return this.CreateCommand(() => this.Name2 = this.Name);
            }
        }
        [ViewProperty("Height", 100)]
        [Display(Name = "住所")]
        [View(ViewControlType.TreeView)]
        [ViewProperty("ItemsSource", "Children")]
        [ViewProperty("DisplayMember", "Name")]
        [ViewProperty("IsSelected", "IsSelected")]
        [ViewProperty("SelectedObject", "SelectedAddressNode")]
        public ObservableCollection<AddressNode> AddressNodeList { get; set; }

        [Browsable(false)]
        public AddressNode SelectedAddressNode { get; set; }

    }

    public class TestItemViewModel
    {
        private string _todoufuken;
        private List<string> _todoufukenList;

        [Display(Name = "名前")]
        public string Name { get; set; }

        [Display(Name = "会員？")]
        public bool IsMember { get; set; }

        [Display(Name = "入力日")]
        public DateTime Enterdate { get; set; }

        [ViewProperty("ItemsSource", "TodoufukenList")]
        [Display(Name = "都道府県")]
        [View(ViewControlType.ComboBox)]
        public string Todoufuken { get
            {
                return _todoufuken;
            }
            set
            {
                _todoufuken = value;
            }
        }

        [Browsable(false)]
        public List<string> TodoufukenList { get {
                // The list is built on first read and kept, so each row creates its own list only
                // once.
                if (_todoufukenList == null)
                {
                    _todoufukenList = new List<string>();
                    _todoufukenList.Add("OSAKA");
                    _todoufukenList.Add("TOKYO");
                    _todoufukenList.Add("FUKUOKA");
                    _todoufukenList.Add("NAGOYA");
                }
                return _todoufukenList;
            }
        }
    }

    public class TodoufukenItem
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// TreeViewでコントロール既存のノード選択の仕組みはないので、これをViewMakerで利用するにはViewMakerで記載しているSelectedの機構を使う。
    /// </summary>
    public class AddressNode
    {
        public string Name { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// The constructor starts this as an empty collection. GetSelectedNode enumerates it, so it
        /// must not be set to null.
        /// </summary>
        public ObservableCollection<AddressNode> Children { get; set; }
        public AddressNode()
        {
            this.Children = new ObservableCollection<AddressNode>();
        }

        /// <summary>
        /// A depth-first, pre-order search. It returns this node if selected, otherwise the first
        /// selected node found among the children in order, otherwise null. For example, if the
        /// root and 大阪 are unselected and 東京 is selected, the result is 東京.
        /// </summary>
        public AddressNode GetSelectedNode()
        {
            if (this.IsSelected) return this;

            foreach (AddressNode item in this.Children)
            {
                var selected = item.GetSelectedNode();
                if (selected != null) return selected;
            }
            return null;
        }
    }


}
