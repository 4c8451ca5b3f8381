/*
 * Extension methods that let a view model ask its view for message boxes and file dialogs. Each
 * call fills a command-info object, passes it to ExecuteViewCommand, and reads the answer back
 * from that same object, so the view has to set Result or FileStream before the call returns.
 */
using System.IO;
using ViewMaker.Core;

namespace ViewMaker
{
    public static class ViewModelExtension
    {
        
        public static void ShowMessage(this ViewModelBase vm, string message, string title = "Message")
        {
            var info = new ShowMessageViewCommandInfo() { Title = title, Message = message, Style = MessageBoxStyle.Ok };
            vm.ExecuteViewCommand(ViewCommands.ShowMessage, info);
        }

        public static bool ShowOKCancel(this ViewModelBase vm, string message, string title = "Confirm")
        {
            var info = new ShowMessageViewCommandInfo() { Title = title, Message = message, Style = MessageBoxStyle.OkCancel };
            vm.ExecuteViewCommand(ViewCommands.ShowMessage, info);
            // Result is nullable; .Value throws InvalidOperationException if the view left it
            // unset.
            return info.Result.Value;
        }

        public static Stream ShowOpenFile(this ViewModelBase vm, string filter)
        {
            var info = new SelectFileViewCommandInfo() {Filter=filter};
            vm.ExecuteViewCommand(ViewCommands.ShowOpenFile, info);
            // A null stream is passed on unchanged; the text variants below turn it into a null
            // reader or writer.
            return info.FileStream;
        }

        public static StreamReader ShowOpenTextFile(this ViewModelBase vm, string filter)
        {
            Stream stream = null;
            try
            {
                stream = vm.ShowOpenFile(filter);
                if (stream == null) return null;
                // The reader takes over the stream, so the caller disposes the reader to close the
                // file; the catch disposes the bare stream only when creating the reader throws,
                // then rethrows.
                return new StreamReader(stream);
            }
            catch
            {
                if (stream != null) stream.Dispose();
                throw;
            }
        }

        public static Stream ShowSaveFile(this ViewModelBase vm, string filter)
        {
            var info = new SelectFileViewCommandInfo() { Filter = filter };
            vm.ExecuteViewCommand(ViewCommands.ShowSaveFile, info);
            return info.FileStream;
        }

        public static StreamWriter ShowSaveTextFile(this ViewModelBase vm, string filter)
        {
            Stream stream = null;
            try
            {
                stream = vm.ShowSaveFile(filter);
                if (stream == null) return null;
                // Same ownership pattern as the reader: the caller must dispose the returned
                // writer to flush and close the file.
                return new StreamWriter(stream);
            }
            catch
            {
                if (stream != null) stream.Dispose();
                throw;
            }
        }
    }
}
