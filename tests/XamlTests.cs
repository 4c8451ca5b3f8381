/*
 * Checks the XAML that SlXamlGenerator produces by parsing it with XDocument and finding elements
 * by their Name attribute through Named. The tests cover a generated CustomerViewModel layout,
 * each control type on its own, literal items, behaviours and additional properties, and
 * culture-independent font sizes. They also cover grid placement with a row span of zero and a
 * custom window template. Element names are compared as XNames in the Silverlight presentation or
 * SDK namespace, so a control written in the wrong namespace fails.
 */
using System.Linq;
using System.Xml.Linq;
using ViewMaker.Core;
using ViewMaker.Core.Silverlight;
using Xunit;

namespace ViewMaker.Tests
{
    public class XamlTests
    {
        static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly XNamespace Sdk = "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk";

        /// <summary>
        /// Single throws unless exactly one element in the document has that Name, so each lookup
        /// also checks that names are not repeated.
        /// </summary>
        static XElement Named(XDocument doc, string name)
        {
            return doc.Descendants().Single(x => (string)x.Attribute("Name") == name);
        }

        [Fact]
        public void LayoutBecomesMarkupOfEachControl()
        {
            var root = new ViewLayoutGenerator().Generate(typeof(CustomerViewModel), LayoutGenerateFlag.TypeInfo);
            // With no window template set, the root is a ContentControl.
            var doc = XDocument.Parse(new SlXamlGenerator().Generate(root));

            Assert.Equal(Presentation + "ContentControl", doc.Root.Name);
            Assert.Equal("{Binding Mode=OneWay}", (string)Named(doc, "CustomerViewModel").Attribute("DataContext"));
            var name = Named(doc, "Name");
            Assert.Equal(Presentation + "TextBox", name.Name);
            // Only the start of the binding is fixed, so any further binding options after
            // ValidatesOnExceptions do not affect the test.
            Assert.StartsWith("{Binding Path=Name, Mode=TwoWay, ValidatesOnExceptions=True", (string)name.Attribute("Text"));
            // Captions become SDK Label elements whose Target binds to the control by ElementName.
            Assert.Contains(doc.Descendants(Sdk + "Label"), x => x.Value == "Customer Name" && (string)x.Attribute("Target") == "{Binding ElementName=Name}");
            // Code binds one-way and is marked read-only, while Age's binding maps null to an
            // empty string.
            Assert.Equal("{Binding Path=Code,Mode=OneWay}", (string)Named(doc, "Code").Attribute("Text"));
            Assert.Equal("True", (string)Named(doc, "Code").Attribute("IsReadOnly"));
            Assert.Contains("TargetNullValue=''", (string)Named(doc, "Age").Attribute("Text"));
            Assert.Equal(Presentation + "CheckBox", Named(doc, "IsMember").Name);
            Assert.Equal(Sdk + "DatePicker", Named(doc, "Birthday").Name);
            // The nested Home object becomes a container whose DataContext is the Home property.
            Assert.Equal("{Binding Path=Home,Mode=OneWay}", (string)Named(doc, "Home").Attribute("DataContext"));
            var orders = Named(doc, "Orders");
            Assert.Equal(Sdk + "DataGrid", orders.Name);
            // The columns sit in order under DataGrid.Columns: a text column, then a check box
            // column.
            Assert.Equal(new[] { "DataGridTextColumn", "DataGridCheckBoxColumn" }, orders.Element(Sdk + "DataGrid.Columns").Elements().Select(x => x.Name.LocalName));
            var save = Named(doc, "SaveCommand");
            Assert.Equal("{Binding Path=SaveCommand,Mode=OneWay}", (string)save.Attribute("Command"));
            Assert.Equal("Save", save.Value);
        }

        [Fact]
        public void EveryControlTypeWritesItsMarkup()
        {
            // Each type is generated alone under a Grid root, and the type's name is the failure
            // message, so a failing type is identified.
            foreach (var type in new[] { ViewControlType.Label, ViewControlType.TextBox, ViewControlType.ComboBox, ViewControlType.ListBox,
                ViewControlType.RadioButtonList, ViewControlType.ItemsControl, ViewControlType.CheckBox, ViewControlType.DatePicker,
                ViewControlType.Button, ViewControlType.Hyperlink, ViewControlType.Canvas, ViewControlType.StackPanel, ViewControlType.Grid,
                ViewControlType.DataGrid, ViewControlType.TreeView, ViewControlType.TabControl })
            {
                var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
                root.AddChild("Item", type, "Value");
                var doc = XDocument.Parse(new SlXamlGenerator().Generate(root));
                Assert.True(doc.Descendants().Any(x => (string)x.Attribute("Name") == "Item"), type.ToString());
            }
            // Column types go under a DataGrid root, and each must yield exactly one column
            // element.
            foreach (var type in new[] { ViewControlType.DataGridTextColumn, ViewControlType.DataGridCheckBoxColumn, ViewControlType.DataGridComboBoxColumn })
            {
                var root = new ViewLayoutItem(null, "Root", ViewControlType.DataGrid);
                root.AddChild("Item", type, "Value");
                var doc = XDocument.Parse(new SlXamlGenerator().Generate(root));
                Assert.Single(doc.Descendants(Sdk + "DataGrid.Columns").Elements());
            }
            var ucRoot = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            // Only the namespace, type and assembly name of this assembly-qualified name reach the
            // XML namespace, clr-namespace:Sample.Views;assembly=Sample. The version is dropped.
            ucRoot.AddChild("Item", ViewControlType.UserControl, "Value").GetControl<ViewMaker.Core.Controls.UserControlViewControl>().TypeName = "Sample.Views.AddressView, Sample, Version=1.0.0.0";
            var uc = Named(XDocument.Parse(new SlXamlGenerator().Generate(ucRoot)), "Item");
            Assert.Equal(XName.Get("AddressView", "clr-namespace:Sample.Views;assembly=Sample"), uc.Name);
            Assert.Equal("{Binding Path=Value,Mode=OneWay}", (string)uc.Attribute("DataContext"));
        }

