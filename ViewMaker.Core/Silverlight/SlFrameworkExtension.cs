/*
 * Visual-tree helpers that walk an element and its descendants looking for a name. A static table
 * maps control types to the dependency properties whose bindings should be pushed back to their
 * source; UpdateBindingSource uses it to commit pending input, and HasErrorChildren reports
 * validation errors. Both stop at disabled controls, treat a null name as matching everything, and
 * apply to the whole subtree once the named element is found. FindById returns the first element
 * with a given name, depth-first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ViewMaker.Core.Silverlight
{
    internal static class SlFrameworkExtension
    {
        static SlFrameworkExtension()
        {
            // Matching uses IsAssignableFrom, so derived types also hit these entries, for example
            // ComboBox and ListBox under Selector and CheckBox under ToggleButton.
            targetProperty = new Dictionary<Type, DependencyProperty[]>();
            targetProperty.Add(typeof(TextBox), new[] { TextBox.TextProperty });
            targetProperty.Add(typeof(Selector), new[] { Selector.SelectedItemProperty, Selector.SelectedValueProperty });
            targetProperty.Add(typeof(ToggleButton), new[] { ToggleButton.IsCheckedProperty });
            targetProperty.Add(typeof(DatePicker), new[] { DatePicker.TextProperty, DatePicker.SelectedDateProperty });
        }

        public static void UpdateBindingSource(this FrameworkElement element, string name)
        {
            if (element is Control)
            {
                var isControl = element as Control;
                // A disabled control and everything below it are skipped, so nothing inside is
                // written back.
                if (!isControl.IsEnabled) return;
            }

            if (name == null || element.Name == name)
            {
                foreach (var types in targetProperty)
                {
                    if (types.Key.IsAssignableFrom(element.GetType()))
                    {
                        foreach (var dp in types.Value)
                        {
                            var exp = element.GetBindingExpression(dp);
                            if (exp != null)
                            {
                                var b = exp.ParentBinding;
                                // OneWay and OneTime bindings never write to their source, so only
                                // the remaining modes are updated.
                                if (b.Mode != BindingMode.OneWay && b.Mode != BindingMode.OneTime)
                                {
                                    exp.UpdateSource();
                                }
                            }
                        }
                    }
                }
                // Clearing the name makes every descendant of the match qualify; e.g. with name
                // "panel" matching a StackPanel, each TextBox inside it is updated whatever its
                // own name.
                name = null; //already found
            }
            // Siblings elsewhere still receive the original name from the parent's loop, so
            // another element with the same name is matched as well.
            foreach (var child in element.GetVisualChildren())
            {
                var childElement = child as FrameworkElement;
                if (childElement != null)
                    UpdateBindingSource(childElement, name);
            }

        }

        /// <summary>
        /// Filled once by the static constructor; it is an internal mutable dictionary, so code
        /// elsewhere in the assembly can read or add entries.
        /// </summary>
        internal static Dictionary<Type, DependencyProperty[]> targetProperty;

        public static Boolean HasErrorChildren(this FrameworkElement element, string name)
        {
            if (element is Control)
            {
                var isControl = element as Control;
                // A disabled control reports no error, even if controls beneath it are invalid.
                if (!isControl.IsEnabled) return false;
            }

            var ret = false;
            if (name == null || element.Name == name)
            {
                if (Validation.GetHasError(element))
                    ret = true;
                name = null; //already found
            }
            foreach (var child in element.GetVisualChildren())
            {
                var childElement = child as FrameworkElement;
                // The loop never stops early: every child subtree is visited, and ret becomes true
                // if any of them reports an error.
                if (childElement != null && childElement.HasErrorChildren(name))
                    ret = true;
            }
            return ret;

        }

        /// <summary>
        /// Unlike the two methods above, this search does not skip disabled controls; a child that
        /// is not a FrameworkElement becomes null and returns null at the top of the recursive
        /// call.
        /// </summary>
        public static FrameworkElement FindById(this FrameworkElement target, string name)
        {
            if (target == null) return null;
            if (target.Name == name)
            {
                return target;
            }
            foreach (var child in target.GetVisualChildren())
            {
                var element = child as FrameworkElement;
                var result = FindById(element, name);
                if (result != null) return result;
            }
            return null;
        }

    }
}
