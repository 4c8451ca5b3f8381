/*
 * Holds a window's display settings for editing in a grid form: size, font size, colour names, a
 * closing command and a XamlGenerator template. The colour combo boxes take their choices from
 * ColorList, and the hyperlink opens a template editor dialog on this very object. The
 * ShouldSerialize methods keep unset sizes out of the XML. Through IEditableObject, BeginEdit
 * snapshots the object and CancelEdit copies every writable property back from that snapshot,
 * while EndEdit keeps the edits as they are.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Input;
using ViewMaker.Core.ViewModels;
using ViewMaker.Core.Silverlight;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// Windowの表示設定を保持する
    /// </summary>
    [View(ViewControlType.Grid, Title="Window Settings")]
    [ViewProperty("Width",400)]
    public class WindowSettings : ViewModelBase, IEditableObject
    {
        public Nullable<Int32> Width { get; set; }
        public Nullable<Int32> Height { get; set; }
        public Nullable<double> FontSize { get; set; }

        [View(ViewControlType.ComboBox), ViewProperty("ItemsSource", "ColorList"), ViewProperty("IsEditable", true)]
        public string Foreground { get; set; }

        [View(ViewControlType.ComboBox), ViewProperty("ItemsSource", "ColorList"), ViewProperty("IsEditable", true)]
        public string Background { get; set; }

        [XmlIgnore, Browsable(false)]
        public string[] ColorList
        {
            get
            {
                // Reflects over the public properties of Colors on every read, so each call
                // returns a new array of colour names; XmlIgnore keeps it out of serialized
                // output.
                return typeof(Colors).GetProperties().Select(x => x.Name).ToArray();
            }
        }

        public string ClosingCommand { get; set; }

        [Browsable(false)]
        public string Template { get; set; }

        [View(ViewControlType.Hyperlink), ViewProperty("Command", "EditTemplateCommand"), Display(Name="", Description="Tempalte for Xaml Generator"), XmlIgnore]
        public string EditTemplateLink
        {
            get
            {
                return "XamlGenerator Template";
            }
        }

        [Browsable(false), XmlIgnore]
        public ICommand EditTemplateCommand
        {
            // A new command is built on each get, and the dialog receives this instance itself
            // rather than a copy.
            get { return CreateCommand(EditTemplate); }
        }
        private void EditTemplate()
        {
            ViewUtil.ShowDialog(new TemplateEditViewModel(this), true);
        }

        /// <summary>
        /// XmlSerializer looks for ShouldSerialize&lt;Property&gt; methods by convention; returning
        /// false for a null size omits that element entirely.
        /// </summary>
        public bool ShouldSerializeWidth()
        {
            return Width.HasValue;
        }
        public bool ShouldSerializeHeight()
        {
            return Height.HasValue;
        }
        public bool ShouldSerializeFontSize()
        {
            return FontSize.HasValue;
        }

        WindowSettings original;
        void IEditableObject.BeginEdit()
        {
            // MemberwiseClone is shallow, which is enough here because the settable properties
            // hold strings and nullable values that are replaced rather than changed in place.
            original = (WindowSettings)MemberwiseClone();
        }

        void IEditableObject.CancelEdit()
        {
            // Must follow BeginEdit, since original is only set there; getter-only properties such
            // as ColorList are filtered out by CanWrite, and Template and ClosingCommand are
            // restored too.
            var properties = typeof(WindowSettings).GetProperties().Where(x => x.CanWrite);
            foreach (var property in properties)
            {
                property.SetValue(this, property.GetValue(original, null), null);
            }
        }

        void IEditableObject.EndEdit()
        {
        }
    }
}