        [Fact]
        public void LiteralItemWritesItsMarkupAfterTheHeader()
        {
            var root = new ViewLayoutGenerator().Generate(typeof(LiteralViewModel), LayoutGenerateFlag.TypeInfo);
            Assert.Equal(ViewControlType.Literal, root.FindChild("Tel").ControlType);
            var doc = XDocument.Parse(new SlXamlGenerator().Generate(root));

            // The literal's text is written as the only TextBlock, after the "Tel" Label caption,
            // and no element carries a Literal attribute.
            Assert.Equal("999-999-9999", doc.Descendants(Presentation + "TextBlock").Single().Value);
            Assert.Contains(doc.Descendants(Sdk + "Label"), x => x.Value == "Tel");
            Assert.DoesNotContain(doc.Descendants(), x => x.Attribute("Literal") != null);
        }

        [Fact]
        public void ViewPropertyWritesBehaviourAndAdditionalProperty()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            var box = root.AddChild("Box", ViewControlType.TextBox, "Value");
            box.GetControl<ViewMaker.Core.Controls.TextBoxViewControl>().LostFocusCommand = "Check";
            box.Element.AdditionalProperty["MaxLength"] = "5";
            var doc = XDocument.Parse(new SlXamlGenerator().Generate(root));

            var node = Named(doc, "Box");
            // AdditionalProperty entries are written as plain attributes of the control.
            Assert.Equal("5", (string)node.Attribute("MaxLength"));
            // LostFocusCommand becomes a LostFocusBehavior under Interaction.Behaviors, in the
            // library's clr namespace. The document root declares that namespace under the prefix
            // vg, and the behaviour's Command binds one-way to the named command.
            var behavior = node.Elements().Single(x => x.Name.LocalName == "Interaction.Behaviors").Elements().Single();
            Assert.Equal("LostFocusBehavior", behavior.Name.LocalName);
            Assert.Equal("clr-namespace:ViewMaker.Core.Silverlight;assembly=SilverlightViewMaker.Core", behavior.Name.NamespaceName);
            Assert.Equal(behavior.Name.Namespace, doc.Root.GetNamespaceOfPrefix("vg"));
            Assert.Equal("{Binding Path=Check, Mode=OneWay}", behavior.Attributes().Single(x => x.Name.LocalName == "Command").Value);
        }

        [Fact]
        public void FontSizesAreWrittenWithAPointInAnyCulture()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.StackPanel);
            root.GetControl<ViewMaker.Core.Controls.StackPanelViewControl>().HasHeader = true;
            root.Control.FontSize = 10.5;
            root.AddChild("Choice", ViewControlType.RadioButtonList, "Value").GetControl<ViewMaker.Core.Controls.RadioButtonListViewControl>().HeaderFontSize = 10.5;
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE formats 10.5 as "10,5", so generating under it shows whether numbers are
            // written independently of the current culture. The culture is restored in finally so
            // later tests are unaffected.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var doc = XDocument.Parse(new SlXamlGenerator().Generate(root));
                var sizes = doc.Descendants().Select(x => (string)x.Attribute("FontSize")).Where(x => x != null).ToList();
                // The panel and radio list settings yield at least four FontSize attributes, and
                // every one must read "10.5".
                Assert.True(sizes.Count >= 4);
                Assert.All(sizes, x => Assert.Equal("10.5", x));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GridChildWithRowSpanZeroKeepsTheRestOfItsColumn()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid);
            var grid = root.GetControl<ViewMaker.Core.Controls.GridViewControl>();
            grid.ItemColumnSize = 2;
            grid.Orientation = ViewMaker.Core.LayoutOrientation.Horizontal;
            // With ItemColumnSize 2 and horizontal orientation, A takes column 0 with RowSpan 0.
            // B, C and D then fill column 1 at rows 0 to 2, and A's span is expected to become 3,
            // the rows the grid ends up with.
            root.AddChild("A", ViewControlType.Button, "A").Control.RowSpan = 0;
            foreach (var name in new[] { "B", "C", "D" })
                root.AddChild(name, ViewControlType.Button, name);
            var doc = XDocument.Parse(new SlXamlGenerator().Generate(root));

            Assert.Equal("3", (string)Named(doc, "A").Attribute("Grid.RowSpan"));
            Assert.Equal(new[] { "0,1", "1,1", "2,1" }, new[] { "B", "C", "D" }.Select(x => (string)Named(doc, x).Attribute("Grid.Row") + "," + (string)Named(doc, x).Attribute("Grid.Column")));
        }

        [Fact]
        public void WindowTemplateReplacesTheSharedTemplate()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.StackPanel);
            // A template set in WindowSettings replaces the shared template, and the root layout
            // element becomes its single child.
            root.Element.WindowSettings.Template = "<UserControl xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" />";
            var doc = XDocument.Parse(new SlXamlGenerator().Generate(root));

            Assert.Equal(Presentation + "UserControl", doc.Root.Name);
            Assert.Equal("Root", (string)doc.Root.Elements().Single().Attribute("Name"));
            // A template of only whitespace counts as unset, so the default ContentControl wrapper
            // comes back.
            root.Element.WindowSettings.Template = " ";
            Assert.StartsWith("<ContentControl", new SlXamlGenerator().Generate(root));
        }
    }
}
