/*
 * Exercises the editing API of ViewLayoutItem: adding, inserting, renaming, moving with Up, Down,
 * Left and Right, removing, listing bindable paths, detecting one-way binding and switching
 * control type. Each test builds its own tree with Root(), so tests share no state. Moves are
 * checked through the Children order and the Parent references. After Left and Right the item's
 * BindPath must be rewritten relative to its new parent.
 */
using System.Linq;
using ViewMaker.Core;
using ViewMaker.Core.Controls;
using Xunit;

namespace ViewMaker.Tests
{
    public class LayoutItemTests
    {
        /// <summary>
        /// Every test starts here so the tree has an Owner whose ViewModelType is
        /// CustomerViewModel, the type the path list and one-way assertions are written against.
        /// </summary>
        static ViewLayoutItem Root()
        {
            var root = new ViewLayoutItem(null, "Root", ViewControlType.Grid, ".");
            root.Owner = new LayoutEditor { ViewModelType = typeof(CustomerViewModel) };
            return root;
        }

        [Fact]
        public void BuiltAndRearrangedLayoutKeepsNamesUniqueAndPathsRelative()
        {
            var root = Root();
            var home = root.AddChild("Home", ViewControlType.StackPanel, "Home");
            var city = home.AddChild("City", ViewControlType.TextBox, "City");
            // "City" is already taken under Home, so this item is expected to be renamed "City1".
            // SetCaption and SetWidth return the item, which lets the calls chain.
            var name = root.AddChild("City", ViewControlType.TextBox, "Name").SetCaption("Name").SetWidth(120);

            Assert.Equal("City1", name.Name);
            Assert.Equal(120, name.Control.Width);

            // Left lifts City out of Home to sit right after it under root, and the old parent's
            // path is prefixed: "City" becomes "Home.City".
            city.Left();
            Assert.Same(root, city.Parent);
            Assert.Equal(new[] { home, city, name }, root.Children);
            Assert.Equal("Home.City", city.BindPath);

            // Right moves the item back into the panel that precedes it and strips the "Home."
            // prefix again.
            city.Right();
            Assert.Same(home, city.Parent);
            Assert.Equal("City", city.BindPath);

            // With City back inside Home, root holds just Home and Name, so Up and Down swap those
            // two.
            name.Up();
            Assert.Equal(new[] { name, home }, root.Children);
            name.Down();
            Assert.Equal(new[] { home, name }, root.Children);

            name.Remove();
            Assert.Equal(new[] { home }, root.Children);
        }

        [Fact]
        public void MovesStopAtTheEdges()
        {
            var root = Root();
            var first = root.AddChild("First", ViewControlType.TextBox, "Name");
            var second = root.AddChild("Second", ViewControlType.TextBox, "Code");

            // These moves sit at an edge: first is already first, second already last, and root
            // has no parent. The assertions expect each move to change nothing and not throw.
            first.Up();
            second.Down();
            // Right needs a panel before the item, Left a panel parent below the root.
            second.Right();
            first.Left();
            root.Up();
            Assert.Equal(new[] { first, second }, root.Children);
            Assert.Same(root, second.Parent);
            // Unlike the moves, Remove on the root is expected to throw ArgumentException.
            Assert.Throws<System.ArgumentException>(() => root.Remove());
        }

        [Fact]
        public void RightStripsOnlyTheWholeParentPath()
        {
            var root = Root();
            var panel = root.AddChild("Panel", ViewControlType.StackPanel, "Customer");
            var same = root.AddChild("Same", ViewControlType.TextBox, "Customer");
            // Its path equals the panel's path "Customer", so after the prefix is stripped it is
            // left empty, binding to the panel's own context.
            same.Right();
            var prefixed = root.AddChild("Prefixed", ViewControlType.TextBox, "CustomerId");
            // "CustomerId" only shares characters with "Customer", not a whole path segment, so it
            // is kept as it is.
            prefixed.Right();

            Assert.Equal("", same.BindPath);
            Assert.Equal("CustomerId", prefixed.BindPath);
            Assert.Equal(new[] { same, prefixed }, panel.Children);
        }

