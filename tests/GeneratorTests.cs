/*
 * Generates layouts from the fixture types and checks the resulting tree of items: names, bind
 * paths, control types and order, the captions and flags taken from attributes, where view
 * properties land, and which flags let providers supply the layout. Most tests pass TypeInfo
 * alone, which reads the type's properties and attributes. GenerateChild is checked separately,
 * adding one property's item beneath an existing item.
 */
using System;
using System.Linq;
using ViewMaker.Core;
using ViewMaker.Core.Controls;
using Xunit;

namespace ViewMaker.Tests
{
    public class GeneratorTests
    {
        /// <summary>
        /// TypeInfo alone by default, so provider types are generated like any other type.
        /// </summary>
        static ViewLayoutItem Generate(object vm, LayoutGenerateFlag flag = LayoutGenerateFlag.TypeInfo)
        {
            return new ViewLayoutGenerator().Generate(vm, flag);
        }

        [Fact]
        public void TypeBecomesDataPanelAndButtonPanel()
        {
            var root = Generate(typeof(CustomerViewModel));

            Assert.Equal("CustomerViewModel", root.Name);
            // The root binds to the view model itself and holds a data panel and a button panel
            // named after the type.
            Assert.Equal(".", root.BindPath);
            Assert.Equal(new[] { "CustomerViewModelDataPanel", "CustomerViewModelButtonPanel" }, root.Children.Select(x => x.Name));
            var data = root.Children[0];
            Assert.Equal(ViewControlType.Grid, data.ControlType);
            // Age leads for its Order -1. Hidden, HiddenData and Plain are missing, and the
            // commands are not in the data panel.
            Assert.Equal(new[] { "Age", "Name", "IsMember", "Birthday", "Code", "Note", "Home", "Orders" }, data.Children.Select(x => x.Name));
            // The control follows the property type: bool gives a check box, DateTime a date
            // picker, the expanded Home a stack panel, the list a data grid, and string or int? a
            // text box.
            Assert.Equal(new[] { ViewControlType.TextBox, ViewControlType.TextBox, ViewControlType.CheckBox, ViewControlType.DatePicker,
                ViewControlType.TextBox, ViewControlType.TextBox, ViewControlType.StackPanel, ViewControlType.DataGrid }, data.Children.Select(x => x.ControlType).ToArray());
            // Commands become buttons in the order they are declared.
            Assert.Equal(new[] { "SaveCommand", "FailCommand" }, root.Children[1].Children.Select(x => x.Name));
            Assert.All(root.Children[1].Children, x => Assert.Equal(ViewControlType.Button, x.ControlType));
            // The window settings move from the data panel to the container that is the root.
            Assert.Equal(400, root.Element.WindowSettings.Width);
        }

        [Fact]
        public void DisplayBrowsableAndEditableDecideWhatIsShown()
        {
            var data = Generate(typeof(CustomerViewModel)).Children[0];

            Assert.Equal("Customer Name", data.FindChild("Name").Caption);
            Assert.Equal("Age", data.Children[0].Name);
            Assert.Null(data.FindChild("Hidden"));
            Assert.Null(data.FindChild("HiddenData"));
            // An object property is expanded only when an attribute asks for it.
            Assert.Null(data.FindChild("Plain"));
            Assert.Equal(new[] { "City", "Street" }, data.FindChild("Home").Children.Select(x => x.Name));
            // Home's children bind relative to Home, so Home's own path is just the property name.
            Assert.Equal("Home", data.FindChild("Home").BindPath);
        }

        [Fact]
        public void ReadOnlyAndNullablePropertiesGetTheirTextBoxFlags()
        {
            var data = Generate(typeof(CustomerViewModel)).Children[0];

            var code = data.FindChild("Code");
            // Code has no setter, so it binds one way and its box is read-only.
            Assert.True(code.IsOneWay);
            Assert.True(code.GetControl<TextBoxViewControl>().IsReadOnly);
            Assert.True(data.FindChild("Note").GetControl<TextBoxViewControl>().IsReadOnly);
            Assert.False(data.FindChild("Name").GetControl<TextBoxViewControl>().IsReadOnly);
            // Only a nullable type such as int? turns empty text into null; the string Name keeps
            // empty text.
            Assert.True(data.FindChild("Age").GetControl<TextBoxViewControl>().IsEmptyAsNull);
            Assert.False(data.FindChild("Name").GetControl<TextBoxViewControl>().IsEmptyAsNull);
        }

        [Fact]
        public void ListBecomesDataGridWithColumns()
        {
            var grid = Generate(typeof(CustomerViewModel)).Children[0].FindChild("Orders");

            Assert.Equal(ViewControlType.DataGrid, grid.ControlType);
            Assert.Equal(new[] { ViewControlType.DataGridTextColumn, ViewControlType.DataGridCheckBoxColumn }, grid.Children.Select(x => x.ControlType).ToArray());
            // Column paths are the Order property names, since each row binds to one Order.
            Assert.Equal(new[] { "Product", "Paid" }, grid.Children.Select(x => x.BindPath));
        }

