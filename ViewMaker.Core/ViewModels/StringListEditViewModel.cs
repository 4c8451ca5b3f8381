/*
 * A dialog view model for editing a list of strings. It edits a copy of the caller's collection:
 * Add, Delete, Up and Down change only Data. Ok copies Data back into the original collection in
 * place and closes; Cancel just closes, leaving the original untouched. The attributes describe
 * the generated screen, and the explicit Generate method rearranges the generated layout so the
 * list sits beside its Up and Down buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using ViewMaker.Core.Utils;
using ViewMaker.Core;
using ViewMaker.Core.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace ViewMaker.Core.ViewModels
{
    [View(ViewControlType.Grid, Title = "String List Edtior")]
    [ViewProperty("Margin", "10")]
    [ViewProperty("ItemWidth", 200)]
    [ViewProperty("ItemMargin", "0,0,0,5")]
    public class StringListEditViewModel : ViewModelBase, IViewLayoutGeneratorProvider
    {
        /// <summary>
        /// This is the shared width for every command button.
        /// </summary>
        const int ButtonWidth = 60;

        /// <summary>
        /// The caller's collection is kept so Ok can overwrite it. The same instance is cleared and
        /// refilled, so anything bound to it sees the change.
        /// </summary>
        ObservableCollection<string> originalData;

        /// <summary>
        /// Data
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<string> Data { get; private set; }

        /// <summary>
        /// Selected Item
        /// </summary>
        [View(ViewControlType.ListBox)]
        [ViewProperty("ItemsSource", "Data")]
        [ViewProperty("Height", 200)]
        [Display(Name = "Item List")]
        public string SelectedItem { get; set; }

        [Display(Name = "New Item")]
        public string NewItem { get; set; }

        /// <summary>
        /// Add
        /// </summary>
        [Display(Name = "Add")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand AddCommand
        {
            get
            {
                return CreateCommand(Add);
            }
        }

        /// <summary>
        /// Delete
        /// </summary>
        [Display(Name = "Delete")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand DeleteCommand
        {
            get
            {
                return CreateCommand(Delete);
            }
        }

        /// <summary>
        /// Up
        /// </summary>
        [Display(Name = "Up")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand UpCommand
        {
            get
            {
                return CreateCommand(Up);
            }
        }

        /// <summary>
        /// Down
        /// </summary>
        [Display(Name = "Down")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand DownCommand
        {
            get
            {
                return CreateCommand(Down);
            }
        }

        /// <summary>
        /// Ok
        /// </summary>
        [Display(Name = "Ok")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand OkCommand
        {
            get
            {
                return CreateCommand(Ok);
            }
        }


        /// <summary>
        /// Cancel
        /// </summary>
        [Display(Name = "Cancel")]
        [ViewProperty("Width", ButtonWidth)]
        public ICommand CancelCommand
        {
            get
            {
                return CreateViewCommand(ViewCommands.Close);
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="list"></param>
        public StringListEditViewModel(ObservableCollection<string> list)
        {
            originalData = list;

            // Data is a separate copy, so edits are discarded unless Ok runs.
            Data = new ObservableCollection<string>(list);
        }


        void Add()
        {
            // Null or empty input adds nothing. After an item is added, NewItem is reset and
            // announced so the bound text box clears.
            if (String.IsNullOrEmpty(NewItem))
            {
                return;
            }

            Data.Add(NewItem);
            NewItem = "";
            OnPropertyChanged("NewItem");
        }

        void Delete()
        {
            if (SelectedItem == null)
            {
                return;
            }

            // This removes the first entry equal to the selection, so with duplicates the earliest
            // one goes.
            Data.Remove(SelectedItem);
        }

        void Up()
        {
            if (SelectedItem == null)
            {
                return;
            }

            // IndexOf finds the first equal entry. At the top (index 0), Up does nothing.
            var index = Data.IndexOf(SelectedItem);
            if(index == 0)
            {
                return;
            }
            Data.Move(index, index - 1);
        }

        void Down()
        {
            if (SelectedItem == null)
            {
                return;
            }

            var index = Data.IndexOf(SelectedItem);
            // At the last index Down does nothing; for example, with 3 items, index 2 stays in
            // place.
            if (index >= Data.Count - 1)
            {
                return;
            }
            Data.Move(index, index + 1);
        }

        void Ok()
        {
            originalData.Clear();
            foreach (var item in Data)
            {
                originalData.Add(item);
            }

            ExecuteViewCommand(ViewCommands.Close);
        }


        ViewLayoutItem IViewLayoutGeneratorProvider.Generate()
        {
            IViewLayoutGenerator generator = ServiceLocator.GetService<IViewLayoutGenerator>();

            // Saved layout data is used when present, with load errors skipped. A null result
            // falls back to building the layout from type information.
            var layoutItem = generator.Generate(this, LayoutGenerateFlag.LayoutData | LayoutGenerateFlag.SkipLoadError);
            if(layoutItem != null)
            {
                return layoutItem;
            }

            layoutItem = generator.Generate(this, LayoutGenerateFlag.TypeInfo);


            // The Up and Down buttons and the panel named StringListEditViewModelDataPanel are
            // located in the generated layout before it is rearranged.
            var upItem = layoutItem.FindChild("UpCommand");
            var downItem = layoutItem.FindChild("DownCommand");

            var listItem = layoutItem.FindChild("StringListEditViewModelDataPanel");
            listItem.Remove();

            var subMainPanel = new StackPanelViewControl()
            {
                Orientation = LayoutOrientation.Horizontal
            };

            // A horizontal panel is placed first in the root: the list on the left, then a button
            // column holding Up and Down.
            ViewLayoutItem subMain = new ViewLayoutItem(layoutItem, "subMain", subMainPanel);

            layoutItem.Children.Insert(0, subMain);

            subMain.AddChild(listItem);

            var buttonPanel = new StackPanelViewControl()
                {
                    ItemMargin = "5"
                };
            var subMainButton = new ViewLayoutItem(subMain, "subMainButton", buttonPanel);


            subMain.AddChild(subMainButton);

            // Each moved item is removed from its old place before it is added under its new
            // panel, so it appears only once.
            upItem.Remove();
            downItem.Remove();
            subMainButton.AddChild(upItem);
            subMainButton.AddChild(downItem);
            return layoutItem;
        }    
    }
}
