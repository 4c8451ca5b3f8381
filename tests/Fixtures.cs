/*
 * Sample types for the generator tests, each shaped to reach one rule of layout generation.
 * CustomerViewModel covers captions, order, hidden and read-only members, expanded objects, lists
 * and commands. StyledViewModel covers where ViewProperty values land. The remaining types cover
 * literal markup, a value that cannot be converted, and the two kinds of layout provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using ViewMaker.Core;
using ViewMaker.Core.Controls;

namespace ViewMaker.Tests
{
    [View(ViewControlType.Grid, Title = "Customer")]
    [ViewProperty("Window.Width", 400)]
    public class CustomerViewModel : ViewModelBase
    {
        [Display(Name = "Customer Name")]
        [Required]
        public string Name
        {
            get { return _name; }
            // Validation runs before the field is set, so a value breaking Required throws and
            // leaves the old name with no change notice.
            set { ValidateProperty("Name", value); _name = value; OnPropertyChanged("Name"); }
        }
        private string _name;

        /// <summary>
        /// Order -1 puts Age ahead of Name, which is declared first.
        /// </summary>
        [Display(Order = -1)]
        public int? Age { get; set; }

        public bool IsMember { get; set; }

        public DateTime Birthday { get; set; }

        /// <summary>
        /// Getter only, so its text box binds one way and is read-only.
        /// </summary>
        public string Code { get { return "C1"; } }

        /// <summary>
        /// It has a setter, yet Editable(false) still makes its text box read-only.
        /// </summary>
        [Editable(false)]
        public string Note { get; set; }

        [Browsable(false)]
        public string Hidden { get; set; }

        /// <summary>
        /// The Browsable(false) here is on the type, not on the property, and it still hides the
        /// property.
        /// </summary>
        public HiddenData HiddenData { get; set; }

        /// <summary>
        /// This object property has no Display attribute, so it is not expanded, unlike Home.
        /// </summary>
        public Address Plain { get; set; }

        [Display(Name = "Home")]
        public Address Home { get; set; }

        /// <summary>
        /// A list of Order becomes a data grid with one column for each Order property.
        /// </summary>
        [Display(Name = "Orders")]
        public List<Order> Orders { get; set; }

        [Display(Name = "Save")]
        public ICommand SaveCommand { get { return CreateCommand(() => Saved = true); } }

        /// <summary>
        /// Kept off the panel by Browsable(false); SaveCommand sets it.
        /// </summary>
        [Browsable(false)]
        public bool Saved { get; set; }

        public ICommand FailCommand { get { return CreateCommand(x => { throw new InvalidOperationException("failed"); }); } }
    }

    [Browsable(false)]
    public class HiddenData
    {
        public string Value { get; set; }
    }

    public class Address
    {
        public string City { get; set; }
        public string Street { get; set; }
    }

    public class Order
    {
        public string Product { get; set; }
        public bool Paid { get; set; }
    }

    /// <summary>
    /// Settings that go to element properties (with and without conversion), to the window and to
    /// the additional properties.
    /// </summary>
    [View(ViewControlType.StackPanel)]
    [ViewProperty("Window.Height", 300)]
    [ViewProperty("Width", 500)]
    public class StyledViewModel
    {
        /// <summary>
        /// Width and FontSize match properties of the combo box view control and are set on it.
        /// MaxDropDownHeight has no matching property there, so it is kept as text in
        /// AdditionalProperty.
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [ViewProperty("Width", 100)]
        [ViewProperty("FontSize", 12)]
        [ViewProperty("MaxDropDownHeight", 80)]
        public string Kind { get; set; }

        /// <summary>
        /// A column type asked for outside a data grid: the generator falls back to a text box and
        /// drops StringFormat.
        /// </summary>
        [View(ViewControlType.DataGridTextColumn)]
        [ViewProperty("StringFormat", "N0")]
        public string Column { get; set; }

        /// <summary>
        /// View(typeof(Address)) makes this item a user control that names the test Address type.
        /// </summary>
        [View(typeof(Address))]
        [ViewProperty("Tag", "property")]
        public Tagged Detail { get; set; }
    }

    /// <summary>
    /// A type-level Tag; the Detail property's own Tag overrides it.
    /// </summary>
    [ViewProperty("Tag", "type")]
    public class Tagged
    {
        public string Text { get; set; }
    }

    public class LiteralViewModel
    {
        /// <summary>
        /// The Literal view property carries the markup that the item shows as it stands.
        /// </summary>
        [View(ViewControlType.Literal)]
        [ViewProperty("Literal", "<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" >999-999-9999</TextBlock>")]
        public string Tel { get; set; }
    }

    public class BadViewModel
    {
        /// <summary>
        /// Width takes a number, and "wide" cannot be converted, so generation throws
        /// InvalidCastException naming the value.
        /// </summary>
        [ViewProperty("Width", "wide")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Names a static method that returns the whole layout; it is used only when the StaticProvider
    /// flag is set.
    /// </summary>
    [ViewLayoutGeneratorProvider("CreateLayout")]
    public class StaticProvidedViewModel
    {
        public string Name { get; set; }

        public static ViewLayoutItem CreateLayout()
        {
            return new ViewLayoutItem(null, "Provided", ViewControlType.StackPanel);
        }
    }

    public class ProvidedViewModel : IViewLayoutGeneratorProvider
    {
        public string Name { get; set; }

        public ViewLayoutItem Layout { get; set; }

        /// <summary>
        /// With the Provider flag a set Layout is used in place of generation; while Layout is null
        /// the type is generated as usual.
        /// </summary>
        public ViewLayoutItem Generate()
        {
            return Layout;
        }
    }

    /// <summary>
    /// The layout editor that a root item reports to: it names the view model type.
    /// </summary>
    public class LayoutEditor : IViewLayoutEditor
    {
        public Type ViewModelType { get; set; }
    }
}
