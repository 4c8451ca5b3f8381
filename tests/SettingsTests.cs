/*
 * Checks an edit session on ViewMakerSettings through DataEditViewModel. BeginCommand starts the
 * session; CancelCommand restores the values held at that point and asks the view to close.
 * OkCommand keeps the edits and writes them to Settings.xml in the library's isolated storage. The
 * test saves any existing Settings.xml first and, in finally, writes it back or deletes the file,
 * so the stored settings end as they began.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using ViewMaker.Core;
using ViewMaker.Core.ViewModels;
using Xunit;

namespace ViewMaker.Tests
{
    public class SettingsTests
    {
        const string SettingsFile = "Settings.xml";

        /// <summary>
        /// The library's own store, where the settings are kept.
        /// </summary>
        static IsolatedStorageFile LibraryStore()
        {
            // Passing the Evidence of the assembly defining ViewMakerSettings scopes the store to
            // that assembly and the user, so the test reads the store the library writes rather
            // than the test assembly's own.
            return IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null, typeof(ViewMakerSettings).Assembly.Evidence, null);
        }

        [Fact]
        public void CancelRestoresAndOkKeepsAndStoresTheSettings()
        {
            byte[] before = null;
            using (var store = LibraryStore())
            {
                if (store.FileExists(SettingsFile))
                    using (var st = store.OpenFile(SettingsFile, FileMode.Open, FileAccess.Read))
                    using (var ms = new MemoryStream()) { st.CopyTo(ms); before = ms.ToArray(); }
            }
            try
            {
                var settings = new ViewMakerSettings();
                var vm = new DataEditViewModel<ViewMakerSettings>(settings);
                var commands = new List<string>();
                vm.ViewCommandNotified += (s, e) => commands.Add(e.Command);

                vm.BeginCommand.Execute(null);
                settings.DefaultButtonItemMargin = "9";
                settings.CanvasVerticalOffset = 45;
                vm.CancelCommand.Execute(null);
                // "5" and 30 are the values the fresh settings held when BeginCommand ran, so
                // Cancel has undone both edits.
                Assert.Equal("5", settings.DefaultButtonItemMargin);
                Assert.Equal(30, settings.CanvasVerticalOffset);
                Assert.Contains(ViewCommands.Close, commands);

                vm.BeginCommand.Execute(null);
                settings.DefaultButtonItemMargin = "9";
                vm.OkCommand.Execute(null);
                // Unloading the view cancels again; after OK that changes nothing.
                vm.CancelCommand.Execute(null);
                Assert.Equal("9", settings.DefaultButtonItemMargin);
                using (var store = LibraryStore())
                using (var st = store.OpenFile(SettingsFile, FileMode.Open, FileAccess.Read))
                {
                    // Reading the file back with XmlSerializer confirms that OK wrote the edited
                    // value to storage, not just kept it in memory.
                    var stored = (ViewMakerSettings)new XmlSerializer(typeof(ViewMakerSettings)).Deserialize(st);
                    Assert.Equal("9", stored.DefaultButtonItemMargin);
                }
            }
            finally
            {
                using (var store = LibraryStore())
                {
                    if (before == null)
                        store.DeleteFile(SettingsFile);
                    else
                        using (var st = store.CreateFile(SettingsFile)) st.Write(before, 0, before.Length);
                }
            }
        }
    }
}