        [Fact]
        public void AddedSubtreeIsRenamedAgainstTheWholeTree()
        {
            var root = Root();
            root.AddChild("Name", ViewControlType.TextBox, "Name");
            root.AddChild("Name1", ViewControlType.TextBox, "Name");
            // The panel is built detached, so its child can take "Name" even though the root tree
            // already uses that name.
            var panel = new ViewLayoutItem(null, "Panel", ViewControlType.StackPanel);
            panel.AddChild("Name", ViewControlType.TextBox, "Name");
            // The added subtree's names are checked against the whole tree: Name and Name1 are
            // taken, so the child becomes Name2.
            root.AddChild(panel);

            Assert.Equal("Name2", panel.Children[0].Name);
            // ConfirmName is true only for a name that no item anywhere in the tree uses yet.
            Assert.True(root.ConfirmName("Other"));
            Assert.False(root.ConfirmName("Name2"));
        }

        [Fact]
        public void InsertChildTakesTheEarlierChildrenUnderIt()
        {
            var root = Root();
            var a = root.AddChild("A", ViewControlType.TextBox, "Name");
            var b = root.AddChild("B", ViewControlType.TextBox, "Code");
            // InsertChild creates the panel and moves every existing child of root into it in
            // order, leaving root with the panel alone.
            var panel = root.InsertChild("Panel", ViewControlType.StackPanel);

            Assert.Equal(new[] { panel }, root.Children);
            Assert.Equal(new[] { a, b }, panel.Children);
            Assert.Same(panel, a.Parent);
        }

        [Fact]
        public void BindablePathListsComeFromTheParentType()
        {
            var root = Root();
            var item = root.AddChild("Item", ViewControlType.TextBox, "Name");
            var button = root.AddChild("Button", ViewControlType.Button, "SaveCommand");

            // The list includes nested paths such as Home.City and collection properties such as
            // Orders. It excludes commands and members of a collection such as Orders.Count.
            Assert.Contains("Home.City", item.BindablePathList);
            Assert.Contains("Orders", item.BindablePathList);
            Assert.DoesNotContain("SaveCommand", item.BindablePathList);
            Assert.DoesNotContain("Orders.Count", item.BindablePathList);
            // For a Button the path list holds only the command properties, in this order.
            Assert.Equal(new[] { "FailCommand", "SaveCommand" }, button.BindPathList);
            // CreateChildBindablePath lists paths relative to the named property's type, so Home
            // yields Street.
            Assert.Contains("Street", item.CreateChildBindablePath("Home"));
        }

        [Fact]
        public void BindPathSetsOneWayFromTheTargetProperty()
        {
            var root = Root();
            var item = root.AddChild("Item", ViewControlType.TextBox, "Name");
            // Name binds two-way. Setting Code turns IsOneWay on and Home.City turns it off again,
            // so the flag follows each new target property.
            Assert.False(item.IsOneWay);

            item.SetBindPath("Code");
            Assert.True(item.IsOneWay);
            item.SetBindPath("Home.City");
            Assert.False(item.IsOneWay);
        }

        [Fact]
        public void ChangingTheControlTypeKeepsTheLayoutSettings()
        {
            var root = Root();
            var item = root.AddChild("Item", ViewControlType.ListBox, "Name").SetWidth(80).SetHeight(20);
            // These ListBox-only settings are set first so the switch below can be checked to
            // carry them over.
            item.GetControl<ListBoxViewControl>().HeaderHeight = 30;
            item.GetControl<ListBoxViewControl>().SelectionChangedCommand = "SaveCommand";
            // Assigning ControlType replaces Element with a ComboBox control whose Item points
            // back at this item. Width, height and the properties both types share must survive,
            // and Title shows the name with the type in parentheses.
            item.ControlType = ViewControlType.ComboBox;

            Assert.IsType<ComboBoxViewControl>(item.Element);
            Assert.Same(item, item.Element.Item);
            Assert.Equal(80, item.Control.Width);
            Assert.Equal(20, item.Control.Height);
            Assert.Equal(30, item.GetControl<ComboBoxViewControl>().HeaderHeight);
            Assert.Equal("SaveCommand", item.GetControl<ComboBoxViewControl>().SelectionChangedCommand);
            Assert.Equal("Item(ComboBox)", item.Title);
        }
    }
}
