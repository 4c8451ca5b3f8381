/*
 * Checks SlViewLayoutPersistenceService end to end. A generated layout is saved under a unique
 * name, found with Exists and ListData, loaded back and deleted. The tests also cover per-type
 * default names and rebuilding a hand-made tree with Deserialize. Layouts are compared through
 * Bytes, by their serialized form, because a loaded layout is a separate object graph.
 */
using System;
using System.IO;
using System.Linq;
using ViewMaker.Core;
using ViewMaker.Core.Silverlight;
using Xunit;

namespace ViewMaker.Tests
{
    public class PersistenceTests
    {
        readonly SlViewLayoutPersistenceService persistence = new SlViewLayoutPersistenceService();

        /// <summary>
        /// Serializes into a fresh MemoryStream and returns its contents; equal arrays mean the two
        /// layouts serialize identically.
        /// </summary>
        byte[] Bytes(ViewLayoutItem layout)
        {
            using (var ms = new MemoryStream())
            {
                persistence.Serialize(layout, ms);
                return ms.ToArray();
            }
        }

        [Fact]
        public void SavedLayoutLoadsBackListsAndDeletes()
        {
            var layout = new ViewLayoutGenerator().Generate(typeof(CustomerViewModel), LayoutGenerateFlag.TypeInfo);
            // A GUID in "N" form (32 hex digits, no dashes) is appended to the default name so the
            // test does not overwrite a stored layout of that type.
            var name = persistence.GetDefaultLayoutName(typeof(CustomerViewModel)) + Guid.NewGuid().ToString("N");
            try
            {
                persistence.Save(layout, name);

                Assert.True(persistence.Exists(name));
                Assert.Contains(name, persistence.ListData());
                Assert.Equal(Bytes(layout), Bytes(persistence.Load(name)));
            }
            finally
            {
                // Deleting in finally removes the stored layout even when an assertion above
                // fails.
                persistence.Delete(name);
            }
            Assert.False(persistence.Exists(name));
            Assert.DoesNotContain(name, persistence.ListData());
            // After deletion Load is expected to return null rather than throw.
            Assert.Null(persistence.Load(name));
        }

        [Fact]
        public void DefaultNameIsPerType()
        {
            Assert.Contains(typeof(CustomerViewModel).FullName, persistence.GetDefaultLayoutName(typeof(CustomerViewModel)));
            Assert.NotEqual(persistence.GetDefaultLayoutName(typeof(CustomerViewModel)), persistence.GetDefaultLayoutName(typeof(Address)));
        }

        [Fact]
        public void DeserializedLayoutIsJoinedAndKeepsAdditionalProperties()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid, ".");
            var panel = root.AddChild("Panel", ViewControlType.StackPanel, "Home");
            panel.AddChild("City", ViewControlType.TextBox, "City").Element.AdditionalProperty["MaxLength"] = "5";
            root.Element.WindowSettings.Width = 300;

            ViewLayoutItem copy;
            using (var ms = new MemoryStream(Bytes(root)))
            {
                // The assertions expect Deserialize to rejoin the tree: each child's Parent and
                // each Element's Item point into the copy, not the original.
                copy = persistence.Deserialize(ms);
            }

            var city = copy.FindChild("City");
            Assert.Same(copy, copy.FindChild("Panel").Parent);
            Assert.Same(city, city.Element.Item);
            Assert.Equal("City", city.BindPath);
            Assert.Equal("5", city.Element.AdditionalProperty["MaxLength"]);
            // Only City's element had an AdditionalProperty entry, so the root's dictionary must
            // come back empty.
            Assert.Empty(copy.Element.AdditionalProperty);
            Assert.Equal(300, copy.Element.WindowSettings.Width);
            Assert.Equal(ViewControlType.TextBox, city.ControlType);
        }
    }
}
