/*
 * Application-wide layout defaults shown on a settings grid and held in a lazily created
 * singleton. On first access the instance is deserialized from an XML file in per-user isolated
 * storage, or built with constructor defaults when the file is missing or unreadable. The list
 * properties feed the combo boxes named in the attributes. Edits follow IEditableObject: BeginEdit
 * takes a snapshot, CancelEdit copies it back in memory, and EndEdit writes the current values to
 * the same file, so the file holds whatever was last committed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using ViewMaker.Core.Utils;
using System.IO;
using System.Xml.Serialization;

namespace ViewMaker.Core
{
    /// <summary>
    /// レイアウト設定画面で表示する内容
    /// </summary>
    [View(ViewControlType.Grid, Title = "ViewMaker Settings")]
    [ViewProperty("ItemColumnSize", 4)]
    public class ViewMakerSettings : ViewModelBase, IEditableObject
    {
        /// <summary>
        /// Kept in per-user isolated storage for the assembly, so each user has separate
        /// settings.
        /// </summary>
        private const string filename = "Settings.xml";
        /// <summary>
        /// Assigned only inside CreateInstance, which runs under lockObject.
        /// </summary>
        private static ViewMakerSettings _instance;
        private static readonly object lockObject = new object();
        public static ViewMakerSettings Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once an instance
                // exists, and the inner test stops two threads that both saw null from each
                // building one.
                if(_instance==null)
                {
                    lock (lockObject)
                    {
                        if (_instance == null)
                        {
                            CreateInstance();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Leaves _instance non-null on every path: a missing file, or any exception while opening
        /// or deserializing, falls back to a default-constructed object, so a corrupted file yields
        /// defaults until EndEdit overwrites it.
        /// </summary>
        private static void CreateInstance()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!store.FileExists(filename))
                {
                    _instance = new ViewMakerSettings();
                    return;
                }
                try
                {
                    using (var str = store.OpenFile(filename, FileMode.Open, FileAccess.Read))
                    {
                        // XmlSerializer runs the public parameterless constructor first, so any
                        // element absent from the saved file keeps its constructor default.
                        var ser = new XmlSerializer(typeof(ViewMakerSettings));
                        _instance = (ViewMakerSettings)ser.Deserialize(str);
                    }
                }
                catch (Exception)
                {
                    _instance = new ViewMakerSettings();
                    return;
                }
            }
        }

        [View(ViewControlType.ComboBox), ViewProperty("ItemsSource", "LayoutOrientationList")]
        public LayoutOrientation DefaultRadioButtonOrientation { get; set; }

        [View(ViewControlType.ComboBox), ViewProperty("ItemsSource", "LayoutHeaderPositionList")]
        public LayoutHeaderPosition DefaultPanelHeaderPosition { get; set; }
        public string DefaultPanelMargin { get; set; }
        public int? DefaultPanelItemWidth { get; set; }

        public Nullable<Int32> DefaultStackPanelHeaderWidth { get; set; }
        public Nullable<Int32> DefaultStackPanelItemWidth { get; set; }

        public Nullable<Int32> DefaultCanvasHeaderWidth { get; set; }
        public Nullable<Int32> DefaultCanvasItemWidth { get; set; }
        public Int32 CanvasVerticalOffset { get; set; }
        public Int32 CanvasHorizontalOffset { get; set; }

        [ViewProperty("ItemsSource", "LayoutHorizontalAlignmentList"), View(ViewControlType.ComboBox), ViewProperty("IsEditable", true)]
        public Nullable<LayoutHorizontalAlignment> DefaultGridHeaderHorizontalContentAlignment { get; set; }
        [View(ViewControlType.ComboBox), ViewProperty("ItemsSource", "LayoutOrientationList")]
        public LayoutOrientation DefaultGridOrientation { get; set; }
        
        [View(ViewControlType.ComboBox), ViewProperty("ItemsSource", "LayoutHeaderPositionList")]
        public LayoutHeaderPosition DefaultGridHeaderPosition { get; set; }

        public Nullable<Int32> DefaultDataGridWidth { get; set; }
        public Nullable<Int32> DefaultDataGridHeight { get; set; }

        public string DefaultButtonItemMargin { get; set; }

        public Nullable<double> DefaultWindowFontSize { get; set; }
        [View(ViewControlType.ComboBox), ViewProperty("ItemsSource", "ColorList"), ViewProperty("IsEditable", true)]
        public string DefaultWindowForeground { get; set; }
        [View(ViewControlType.ComboBox), ViewProperty("ItemsSource", "ColorList"), ViewProperty("IsEditable", true)]
        public string DefaultWindowBackground { get; set; }

        [View(ViewControlType.ComboBox), ViewProperty("ItemsSource", "DefaultDetailPanelTypeList")]
        public ViewControlType DefaultDetailPanelType { set; get; }

        [Display(Name="Enable Binding Path Filter")]
        public bool EnableBindingPathFilter { set; get; }

        /// <summary>
        /// Defaults for a fresh install and for properties missing from saved XML; properties not
        /// assigned here keep their type defaults, for example null for DefaultPanelMargin,
        /// DefaultPanelItemWidth, the DataGrid sizes, font size and window colours.
        /// </summary>
        public ViewMakerSettings()
        {
            DefaultRadioButtonOrientation = LayoutOrientation.Vertical;
            DefaultPanelHeaderPosition = LayoutHeaderPosition.Left;
            DefaultStackPanelHeaderWidth = 100;
            DefaultCanvasHeaderWidth = 100;
            CanvasVerticalOffset = 30;
            CanvasHorizontalOffset = 300;
            DefaultCanvasItemWidth = 200;
            DefaultGridHeaderHorizontalContentAlignment = LayoutHorizontalAlignment.Left;
            DefaultGridOrientation = LayoutOrientation.Horizontal;
            DefaultGridHeaderPosition = LayoutHeaderPosition.Flat;
            DefaultGridHeaderPosition = LayoutHeaderPosition.Flat;
            DefaultButtonItemMargin = "5";
            DefaultDetailPanelType = ViewControlType.StackPanel;
            EnableBindingPathFilter = true;
        }

        [XmlIgnore, Browsable(false)]
        public string[] ColorList
        {
            get
            {
                // XmlIgnore keeps this computed list out of the settings file; a new array is
                // built from Colors on every read.
                return typeof(Colors).GetProperties().Select(x => x.Name).ToArray();
            }
        }

        public List<string> LayoutVerticalAlignmentList
        {
            // Rebuilt from the enum's names on each read; being getter-only, these lists are
            // passed over by CancelEdit's CanWrite filter.
            get { return TypeUtil.GetEnumNames(typeof(LayoutVerticalAlignment)); }
        }

        public List<string> LayoutOrientationList
        {
            get { return TypeUtil.GetEnumNames(typeof(LayoutOrientation)); }
        }

        public ViewControlType[] DefaultDetailPanelTypeList
        {
            get
            {
                // Only Grid and StackPanel are offered for the detail panel type, and the
                // constructor default is StackPanel.
                return new ViewControlType[]
                {
                    ViewControlType.Grid,
                    ViewControlType.StackPanel
                };
            }
        }

        public List<string> LayoutHeaderPositionList
        {
            get { return TypeUtil.GetEnumNames(typeof(LayoutHeaderPosition)); }
        }

        public List<string> LayoutHorizontalAlignmentList
        {
            get { return TypeUtil.GetEnumNames(typeof(LayoutHorizontalAlignment)); }
        }

        ViewMakerSettings original;

        void IEditableObject.BeginEdit()
        {
            // Shallow copy; restoring works because the settable properties hold enums, numbers
            // and strings that are replaced rather than changed in place.
            original = (ViewMakerSettings)MemberwiseClone();
        }

        void IEditableObject.CancelEdit()
        {
            // Must follow BeginEdit, since original is only set there; the restored values are not
            // written to disk.
            var properties = typeof(ViewMakerSettings).GetProperties().Where(x => x.CanWrite);
            foreach (var property in properties)
            {
                property.SetValue(this, property.GetValue(original, null), null);
            }
        }

        /// <summary>
        /// 設定情報を保存する
        /// </summary>
        void IEditableObject.EndEdit()
        {
            // CreateFile replaces any existing file, so every commit rewrites the full settings;
            // unlike loading, an I/O or serialization error here reaches the caller.
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                using (var str = store.CreateFile(filename))
                {
                    var ser = new XmlSerializer(typeof(ViewMakerSettings));
                    ser.Serialize(str, this);
                }
            }
        }
    }
}
