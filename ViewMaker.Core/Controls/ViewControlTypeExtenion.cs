/*
 * Maps each ViewControlType to two things. Create builds a new layout element for it.
 * GetAdditinalProperties lists the extra settings it can take, found by reflection over the
 * matching platform control's public static DependencyProperty fields. Each field is turned into a
 * setting name and a value type. Names already exposed by the element class, and names in the
 * exclusion list, are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace ViewMaker.Core.Controls
{
    public static class ViewControlTypeExtenion
    {
        /// <summary>
        /// Setting names never offered as extra properties even when the platform control defines
        /// them.
        /// </summary>
        private static string[] exceptAdditinalProperties = new[] { "Name" };

        /// <summary>
        /// Every listed type gets a new instance, and any unlisted value falls back to
        /// NoneViewControl.
        /// </summary>
        public static ViewElement Create(this ViewControlType controlType)
        {
            switch (controlType)
            {
                case ViewControlType.None:
                    return new NoneViewControl();
                case ViewControlType.Label:
                    return new LabelViewControl();
                case ViewControlType.TextBox:
                    return new TextBoxViewControl();
                case ViewControlType.ComboBox:
                    return new ComboBoxViewControl();
                case ViewControlType.ListBox:
                    return new ListBoxViewControl();
                case ViewControlType.RadioButtonList:
                    return new RadioButtonListViewControl();
                case ViewControlType.ItemsControl:
                    return new ItemsControlViewControl();
                case ViewControlType.CheckBox:
                    return new CheckBoxViewControl();
                case ViewControlType.DatePicker:
                    return new DatePickerViewControl();
                case ViewControlType.Button:
                    return new ButtonViewControl();
                case ViewControlType.Hyperlink:
                    return new HyperlinkViewControl();
                case ViewControlType.Canvas:
                    return new CanvasViewControl();
                case ViewControlType.StackPanel:
                    return new StackPanelViewControl();
                case ViewControlType.Grid:
                    return new GridViewControl();
                case ViewControlType.DataGrid:
                    return new DataGridViewControl();
                case ViewControlType.DataGridTextColumn:
                    return new DataGridTextColumnViewElement();
                case ViewControlType.DataGridCheckBoxColumn:
                    return new DataGridCheckBoxColumnViewElement();
                case ViewControlType.DataGridComboBoxColumn:
                    return new DataGridComboBoxColumnViewElement();
                case ViewControlType.TreeView:
                    return new TreeViewControl();
                case ViewControlType.TabControl:
                    return new TabControlViewControl();
                case ViewControlType.Literal:
                    return new LiteralViewControl();
                case ViewControlType.UserControl:
                    return new UserControlViewControl();
                default:
                    return new NoneViewControl();
            }
        }

        /// <summary>
        /// Pairs each element class with the platform control its properties are read from. Some
        /// pairs are not one-to-one: RadioButtonList reads RadioButton, Hyperlink reads
        /// HyperlinkButton, DataGridComboBoxColumn reads DataGridTemplateColumn, and None and
        /// Literal read UIElement. Unlisted values yield an empty list.
        /// </summary>
        public static List<Tuple<string, Type>> GetAdditinalProperties(this ViewControlType controlType)
        {
            switch (controlType)
            {
                case ViewControlType.None:
                    return GetAdditinalProperties(typeof(NoneViewControl), typeof(UIElement));
                case ViewControlType.Label:
                    return GetAdditinalProperties(typeof(LabelViewControl), typeof(System.Windows.Controls.Label));
                case ViewControlType.TextBox:
                    return GetAdditinalProperties(typeof(TextBoxViewControl), typeof(System.Windows.Controls.TextBox));
                case ViewControlType.ComboBox:
                    return GetAdditinalProperties(typeof(ComboBoxViewControl), typeof(System.Windows.Controls.ComboBox));
                case ViewControlType.ListBox:
                    return GetAdditinalProperties(typeof(ListBoxViewControl), typeof(System.Windows.Controls.ListBox));
                case ViewControlType.RadioButtonList:
                    return GetAdditinalProperties(typeof(RadioButtonListViewControl), typeof(System.Windows.Controls.RadioButton));
                case ViewControlType.ItemsControl:
                    return GetAdditinalProperties(typeof(ItemsControlViewControl), typeof(System.Windows.Controls.ItemsControl));
                case ViewControlType.CheckBox:
                    return GetAdditinalProperties(typeof(CheckBoxViewControl), typeof(System.Windows.Controls.CheckBox));
                case ViewControlType.DatePicker:
                    return GetAdditinalProperties(typeof(DatePickerViewControl), typeof(System.Windows.Controls.DatePicker));
                case ViewControlType.Button:
                    return GetAdditinalProperties(typeof(ButtonViewControl), typeof(System.Windows.Controls.Button));
                case ViewControlType.Hyperlink:
                    return GetAdditinalProperties(typeof(HyperlinkViewControl), typeof(System.Windows.Controls.HyperlinkButton));
                case ViewControlType.Canvas:
                    return GetAdditinalProperties(typeof(CanvasViewControl), typeof(System.Windows.Controls.Canvas));
                case ViewControlType.StackPanel:
                    return GetAdditinalProperties(typeof(StackPanelViewControl), typeof(System.Windows.Controls.StackPanel));
                case ViewControlType.Grid:
                    return GetAdditinalProperties(typeof(GridViewControl), typeof(System.Windows.Controls.Grid));
                case ViewControlType.DataGrid:
                    return GetAdditinalProperties(typeof(DataGridViewControl), typeof(System.Windows.Controls.DataGrid));
                case ViewControlType.DataGridTextColumn:
                    return GetAdditinalProperties(typeof(DataGridTextColumnViewElement), typeof(System.Windows.Controls.DataGridTextColumn));
                case ViewControlType.DataGridCheckBoxColumn:
                    return GetAdditinalProperties(typeof(DataGridCheckBoxColumnViewElement), typeof(System.Windows.Controls.DataGridCheckBoxColumn));
                case ViewControlType.DataGridComboBoxColumn:
                    return GetAdditinalProperties(typeof(DataGridComboBoxColumnViewElement), typeof(System.Windows.Controls.DataGridTemplateColumn));
                case ViewControlType.TreeView:
                    return GetAdditinalProperties(typeof(TreeViewControl), typeof(System.Windows.Controls.TreeView));
                case ViewControlType.TabControl:
                    return GetAdditinalProperties(typeof(TabControlViewControl), typeof(System.Windows.Controls.TabControl));
                case ViewControlType.Literal:
                    return GetAdditinalProperties(typeof(LiteralViewControl), typeof(UIElement));
                case ViewControlType.UserControl:
                    return GetAdditinalProperties(typeof(UserControlViewControl), typeof(System.Windows.Controls.UserControl));
                default:
                    return new List<Tuple<string, Type>>();
            }
        }

        private static List<Tuple<string, Type>> GetAdditinalProperties(Type viewControlType, Type controlType)
        {
            var results = new List<Tuple<string, Type>>();
            // Types that are not DependencyObject have no dependency properties, so they return an
            // empty list.
            if (typeof(DependencyObject).IsAssignableFrom(controlType))
            {
                // FlattenHierarchy adds public static fields declared on base classes, so
                // inherited properties are included too. Sorting by field name keeps the result in
                // a stable alphabetical order.
                var fields = controlType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
                    .Where(x => typeof(DependencyProperty).IsAssignableFrom(x.FieldType))
                    .OrderBy(x => x.Name);
                foreach (var field in fields)
                {
                    // Drops a trailing "Property": "FontSizeProperty" becomes "FontSize". A field
                    // without that suffix keeps its full name.
                    var name = field.Name.EndsWith("Property") ? field.Name.Substring(0, field.Name.Length - "Property".Length) : field.Name;
                    // A name is skipped when it is in the exclusion list or is already a public
                    // property of the element class, so no setting is offered twice.
                    if (!exceptAdditinalProperties.Any(x => x == name) && !viewControlType.GetProperties().Any(x => x.Name == name))
                    {
                        var property = (DependencyProperty)field.GetValue(null);
                        // The default is read from the metadata for the given control type. Its
                        // runtime type becomes the setting's type, so a default of 0.0 gives
                        // typeof(double).
                        var defaultValue = property.GetMetadata(controlType).DefaultValue;
                        // A null default gives no type to record, so that property is left out.
                        if (defaultValue != null)
                        {
                            results.Add(new Tuple<string, Type>(name, defaultValue.GetType()));
                        }
                    }
                }
            }
            return results;
        }
    }
}
