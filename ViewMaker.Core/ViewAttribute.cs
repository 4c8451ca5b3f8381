using System;

namespace ViewMaker.Core
{
    /// <summary>
    /// Chooses the control for a property or a type; with a view's Type, the item is that
    /// UserControl.
    /// </summary>
    public class ViewAttribute : Attribute
    {
        public ViewControlType ControlType { get; private set; }

        /// <summary>
        /// Assembly-qualified name of the view, set only by the Type form.
        /// </summary>
        public string ViewTypeName { get; private set; }

        public string Title { get; set; }

        public ViewAttribute(ViewControlType controlType)
        {
            ControlType = controlType;
        }

        public ViewAttribute(Type viewType)
            : this(ViewControlType.UserControl)
        {
            ViewTypeName = viewType.AssemblyQualifiedName;
        }
    }
}
