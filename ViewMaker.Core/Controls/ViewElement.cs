/*
 * Serves as the abstract base for view elements: each one turns a layout item's settings into XAML
 * nodes and describes its own fields for an editor. An element watches its attached ViewLayoutItem
 * and passes that item's property changes to a virtual hook. Subclasses build XAML through
 * CreateXaml, using the protected helpers to write bindings, names, tooltips and the free-form
 * additional properties. Those additional properties live in a string dictionary, which
 * XmlSerializer sees as a DictionaryEntry array. To build its own editor layout, the element first
 * tries saved layout data. Failing that, it builds the layout from type info and regroups the
 * fields under grey header labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;
using System.Xml.Serialization;

using ViewMaker.Core.ViewModels;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.Controls {
  [ViewProperty("ItemWidth", 200)]
  [View(ViewControlType.Grid)]
  public abstract class ViewElement:ViewModelBase,IViewLayoutGeneratorProvider {
    /// <summary>
    /// Group names used by the Display attributes on members. Generate uses them to sort fields
    /// into sections, in the order General, Style, Layout, Command, Misc.
    /// </summary>
    internal const string GeneralGroup = "General";
    internal const string LayoutGroup = "Layout";
    internal const string StyleGroup = "Style";
    internal const string CommandGroup = "Command";
    internal const string MiscGroup = "Misc";

    /// <summary>
    /// IsWpf and IsSilverlight have private setters, so in this class only this constructor assigns
    /// them.
    /// </summary>
    public ViewElement() {
      IsWpf = false;
      IsSilverlight = true;
    }
    public class Properties {

    }

    private ViewLayoutItem _item;

    private WindowSettings _windowSettings;

    public abstract List<XamlNode> CreateXaml(XamlNode parent);

    internal abstract void CopyFrom(ViewElement source);

    [System.ComponentModel.Browsable(false)]
    public ViewControlType ControlType { get; set; }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public ViewLayoutItem Item {
      get {
        return _item;
      }
      // Assigning the same item returns early, so the handler is never subscribed twice. The old
      // item is unsubscribed before the switch, so a replaced item stops calling
      // ItemPropertyChanged on this element.
      set {
        if (_item == value) return;
        if (_item != null) {
          _item.PropertyChanged -= _item_PropertyChanged;
        }
        _item = value;
        if (value != null) {
          _item.PropertyChanged += _item_PropertyChanged;
        }
      }
    }

    void _item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      ItemPropertyChanged(e);
    }

    /// <summary>
    /// Does nothing in the base class; subclasses override it to react to changes on the attached
    /// layout item.
    /// </summary>
    protected virtual void ItemPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e) {

    }

    [View(ViewControlType.Hyperlink)]
    [ViewProperty("Command", "EditAdditionalPropertyCommand")]
    [XmlIgnore]
    [System.ComponentModel.DataAnnotations.Display(Name = "",GroupName=MiscGroup)]
    public string EditAdditionalPropertyLink {
      get { return "Additional Properties"; }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public Dictionary<string, string> AdditionalProperty {
      get { return _additionalProperty; }
    }

    /// <summary>
    /// XmlSerializer cannot write a Dictionary, so the pairs travel as DictionaryEntry items. For
    /// example, {"Foreground":"Red"} becomes one entry. An empty dictionary returns null, so no
    /// array is written.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [XmlArray("AdditionalProperty"), XmlArrayItem("AdditionalProperty", typeof(System.Collections.DictionaryEntry))]
    public System.Collections.DictionaryEntry[] XmlAdditionalProperty {
      get {
        if (AdditionalProperty.Count == 0) return null;
        var ret = new System.Collections.DictionaryEntry[AdditionalProperty.Count];
        int i = 0;
        foreach (var kvp in AdditionalProperty) {
          ret[i] = new System.Collections.DictionaryEntry { Key = kvp.Key, Value = kvp.Value };
          i++;
        }
        return ret;
      }
      set {
        // Clears before loading so deserialized entries replace any existing ones. Dictionary.Add
        // throws on a duplicate key, and the string casts throw if an entry holds a non-string key
        // or value.
        AdditionalProperty.Clear();
        if (value == null) return;
        for (int i = 0; i < value.Length; i++) {
          AdditionalProperty.Add((string)value[i].Key, (string)value[i].Value);
        }
      }
    }
    /// <summary>
    /// Created once and never reassigned. AdditionalProperty returns this same instance, which the
    /// XML setter and the edit dialog change in place.
    /// </summary>
    private Dictionary<string, string> _additionalProperty = new Dictionary<string, string>();
    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public ICommand EditAdditionalPropertyCommand {
      get { return CreateCommand(() => EditAdditionalProperty()); }
    }
    /// <summary>
    /// The dialog edits the live dictionary. Its key choices are the additional property names the
    /// current ControlType reports, and the subscribed handler refills the value choices whenever
    /// the chosen key changes.
    /// </summary>
    private void EditAdditionalProperty() {
      var dlg = new ViewMaker.Core.ViewModels.StringDictionayEditViewModel(AdditionalProperty);
      foreach (var p in ControlType.GetAdditinalProperties()) {
        dlg.Keys.Add(p.Item1);
      }
      dlg.PropertyChanged += AdditionalPropertyDialogPropertyChangedHandler;
      ViewUtil.ShowDialog(dlg, true);
    }

    void AdditionalPropertyDialogPropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
      // Only a Key change matters here. The value list is cleared first, so any key that is
      // unknown or of another type is left with no suggestions.
      if (e.PropertyName == "Key") {
        var dialog = sender as ViewMaker.Core.ViewModels.StringDictionayEditViewModel;
        dialog.Values.Clear();
        // FirstOrDefault yields null when the key is not among the control type's known
        // properties; the null check below covers that case.
        var pri = ControlType.GetAdditinalProperties().FirstOrDefault(x => x.Item1 == dialog.Key);
        if (pri != null && pri.Item2 != null) {
          if (pri.Item2.IsEnum) {
            // An enum type offers its names, while a bool offers "False" and "True" as written by
            // bool.ToString.
            TypeUtil.GetEnumNames(pri.Item2).ForEach(x => dialog.Values.Add(x));
          } else if (pri.Item2 == typeof(bool)) {
            dialog.Values.Add(false.ToString());
            dialog.Values.Add(true.ToString());
          }
        }
      }
    }

    [View(ViewControlType.Hyperlink)]
    [ViewProperty("Command", "EditWindowSettingCommand")]
    [ViewProperty("IsVisibile", "IsRootElement")]
    [System.ComponentModel.DataAnnotations.Display(Name = "", GroupName = MiscGroup)]
    [XmlIgnore]
    public string EditWindowSettingLink {
      get { return "Window Settings"; }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public ICommand EditWindowSettingCommand {
      get { return CreateCommand(() => EditWindowSetting()); }
    }
    /// <summary>
    /// Edits the WindowSettings instance through the getter below, which creates it if none exists
    /// yet.
    /// </summary>
    private void EditWindowSetting() {
      ViewUtil.ShowDialog(new DataEditViewModel<WindowSettings>(WindowSettings), true);
    }

    [System.ComponentModel.Browsable(false)]
    public WindowSettings WindowSettings {
      // Created lazily, so even after the setter assigns null the next read returns a fresh
      // WindowSettings.
      get {
        if (_windowSettings == null) {
          _windowSettings = new WindowSettings();
        }
        return _windowSettings;
      }
      set {
        _windowSettings = value;
      }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public bool IsPanel { get; set; }
    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public bool IsDataGridItem { get; set; }

    /// <summary>
    /// This member and the Is...Element checks below dereference Item, so they require an attached
    /// layout item.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public System.Collections.ObjectModel.ObservableCollection<string> BindablePathList { get { return Item.BindablePathList; } }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public bool IsRootElement {
      get {
        // An element counts as root when its layout item has no parent.
        return Item.Parent == null;
      }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public bool IsCanvasElement {
      get {
        return Item.Parent != null && Item.Parent.ControlType == ViewControlType.Canvas;
      }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public bool IsGridElement {
      get {
        return Item.Parent != null && Item.Parent.ControlType == ViewControlType.Grid;
      }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public LayoutHorizontalAlignment[] HorizontalAlignmentList {
      get {
        return new[]{
          LayoutHorizontalAlignment.Left,
          LayoutHorizontalAlignment.Right,
          LayoutHorizontalAlignment.Center,
          LayoutHorizontalAlignment.Stretch
        };
      }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public LayoutVerticalAlignment[] VerticalAlignmentList {
      get {
        return new[]{
          LayoutVerticalAlignment.Top,
          LayoutVerticalAlignment.Bottom,
          LayoutVerticalAlignment.Center,
          LayoutVerticalAlignment.Stretch
        };
      }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public LayoutOrientation[] OrientationList {
      get {
        return new[]{
          LayoutOrientation.Horizontal,LayoutOrientation.Vertical
        };
      }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public LayoutHeaderPosition[] HeaderPositionList {
      get {
        return new[]{
          LayoutHeaderPosition.Default,
          LayoutHeaderPosition.Left,
          LayoutHeaderPosition.Top,
          LayoutHeaderPosition.Hidden,
          LayoutHeaderPosition.Flat
        };
      }
    }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public LayoutDock[] DockList {
      get {
        return new[]{
          LayoutDock.Left,
          LayoutDock.Top,
          LayoutDock.Right,
          LayoutDock.Bottom
        };
      }
    }

    [XmlIgnore]
    [System.ComponentModel.Browsable(false)]
    public virtual bool CanOverrideWidth {
      get { return true; }
    }

    [XmlIgnore]
    [System.ComponentModel.Browsable(false)]
    public virtual bool CanOverrideHeight {
      get { return true; }
    }

    [XmlIgnore]
    [System.ComponentModel.Browsable(false)]
    public virtual bool CanAddChild { get { return false; } }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public bool IsSilverlight { get; private set; }
    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public bool IsWpf { get; private set; }

    [System.ComponentModel.Browsable(false)]
    [XmlIgnore]
    public string[] ColorList {
      get {
        // Reflects over the public static properties of System.Windows.Media.Colors to list named
        // colours such as "Red", rebuilding the array on each read.
        return typeof(System.Windows.Media.Colors).GetProperties().Select(x => x.Name).ToArray();
      }
    }

    /// <summary>
    /// Does nothing for a null or empty path. A path of "." binds to the data context itself,
    /// giving "{Binding Mode=OneWay}". Path "Name" gives "{Binding Path=Name,Mode=OneWay}" or, when
    /// two-way, "{Binding Path=Name, Mode=TwoWay, ValidatesOnExceptions=True, ...}" with validation
    /// notifications on.
    /// </summary>
    protected void SetBindingAttribute(XamlNode parent,string attr, string path, bool oneWay = true) {
      if (string.IsNullOrEmpty(path)) return;
      if (path == ".") {
        path = "";
      } else {
        path = "Path=" + path + ",";
      }
      if (oneWay) {
        parent.SetAttribute(attr, "{Binding " + path + "Mode=OneWay}");
      } else {
        parent.SetAttribute(attr, "{Binding " + path + " Mode=TwoWay, ValidatesOnExceptions=True, ValidatesOnDataErrors=True, NotifyOnValidationError=True }");
      }
    }

    /// <summary>
    /// Writes a nested Binding element instead of an attribute. Unlike SetBindingAttribute, it
    /// defaults to TwoWay.
    /// </summary>
    protected XamlNode AddBindingElement(XamlNode parent, string path, bool oneWay = false) {
      var result = parent.AddElement("Binding");
      result.SetAttribute("Path", path);
      result.SetAttribute("Mode", oneWay ? "OneWay" : "TwoWay");
      return result;
    }

    protected virtual void ApplyBaseProperty(XamlNode node) {
      if (node == null) return;
      if (!string.IsNullOrWhiteSpace(Item.Name))
        node.InsertAttribute(0, "Name", Item.Name);
      if (!string.IsNullOrWhiteSpace(Item.Description)) {
        // A description becomes a tooltip holding a TextBlock with the description text.
        node.AddElement("ToolTipService.ToolTip").AddElement("TextBlock").InnerText = Item.Description;
      }

      // Additional properties are applied after the base attributes, which lets users add any
      // attribute by key.
      foreach (var ap in AdditionalProperty)
        node.SetAttribute(ap.Key, ap.Value);
    }

    protected string GetStringFormat(string format) {
      // Escapes braces so the format can sit inside a XAML binding markup extension; for example,
      // "{0:N2}" becomes "\{0:N2\}".
      format = format.Replace("{", "\\{").Replace("}", "\\}");
      return format;
    }


    #region IViewLayoutGeneratorProvider Members

    ViewLayoutItem IViewLayoutGeneratorProvider.Generate() {
      var generator = ServiceLocator.GetService<IViewLayoutGenerator>();
      // Saved layout data wins when it loads, and load errors are skipped so generation falls back
      // to type info instead of failing.
      var vli = generator.Generate(this, LayoutGenerateFlag.LayoutData | LayoutGenerateFlag.SkipLoadError);
      if (vli != null) return vli;
      vli = generator.Generate(this, LayoutGenerateFlag.TypeInfo);
      // General also takes items whose group is null or empty. Children is then cleared and
      // refilled from the five lists alone, so any item whose group matches none of them is left
      // out.
      var general = CreateItemListByGroup(vli, GeneralGroup, null, "", GeneralGroup);
      var style = CreateItemListByGroup(vli, StyleGroup, StyleGroup);
      var layout = CreateItemListByGroup(vli, LayoutGroup, LayoutGroup);
      var command = CreateItemListByGroup(vli, CommandGroup, CommandGroup);
      var misc = CreateItemListByGroup(vli, MiscGroup, MiscGroup);
      vli.Children.Clear();
      foreach (var c in general.Concat(style.Concat(layout.Concat(command.Concat(misc)))))
        vli.Children.Add(c);
      return vli;
    }

    /// <summary>
    /// Collects the root's children whose Group is in target, sorted by Caption. A header label
    /// goes before the first match only, so a group with no matches yields an empty list and no
    /// header.
    /// </summary>
    private List<ViewLayoutItem> CreateItemListByGroup(ViewLayoutItem root, string caption, params string[] target) {
      bool f = true;
      var result = new List<ViewLayoutItem>();
      foreach (var i in root.Children.Where(x => target.Contains(x.Group)).OrderBy(x => x.Caption)) {
        if (f) {
          // The header is named "header" plus the first target. For General that first target is
          // null, so the name is just "header".
          var v = new ViewLayoutItem(root, "header" + target[0], ViewControlType.Label, header: caption);
          v.GetControl<LabelViewControl>().HeaderHorizontalContentAlignment = LayoutHorizontalAlignment.Left;
          v.GetControl<LabelViewControl>().Background = System.Windows.Media.Colors.LightGray.ToString();
          v.GetControl<LabelViewControl>().HeaderBackground = System.Windows.Media.Colors.LightGray.ToString();
          // Styles the header as a full-width grey band. The space in Content gives the label
          // something to render besides the caption.
          v.GetControl<LabelViewControl>().ColumnSpan = 0;
          v.GetControl<LabelViewControl>().AdditionalProperty["Content"] = " ";
          result.Add(v);
          f = false;
        }
        result.Add(i);
      } return result;
    }


    #endregion
  }
}
