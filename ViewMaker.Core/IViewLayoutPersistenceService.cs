/*
 * Stores ViewLayoutItem layouts under string names, with save, load, delete, existence checks and
 * listing. It also serializes layouts to and from streams and gives a default name for a
 * view-model type.
 */
using System.IO;
using System.Collections.Generic;
using System;

namespace ViewMaker.Core
{
    public interface IViewLayoutPersistenceService
    {
        string GetDefaultLayoutName(Type vmType);
        void Save(ViewLayoutItem layout, string name);
        ViewLayoutItem Load(string name);
        void Delete(string name);
        bool Exists(string name);

        List<string> ListData();

        ViewLayoutItem Deserialize(Stream st);
        void Serialize(ViewLayoutItem layout, Stream st);
    }
}
