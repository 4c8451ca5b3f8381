/*
 * Attribute that pairs a view setting name with a value on any target. AllowMultiple lets several
 * of them be stacked on one member, as the view controls do.
 */
using System;
namespace ViewMaker.Core
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ViewPropertyAttribute : Attribute
    {
        /// <summary>
        /// The name is fixed at construction, while Value can still be reassigned afterwards.
        /// </summary>
        public string Property { get; private set; }
        public object Value { get; set; }

        public ViewPropertyAttribute(string prop, object value)
        {
            this.Property = prop;
            this.Value = value;
        }
    }
}
