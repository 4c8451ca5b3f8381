/*
 * Drives the dialog view models only through their properties and commands, as a view would. The
 * tests check what reaches the edited list or dictionary and when, and what the footer shows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ViewMaker.Core;
using ViewMaker.Core.ViewModels;
using Xunit;

namespace ViewMaker.Tests
{
    public class DialogTests
    {
        [Fact]
        public void StringListEditorWritesBackOnlyOnOk()
        {
            var list = new ObservableCollection<string> { "a", "b" };
            var vm = new StringListEditViewModel(list);
            var commands = new List<string>();
            vm.ViewCommandNotified += (s, e) => commands.Add(e.Command);

            vm.NewItem = "c";
            vm.AddCommand.Execute(null);
            // An empty NewItem adds nothing; otherwise the Data check below would also hold an
            // empty entry.
            vm.NewItem = "";
            vm.AddCommand.Execute(null);
            Assert.Equal("", vm.NewItem);
            vm.SelectedItem = "c";
            vm.UpCommand.Execute(null);
            Assert.Equal(new[] { "a", "c", "b" }, vm.Data);
            vm.SelectedItem = "a";
            vm.UpCommand.Execute(null);
            vm.DownCommand.Execute(null);
            vm.SelectedItem = "b";
            vm.DownCommand.Execute(null);
            Assert.Equal(new[] { "c", "a", "b" }, vm.Data);
            // Deletes the selected b from Data, yet the source list still holds a and b, because
            // edits stay in the view model until Ok.
            vm.DeleteCommand.Execute(null);
            Assert.Equal(new[] { "a", "b" }, list);

            // Ok copies Data, now c and a, back into the source list and asks the view to close.
            vm.OkCommand.Execute(null);
            Assert.Equal(new[] { "c", "a" }, list);
            Assert.Contains(ViewCommands.Close, commands);
        }

        [Fact]
        public void DictionaryEditorEditsTheSelectedRow()
        {
            var dict = new Dictionary<string, string> { { "Width", "10" }, { "Height", "20" } };
            var vm = new StringDictionayEditViewModel(dict);

            // No row is selected yet, so the value is dropped and editing stays off.
            vm.Value = "lost";
            Assert.Null(vm.Value);
            Assert.False(vm.IsEditable);
            // Selecting the Width row makes Value edit that row.
            vm.SelectedItem = vm.List[0];
            vm.Value = "15";
            vm.AddNewCommand.Execute(null);
            Assert.True(vm.IsEditable);
            // The row just added takes the key Margin and the value 5.
            vm.Key = "Margin";
            vm.Value = "5";
            // A second new row is left without a key.
            vm.AddNewCommand.Execute(null);
            vm.SelectedItem = vm.List[1];
            // List[1] is the Height row, so Height is gone from the dictionary after Ok.
            vm.DeleteCommand.Execute(null);
            // Until Ok, the dictionary keeps the old Width value.
            Assert.Equal("10", dict["Width"]);

            vm.OkCommand.Execute(null);
            // The new row left without a key is dropped.
            Assert.Equal(new Dictionary<string, string> { { "Width", "15" }, { "Margin", "5" } }, dict);

            // A key on two rows fails and leaves the dictionary as it was.
            vm.SelectedItem = vm.List[1];
            vm.Key = "Width";
            vm.OkCommand.Execute(null);
            Assert.Equal(new Dictionary<string, string> { { "Width", "15" }, { "Margin", "5" } }, dict);
        }

        [Fact]
        public void StatusFooterColoursItsMessage()
        {
            var vm = new StatusFooterViewModel();
            // A warning is shown in red; the information message then replaces both the text and
            // the colour, which becomes blue.
            vm.SetWarningMessage("Bad");
            Assert.Equal("Red", vm.MessageColor);
            vm.SetInformationMessage("Saved");
            Assert.Equal("Saved", vm.Message);
            Assert.Equal("Blue", vm.MessageColor);
        }
    }
}