        [Fact]
        public void ViewPropertiesGoToElementWindowOrAdditionalProperty()
        {
            var root = Generate(typeof(StyledViewModel));
            var kind = root.FindChild("Kind").GetControl<ComboBoxViewControl>();

            Assert.Equal(ViewControlType.StackPanel, root.ControlType);
            // A Width set on the type applies to the root control, while Window.Height goes to the
            // window settings and not to the control.
            Assert.Equal(500, root.Control.Width);
            Assert.Equal(300, root.Element.WindowSettings.Height);
            Assert.Equal(100, kind.Width);
            // An int given for a double property is converted.
            Assert.Equal(12.0, kind.FontSize);
            // There is no matching property on the combo box view control, so the value is kept as
            // the text "80".
            Assert.Equal("80", kind.AdditionalProperty["MaxDropDownHeight"]);
            // Settings made on the type do not reach the items of its properties.
            Assert.False(root.FindChild("Kind").Element.AdditionalProperty.ContainsKey("Window.Height"));
            // The property's View and ViewProperty win over its type's, which has no View.
            var detail = root.FindChild("Detail");
            Assert.Equal(typeof(Address).AssemblyQualifiedName, detail.GetControl<UserControlViewControl>().TypeName);
            Assert.Equal("property", detail.Element.AdditionalProperty["Tag"]);
        }

        [Fact]
        public void ColumnTypeOutsideDataGridFallsBackToDetailControl()
        {
            var column = Generate(typeof(StyledViewModel)).FindChild("Column");

            // DataGridTextColumn is asked for outside a grid, so a text box is used and its
            // StringFormat is not kept.
            Assert.Equal(ViewControlType.TextBox, column.ControlType);
            Assert.Empty(column.Element.AdditionalProperty);
        }

        [Fact]
        public void ValueThatCannotBeConvertedThrows()
        {
            var ex = Assert.Throws<InvalidCastException>(() => Generate(typeof(BadViewModel)));
            Assert.Contains("wide", ex.Message);
        }

        [Fact]
        public void ProvidersSupplyTheLayoutOnlyWhenTheirFlagIsSet()
        {
            // StaticProvider calls CreateLayout and takes its item; without that flag the type is
            // generated as usual and named after the type.
            Assert.Equal("Provided", Generate(typeof(StaticProvidedViewModel), LayoutGenerateFlag.StaticProvider | LayoutGenerateFlag.TypeInfo).Name);
            Assert.Equal("StaticProvidedViewModel", Generate(typeof(StaticProvidedViewModel)).Name);
            // All flags but LayoutData include Provider, so the instance's own Layout comes back.
            Assert.Equal("Instance", Generate(new ProvidedViewModel { Layout = new ViewLayoutItem(null, "Instance", ViewControlType.Grid) }, LayoutGenerateFlag.All & ~LayoutGenerateFlag.LayoutData).Name);
            // Provider is set but Layout is null, so the layout is generated from the type.
            Assert.Equal("ProvidedViewModel", Generate(new ProvidedViewModel(), LayoutGenerateFlag.Provider | LayoutGenerateFlag.TypeInfo).Name);
        }

        [Fact]
        public void WithoutNameLeavesItemsUnnamed()
        {
            // WithoutName drops every name, while bind paths still name the properties.
            var root = Generate(typeof(Address), LayoutGenerateFlag.TypeInfo | LayoutGenerateFlag.WithoutName);

            Assert.Null(root.Name);
            Assert.All(root.Children, x => Assert.Null(x.Name));
            Assert.Equal(new[] { "City", "Street" }, root.Children.Select(x => x.BindPath));
        }

        [Fact]
        public void GenerateChildBuildsButtonsAndColumnsForTheParent()
        {
            var generator = new ViewLayoutGenerator();
            var root = generator.Generate(typeof(CustomerViewModel), LayoutGenerateFlag.TypeInfo);
            // AddChild returns the added item, and it is named SaveCommand1 because the layout
            // already holds an item named SaveCommand.
            var save = root.AddChild(generator.GenerateChild(root, typeof(CustomerViewModel).GetProperty("SaveCommand")));
            var grid = root.Children[0].FindChild("Orders");
            // Under a data grid a child becomes a column chosen by type; bool gives a check box
            // column.
            var column = generator.GenerateChild(grid, typeof(Order).GetProperty("Paid"));

            Assert.Equal(ViewControlType.Button, save.ControlType);
            Assert.Equal("SaveCommand1", save.Name);
            Assert.Equal(ViewControlType.DataGridCheckBoxColumn, column.ControlType);
            // A command has no column form, so GenerateChild gives null under a grid.
            Assert.Null(generator.GenerateChild(grid, typeof(CustomerViewModel).GetProperty("SaveCommand")));
        }
    }
}
