/*
 * Checks the view model side of the view command protocol. Commands raise ViewCommandNotified with
 * BeginCommand before and EndCommand after their work. Messages and file dialogs are requests that
 * the handler answers by filling in the parameter object. Property setters validate before storing
 * and raise PropertyChanged. Each test attaches its own handler to play the view's part.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Text;
using ViewMaker.Core;
using Xunit;

namespace ViewMaker.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void CommandsNotifyTheViewAndPropertiesValidate()
        {
            var vm = new CustomerViewModel();
            var notices = new List<ViewCommandEventArgs>();
            var changed = new List<string>();
            // The handler records every notice and answers OK only for the message "Sure?", so
            // ShowOKCancel returns whatever Result the handler set.
            vm.ViewCommandNotified += (s, e) =>
            {
                notices.Add(e);
                var message = e.Parameter as ShowMessageViewCommandInfo;
                if (message != null) message.Result = message.Message == "Sure?";
            };
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            vm.SaveCommand.Execute(null);
            Assert.True(vm.Saved);
            Assert.Equal(new[] { ViewCommands.BeginCommand, ViewCommands.EndCommand }, notices.ConvertAll(x => x.Command));
            // After a successful command the EndCommand notice has no parameter; after FailCommand
            // it carries the thrown exception.
            Assert.Null(notices[1].Parameter);

            notices.Clear();
            vm.FailCommand.Execute(null);
            Assert.Equal("failed", ((Exception)notices[1].Parameter).Message);

            Assert.True(vm.ShowOKCancel("Sure?"));
            Assert.False(vm.ShowOKCancel("Really?"));
            vm.ShowMessage("Done", "Title");
            var shown = (ShowMessageViewCommandInfo)notices[notices.Count - 1].Parameter;
            Assert.Equal(MessageBoxStyle.Ok, shown.Style);
            Assert.Equal("Title", shown.Title);

            vm.Name = "Taro";
            Assert.Equal(new[] { "Name" }, changed);
            // A null name is expected to throw ValidationException before it is stored, so Name
            // stays "Taro" and no second PropertyChanged is raised.
            Assert.Throws<ValidationException>(() => vm.Name = null);
            Assert.Equal("Taro", vm.Name);
        }

        [Fact]
        public void ViewCommandAndUnansweredConfirmation()
        {
            var vm = new ViewMaker.Core.ViewModels.CodeViewModel();
            var commands = new List<string>();
            vm.ViewCommandNotified += (s, e) => commands.Add(e.Command);

            vm.CloseCommand.Execute(null);
            // CloseCommand's own Close notice is wrapped between the begin and end notices.
            Assert.Equal(new[] { ViewCommands.BeginCommand, ViewCommands.Close, ViewCommands.EndCommand }, commands);
            // Nobody answers, so there is no result to return.
            Assert.Throws<InvalidOperationException>(() => vm.ShowOKCancel("Sure?"));
        }

        [Fact]
        public void FileCommandsHandOnTheViewsStream()
        {
            var vm = new CustomerViewModel();
            string filter = null;
            Stream answer = null;
            vm.ViewCommandNotified += (s, e) =>
            {
                var info = (SelectFileViewCommandInfo)e.Parameter;
                filter = info.Filter;
                info.FileStream = answer;
            };

            // While the handler supplies no stream, ShowOpenTextFile returns null; the filter
            // string reaches the handler unchanged.
            Assert.Null(vm.ShowOpenTextFile("(*.xml)|*.xml"));
            Assert.Equal("(*.xml)|*.xml", filter);
            answer = new MemoryStream(Encoding.UTF8.GetBytes("layout"));
            using (var reader = vm.ShowOpenTextFile("*.xml"))
            {
                Assert.Equal("layout", reader.ReadToEnd());
            }

            var saved = new MemoryStream();
            answer = saved;
            // Text written through the returned writer lands in the handler's stream. The exact
            // string comparison after disposal shows it is flushed and written as UTF-8 with no
            // byte order mark.
            using (var writer = vm.ShowSaveTextFile("*.xml"))
            {
                writer.Write("abc");
            }
            Assert.Equal("abc", Encoding.UTF8.GetString(saved.ToArray()));
            answer = null;
            Assert.Null(vm.ShowSaveFile("*.xml"));
        }
    }
}
