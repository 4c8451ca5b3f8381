/*
 * Resolves the type from the first argument, or from a default name, and exits with 1 when
 * Type.GetType gives null. Otherwise the single generated layout feeds the printed XML, the XAML
 * generator and the store, and the program returns 0.
 */
using System;
using System.IO;
using ViewMaker.Core;
using ViewMaker.Core.Silverlight;

namespace ViewMaker.Example
{
    /// <summary>
    /// Generates the layout of a view model type, prints it as layout XML and as XAML, stores it
    /// under the type's default name and lists the stored layouts.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var typeName = args.Length > 0 ? args[0] : "ViewMaker.Core.Tests.SampleViewModel, SampleApplication";
            var type = Type.GetType(typeName);
            if (type == null)
            {
                Console.Error.WriteLine("Type not found: " + typeName);
                return 1;
            }

            var layout = new ViewLayoutGenerator().Generate(type, LayoutGenerateFlag.All & ~LayoutGenerateFlag.LayoutData);
            var persistence = new SlViewLayoutPersistenceService();

            Console.WriteLine("== Layout XML");
            using (var st = new MemoryStream())
            {
                persistence.Serialize(layout, st);
                // Serialize leaves the stream open and positioned at its end, so it is rewound
                // before being read back.
                st.Position = 0;
                Console.WriteLine(new StreamReader(st).ReadToEnd());
            }
            Console.WriteLine("== XAML");
            Console.WriteLine(new SlXamlGenerator().Generate(layout));

            var name = persistence.GetDefaultLayoutName(type);
            // Saving under the type's full name replaces an earlier layout of that type, so the
            // list below shows it only once.
            persistence.Save(layout, name);
            Console.WriteLine("== Saved as " + name);
            Console.WriteLine("== Stored layouts");
            foreach (var stored in persistence.ListData())
            {
                Console.WriteLine(stored);
            }
            return 0;
        }
    }
}
