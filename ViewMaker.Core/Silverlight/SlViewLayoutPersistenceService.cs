/*
 * Stores and reads view layouts by name in the per-user isolated store, keeping no state between
 * calls because every method opens and disposes its own store. Save and Load go through Serialize
 * and Deserialize, which are public so a caller can write a layout to any stream. The default name
 * of a layout is the view model type's full name. ListData turns the stored file names back into
 * the names that Load, Exists and Delete take.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Xml.Serialization;

namespace ViewMaker.Core.Silverlight
{
    /// <summary>
    /// Keeps each layout as one XML file in a folder of the per-user isolated store, apart from
    /// the settings file.
    /// </summary>
    [Export(typeof(IViewLayoutPersistenceService))]
    public class SlViewLayoutPersistenceService : IViewLayoutPersistenceService
    {
        private const string folder = "Layouts";
        private const string extension = ".xml";

        public string GetDefaultLayoutName(Type vmType)
        {
            return vmType.FullName;
        }

        public void Save(ViewLayoutItem layout, string name)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // CreateDirectory does nothing when the folder already exists, so Save can run
                // first; FileMode.Create replaces an earlier layout of the same name.
                store.CreateDirectory(folder);
                using (var str = store.OpenFile(GetPath(name), FileMode.Create, FileAccess.Write))
                {
                    Serialize(layout, str);
                }
            }
        }

        /// <summary>
        /// Null when no layout of that name is stored.
        /// </summary>
        public ViewLayoutItem Load(string name)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // Checking first turns a missing layout into null instead of an exception from
                // OpenFile.
                if (!store.FileExists(GetPath(name)))
                {
                    return null;
                }
                using (var str = store.OpenFile(GetPath(name), FileMode.Open, FileAccess.Read))
                {
                    return Deserialize(str);
                }
            }
        }

        public void Delete(string name)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (store.FileExists(GetPath(name)))
                {
                    store.DeleteFile(GetPath(name));
                }
            }
        }

        public bool Exists(string name)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                return store.FileExists(GetPath(name));
            }
        }

        public List<string> ListData()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // Before the first Save there is no folder, and that gives an empty list.
                if (!store.DirectoryExists(folder))
                {
                    return new List<string>();
                }
                // Only files ending in .xml inside the folder match; for example Foo.xml comes
                // back as Foo.
                return store.GetFileNames(Path.Combine(folder, "*" + extension)).Select(x => Path.GetFileNameWithoutExtension(x)).ToList();
            }
        }

        public ViewLayoutItem Deserialize(Stream st)
        {
            // A new serializer on each call. The stream is neither closed nor rewound here, so the
            // caller owns its position and its disposal.
            var ser = new XmlSerializer(typeof(ViewLayoutItem));
            return (ViewLayoutItem)ser.Deserialize(st);
        }

        public void Serialize(ViewLayoutItem layout, Stream st)
        {
            var ser = new XmlSerializer(typeof(ViewLayoutItem));
            ser.Serialize(st, layout);
        }

        private static string GetPath(string name)
        {
            // The name is used as given; for example Foo maps to Foo.xml inside the Layouts
            // folder.
            return Path.Combine(folder, name + extension);
        }
    }
}
