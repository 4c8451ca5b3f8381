/*
 * Fluent extension methods for building and adjusting a ViewLayoutItem tree in code. Each method
 * throws ArgumentNullException for a null target. The setters return the same item so calls can be
 * chained, while AddChild, InsertChild and GenerateChild return the new item. Setters reach the
 * control through GetControl, whose cast throws InvalidCastException when Element has another
 * type. Type-specific setters leave unrecognised controls unchanged without error.
 */
using ViewMaker.Core.Controls;
using ViewMaker.Core.Utils;
using System;
using System.Linq;

namespace ViewMaker.Core
{
    public static class ViewLayoutBuilder
    {
        /// <summary>
        /// Add a chlid ViewLayoutItem to this. (后に追加)
        /// </summary>
        public static ViewLayoutItem AddChild(this ViewLayoutItem @this,string name,ViewControlType type,string bindPath=null)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            // The new item is linked to @this through both Children and Parent before
            // RenameChildren runs on it.
            var result = new ViewLayoutItem(@this, name, type, bindPath, false, name);
            @this.Children.Add(result);
            result.Parent = @this;
            result.RenameChildren();
            return result;
        }

        /// <summary>
        /// Insert a chlid ViewLayoutItem to this. (前に挿入)
        /// </summary>
        public static ViewLayoutItem InsertChild(this ViewLayoutItem @this, string name, ViewControlType type,string bindPath = null)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            var result = new ViewLayoutItem(@this, name, type, bindPath, false, name);
            @this.Children.Add(result);
            result.Parent = @this;
            result.RenameChildren();
            // After appending the new item, every other child of @this is detached and re-added
            // beneath it, in the order they were held. The new item thus wraps the former
            // children: for children A and B, InsertChild("P", ...) leaves @this holding P, and P
            // holding A and B. The loop walks a ToList copy so detaching items does not disturb
            // the enumeration.
            foreach (var item in result.Parent.Children.ToList())
            {
                if (item != result)
                {
                    item.Remove();
                    result.AddChild(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Generate child.
        /// </summary>
        public static ViewLayoutItem GenerateChild(this ViewLayoutItem @this,Type owner,string propertyName)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            // GetProperty finds a public property by name. When owner has none, null is returned
            // instead of throwing, and the generator is called only for a found property, always
            // with LayoutGenerateFlag.All.
            var pi = owner.GetProperty(propertyName);
            if (pi == null)
            {
                return null;
            }

            return ServiceLocator.GetService<IViewLayoutGenerator>().GenerateChild(@this, pi,LayoutGenerateFlag.All);
        }

        public static T GetControl<T>(this ViewLayoutItem @this) where T : ViewElement
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            // A hard cast: a null Element yields null, and an Element of another type throws
            // InvalidCastException.
            return (T)@this.Element;
        }

        /// <summary>
        /// プロパティの結び付けのパスを設定します。
        /// </summary>
        public static ViewLayoutItem SetBindPath(this ViewLayoutItem @this, string path)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            @this.BindPath = path;
            return @this;
        }

        public static ViewLayoutItem SetIsReadonly(this ViewLayoutItem @this)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            // Only text boxes and data-grid text columns get the read-only flag; any other control
            // is left as it was.
            var ctrl = @this.GetControl<ViewElement>();
            {
                var textBox = ctrl as TextBoxViewControl;
                if (textBox != null)
                {
                    textBox.IsReadOnly = true;
                }
            }
            {
                var textBox = ctrl as DataGridTextColumnViewElement;
                if (textBox != null)
                {
                    textBox.IsReadOnly = true;
                }
            }
            return @this;
        }

        public static ViewLayoutItem SetCaption(this ViewLayoutItem @this, string caption)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            @this.Caption = caption;
            return @this;
        }

        public static ViewLayoutItem SetWidth(this ViewLayoutItem @this, int? width)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            var ctrl = @this.GetControl<Controls.ViewControl>();
            // Width is replaced outright, so passing null sets it back to null.
            ctrl.Width = width;
            return @this;
        }

        public static ViewLayoutItem SetHeight(this ViewLayoutItem @this, int? height)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            var ctrl = @this.GetControl<Controls.ViewControl>();
            ctrl.Height = height;
            return @this;
        }

        public static ViewLayoutItem SetOrientation(this ViewLayoutItem @this, LayoutOrientation orientation)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            // Orientation is applied to stack panels and radio-button lists only; other controls
            // ignore it.
            var ctrl = @this.GetControl<Controls.ViewControl>();
            {
                var stackPanel = ctrl as StackPanelViewControl;
                if (stackPanel != null)
                {
                    stackPanel.Orientation = orientation;
                }
            }
            {
                var radioButtonList = ctrl as RadioButtonListViewControl;
                if (radioButtonList != null)
                {
                    radioButtonList.Orientation = orientation;
                }
            }
            return @this;
        }

        public static ViewLayoutItem SetWindowSize(this ViewLayoutItem @this, int? height, int? width)
        {
            if (@this == null)
            {
                throw new ArgumentNullException("@this");
            }

            var ctrl = @this.GetControl<Controls.ViewControl>();

            // WindowSettings is created on first use. A null height or width leaves the existing
            // value in place, so SetWindowSize(null, 800) changes only the width.
            if (ctrl.WindowSettings == null)
            {
                ctrl.WindowSettings = new WindowSettings();
            }

            if (height != null)
            {
                ctrl.WindowSettings.Height = height.Value;
            }
            if (width != null)
            {
                ctrl.WindowSettings.Width = width.Value;
            }
            return @this;
        }
    }
}
