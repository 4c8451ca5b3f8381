/*
 * Resolves MEF exports from two containers. The static one covers the executing assembly's
 * catalog, and the dynamic one covers types registered at run time with AddService and removed
 * with RemoveService. GetService asks the dynamic container first, so a registered type takes
 * precedence over an export of the same contract in the assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;

namespace ViewMaker.Core.Utils
{
    /// <summary>
    /// MEFを使用する登録情報のアクセスを提供する
    /// </summary>
    public static class ServiceLocator
    {
        static CompositionContainer staticContainer;
        static CompositionContainer dynamicContainer;

        static AggregateCatalog staticCatalog;
        static AggregateCatalog dynamicCatalog;

        /// <summary>
        /// Maps each registered type to its TypeCatalog, so RemoveService can remove that exact
        /// catalog instance.
        /// </summary>
        static Dictionary<Type, ComposablePartCatalog> types;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        static ServiceLocator()
        {
            staticCatalog = new AggregateCatalog();
            dynamicCatalog = new AggregateCatalog();

            types = new Dictionary<Type,ComposablePartCatalog>();

            staticContainer = new CompositionContainer(staticCatalog);
            dynamicContainer = new CompositionContainer(dynamicCatalog);

            staticCatalog.Catalogs.Add(new AssemblyCatalog(System.Reflection.Assembly.GetExecutingAssembly()));

        }

        /// <summary>
        /// 処理の提供を受ける．
        /// </summary>
        public static T GetService<T>(string contactName = null) where T : class
        {
            // Returns null when neither container has an export, while more than one export in a
            // container makes GetExportedValueOrDefault throw. A null contract name uses the
            // type's default contract.
            T service = dynamicContainer.GetExportedValueOrDefault<T>(contactName);
            if (service == null)
            {
                service = staticContainer.GetExportedValueOrDefault<T>(contactName);
            }

            return service;
        }

        /// <summary>
        /// 特定の処理の登録
        /// </summary>
        public static void AddService(Type service)
        {
            // Registering a type twice is ignored, and removing an unregistered type does nothing.
            if(types.ContainsKey(service))
            {
                return;
            }
            var typeCatalog = new TypeCatalog(service);
            types.Add(service, typeCatalog);
            dynamicCatalog.Catalogs.Add(typeCatalog);
        }

        /// <summary>
        /// 特定の処理の削除
        /// </summary>
        public static void RemoveService(Type service)
        {
            if (!types.ContainsKey(service))
            {
                return;
            }

            dynamicCatalog.Catalogs.Remove(types[service]);
            types.Remove(service);
        }
        
    }
}
