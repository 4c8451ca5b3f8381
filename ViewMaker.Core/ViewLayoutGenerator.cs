/*
 * Builds a tree of ViewLayoutItem objects that describes a view for a view model instance or type,
 * using reflection over its properties and their attributes. Generate first asks an
 * IViewLayoutGeneratorProvider for its own layout. For each type, GenerateViewLayout then tries,
 * as the flags allow, a static provider method, a stored layout and an embedded XML resource
 * before building one. A built layout is a detail panel, data grid or user control with leaf
 * controls for value-type and string properties, and a horizontal panel of command buttons beside
 * it in a Grid. GenerateFlag is set by each public entry call and read by every helper, so calls
 * on one instance share it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ViewMaker.Core.Controls;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core
{
    /// <summary>
    /// With the NonShared policy, MEF creates a new instance for each import, so importers do not
    /// share the per-call GenerateFlag.
    /// </summary>
    [Export(typeof(IViewLayoutGenerator))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewLayoutGenerator : IViewLayoutGenerator
    {
        #region Internal Classes

        /// <summary>
        /// Gathers the view metadata for one property, or for a root type when there is no
        /// property: its ViewAttribute, its ViewPropertyAttribute list, caption, description,
        /// group, order and read-only state.
        /// </summary>
        internal class GeneratorInfo
        {

            /// <summary>
            /// The type defaults to the property's type, so callers pass t only for a root type or
            /// to override it.
            /// </summary>
            public GeneratorInfo(PropertyInfo prop, Type t = null)
            {
                if (t == null && prop != null)
                    t = prop.PropertyType;

                this.TargetType = t;
                this.TargetProp = prop;
                // A ViewAttribute on the property itself wins; the type's attribute, searched with
                // inheritance, is only the fallback.
                View = prop != null ? prop.GetCustomAttributes(typeof(ViewAttribute), false).Cast<ViewAttribute>().FirstOrDefault() : null;
                if (View == null)
                    View = t.GetCustomAttributes(typeof(ViewAttribute), true).Cast<ViewAttribute>().FirstOrDefault();
                if (View != null)
                {
                    // The Title is kept only when nothing replaces it below. The DisplayAttribute
                    // branch or the property-name branch replaces it whenever a property is given,
                    // so it survives only for a root type.
                    if (View.Title != null)
                        this.DisplayName = View.Title;
                }
                // Type-level attributes go in first and property-level ones after. ApplyProp
                // writes them in list order, so for the same element property the property-level
                // value is written last and wins.
                this.PropInfo = new List<ViewPropertyAttribute>();
                if (t != null)
                    this.PropInfo.AddRange(t.GetCustomAttributes(typeof(ViewPropertyAttribute), true).Cast<ViewPropertyAttribute>().ToList());
                if (prop != null)
                    this.PropInfo.AddRange(prop.GetCustomAttributes(typeof(ViewPropertyAttribute), false).Cast<ViewPropertyAttribute>().ToList());

                DisplayAttribute displayAttr = prop != null ? prop.GetCustomAttributes(typeof(DisplayAttribute), false).Cast<DisplayAttribute>().FirstOrDefault() : null;
                if (displayAttr != null)
                {
                    this.DisplayName = displayAttr.Name;
                    this.Description = displayAttr.Description;
                    this.Group = displayAttr.GroupName;
                    // GetOrder returns null when no Order was set, so an unordered Display
                    // attribute counts as order 0.
                    this.Order = displayAttr.GetOrder() ?? 0;
                }
                else if (prop != null)
                {
                    this.DisplayName = prop.Name;
                }

                // GetSetMethod returns only a public setter, so a property with a private setter
                // counts as read-only.
                IsReadOnly = prop != null && (prop.GetSetMethod() == null || prop.CanWrite == false);
                if (!IsReadOnly)
                {
                    // EditableAttribute is checked only for writable properties. It can make a
                    // property read-only but cannot make a property without a public setter
                    // editable.
                    EditableAttribute editAttr = prop != null ? prop.GetCustomAttributes(typeof(EditableAttribute), false).Cast<EditableAttribute>().FirstOrDefault() : null;
                    if (editAttr != null)
                    {
                        IsReadOnly = !editAttr.AllowEdit;
                    }
                }
            }

            public Type TargetType { get; set; }

            public PropertyInfo TargetProp { get; set; }

            public ViewAttribute View { get; set; }

            public List<ViewPropertyAttribute> PropInfo { get; set; }

            public string DisplayName { get; set; }

            public bool IsReadOnly { get; set; }

            public string Description { get; set; }

            public string Group { get; set; }

            public int Order { get; set; }
        }

        #endregion

        /// <summary>
        /// Set by Generate and GenerateChild at the start of each call, and read by GenerateName,
        /// TryLoadLayoutData, TryLoadResource and GenerateByStaticViewLayoutGenerator during that
        /// call.
        /// </summary>
        internal LayoutGenerateFlag GenerateFlag { get; private set; }

        /// <summary>
        /// Resolved from the ServiceLocator on each access, not cached.
        /// </summary>
        protected IViewLayoutPersistenceService ViewLayoutPersistence { get { return ServiceLocator.GetService<IViewLayoutPersistenceService>(); } }

        /// <summary>
        /// vm may be a view model instance or a Type. A provider result is used only when the
        /// Provider flag is set. If the provider returns null, generation falls through to the
        /// type-based path.
        /// </summary>
        public ViewLayoutItem Generate(object vm, LayoutGenerateFlag generateflag = LayoutGenerateFlag.All)
        {
            IViewLayoutGeneratorProvider vmp = vm as IViewLayoutGeneratorProvider;
            this.GenerateFlag = generateflag;
            ViewLayoutItem item = null;
            if ((generateflag & LayoutGenerateFlag.Provider) != 0 && vmp != null)
            {
                item = vmp.Generate();
            }

            if (item != null)
                return item;    // return loaded item

            Type t = (vm is Type) ? (Type)vm : vm.GetType();

            // Without the TypeInfo flag nothing is generated from reflection. Only a stored layout
            // is tried.
            if ((generateflag & LayoutGenerateFlag.TypeInfo) != 0)
            {
                // Any comma in the type string becomes an underscore to form the root item's name.
                string name = TypeUtil.GetTypeString(t).Replace(",", "_");
                item = GenerateViewLayout(null, name, t, null);
                if (item != null)
                    item.BindPath = ".";
            }
            else
                item = TryLoadLayoutData(t);    // the stored layout alone, or null

            return item;
        }

        /// <summary>
        /// Builds the item for one property under an existing parent. Under a DataGrid, command
        /// properties yield null and every other property becomes a column. Elsewhere a command
        /// becomes a Button, a value type or string becomes a leaf control, and any other type goes
        /// straight to GenerateItemViewLayout. That last path skips the static-provider,
        /// stored-layout and resource lookups and adds no button panel.
        /// </summary>
        public ViewLayoutItem GenerateChild(ViewLayoutItem parent, PropertyInfo prop, LayoutGenerateFlag generateflag = LayoutGenerateFlag.All)
        {
            this.GenerateFlag = generateflag;
            ViewLayoutItem item = null;
            GeneratorInfo info = new GeneratorInfo(prop);
            if (parent.ControlType == ViewControlType.DataGrid)
            {
                if (!typeof(ICommand).IsAssignableFrom(prop.PropertyType))
                {
                    item = GenerateBuildTypeView(parent, new GeneratorInfo(prop));
                }
            }
            else if (typeof(ICommand).IsAssignableFrom(prop.PropertyType))
            {
                item = new ViewLayoutItem(parent, GenerateName(parent, prop.Name), ViewControlType.Button, prop.Name, info);
            }
            else if (prop.PropertyType.IsValueType || prop.PropertyType == typeof(string))
            {
                item = GenerateBuildTypeView(parent, new GeneratorInfo(prop));
            }
            else
            {
                item = GenerateItemViewLayout(parent, prop.Name, prop.Name, prop.PropertyType, new GeneratorInfo(prop));
            }
            return item;
        }

        private string GenerateName(ViewLayoutItem parent, string name, string opt = null)
        {
            // With the WithoutName flag every generated name is null. Otherwise angle brackets are
            // stripped and the suffix appended, e.g. name "Foo<Bar>" with opt "DataPanel" gives
            // "FooBarDataPanel".
            return (GenerateFlag & LayoutGenerateFlag.WithoutName) == 0 ? name.Replace("<", "").Replace(">", "") + (opt ?? "") : null;
        }

        private ViewLayoutItem GenerateViewLayout(ViewLayoutItem parent, string name, Type t, PropertyInfo propInfo)
        {
            ViewLayoutItem buttonpanel = null;
            GeneratorInfo info = new GeneratorInfo(propInfo, t);
            // A root item (no parent) gets no bind path here; Generate sets "." afterwards.
            string bindpath = parent == null ? null : name;
            // The first source that returns an item wins: static provider method, then stored
            // layout, then embedded resource.
            ViewLayoutItem item = GenerateByStaticViewLayoutGenerator(t) ??
                                  TryLoadLayoutData(t) ??
                                  TryLoadResource(t);
            if (item != null)
            {
                // A loaded layout used as a child is renamed and bound to the property. It takes
                // the property's caption, description, read-only state and group, but only a
                // non-empty caption or description replaces the loaded one.
                if (parent != null)
                {
                    item.Rename(GenerateName(parent, name));
                    item.BindPath = bindpath;
                    if (!string.IsNullOrEmpty(info.DisplayName))
                        item.Caption = info.DisplayName;
                    if (!string.IsNullOrEmpty(info.Description))
                        item.Description = info.Description;
                    item.IsOneWay = info.IsReadOnly;
                    item.Group = info.Group;
                }
            }
            else
            {
                item = item ?? GenerateItemViewLayout(parent, name, bindpath, t, info);
                // UserControl and Literal items never get a command button panel. Every other
                // generated item gets one when the type has browsable commands.
                if (item != null && item.ControlType != ViewControlType.UserControl && item.ControlType != ViewControlType.Literal)
                {
                    buttonpanel = GenerateButtonViewLayout(parent, name, t);
                }
                if (item == null && buttonpanel == null)
                    return null;
            }

            // Item and buttons are stacked in a new Grid. For name "Customer" the container keeps
            // the item's name (or "Customer"), the item becomes "CustomerDataPanel", and the
            // buttons were already named "CustomerButtonPanel". The data row takes the remaining
            // height and the button row only what it needs.
            if (item != null && buttonpanel != null)
            {
                string conname = item.Name ?? GenerateName(parent, name);
                item.Rename(GenerateName(parent, name, "DataPanel"));
                ViewLayoutItem container = new ViewLayoutItem(parent, conname,
                                                              ViewControlType.Grid, null, false,
                                                              name, null, null);
                item.Control.GridHeight = "*";
                buttonpanel.Control.GridHeight = "auto";
                container.AddChild(item);
                container.AddChild(buttonpanel);

                // Caption, bind path and window settings move from the item to the container, so
                // each is held only by the outermost element.
                container.Caption = item.Caption;
                container.BindPath = item.BindPath;
                item.BindPath = null;
                container.Element.WindowSettings = item.Element.WindowSettings;
                item.Element.WindowSettings = null;
                return container;
            }
            else if (item != null)
                return item;
            else
                return buttonpanel;
        }

        /// <summary>
        /// Returns the stored layout under the persistence service's default name for the type, or
        /// null. With SkipLoadError a failing load also returns null instead of throwing.
        /// </summary>
        private ViewLayoutItem TryLoadLayoutData(Type t)
        {
            if ((GenerateFlag & LayoutGenerateFlag.LayoutData) != 0)
            {
                string name = ViewLayoutPersistence.GetDefaultLayoutName(t);
                try
                {
                    ViewLayoutItem item = ViewLayoutPersistence.Load(name);
                    if (item != null)
                        return item;
                }
                catch
                {
                    if ((GenerateFlag & LayoutGenerateFlag.SkipLoadError) == 0)
                        throw;
                }
            }
            return null;
        }

        private ViewLayoutItem TryLoadResource(Type t)
        {
            if ((GenerateFlag & LayoutGenerateFlag.Resource) != 0)
            {
                try
                {
                    // The resource name is the type's full name plus ".xml", e.g.
                    // "MyApp.CustomerViewModel.xml" in the type's own assembly. A missing resource
                    // gives a null stream and so a null result, not an error.
                    using (Stream s = t.Assembly.GetManifestResourceStream(t.FullName + ".xml"))
                    {
                        if (s == null)
                            return null;
                        return ServiceLocator.GetService<IViewLayoutPersistenceService>().Deserialize(s);
                    }
                }
                catch
                {
                    if ((GenerateFlag & LayoutGenerateFlag.SkipLoadError) == 0)
                        throw;
                }
            }
            return null;
        }

        private ViewLayoutItem GenerateByStaticViewLayoutGenerator(Type t)
        {
            if ((GenerateFlag & LayoutGenerateFlag.StaticProvider) != 0)
            {
                // The attribute names a public static method on the type. It is invoked with no
                // arguments and its result is cast to ViewLayoutItem. A missing attribute or
                // method yields null so the next source is tried.
                ViewLayoutGeneratorProviderAttribute gp = t.GetCustomAttributes(typeof(ViewLayoutGeneratorProviderAttribute), true).OfType<ViewLayoutGeneratorProviderAttribute>().FirstOrDefault();
                if (gp == null)
                    return null;
                MethodInfo m = t.GetMethod(gp.MethodName, BindingFlags.Static | BindingFlags.Public);
                if (m == null)
                    return null;
                return (ViewLayoutItem)m.Invoke(null, null);
            }
            return null;
        }

        private ViewLayoutItem GenerateButtonViewLayout(ViewLayoutItem parent, string name, Type t)
        {
            // The panel is created only when the first browsable command is found, so a type
            // without commands returns null and GenerateViewLayout adds no container.
            ViewLayoutItem panel = null;
            // Create command button panel
            foreach (var prop in GetProperties(t))
            {
                if (typeof(ICommand).IsAssignableFrom(prop.PropertyType) && IsBrowsable(prop))
                {
                    if (panel == null)
                    {
                        panel = new ViewLayoutItem(parent, GenerateName(parent, name, "ButtonPanel"),
                                              ViewControlType.StackPanel, null, false, name, null, null);
                        StackPanelViewControl ele = ((StackPanelViewControl)panel.Element);
                        ele.Orientation = LayoutOrientation.Horizontal;
                        ele.ItemMargin = ViewMakerSettings.Instance.DefaultButtonItemMargin;
                        // Horizontal with the default margin from ViewMakerSettings; ItemWidth is
                        // cleared.
                        ele.ItemWidth = null;
                    }
                    GeneratorInfo info = new GeneratorInfo(prop);
                    ViewLayoutItem item = new ViewLayoutItem(panel, GenerateName(parent, prop.Name), ViewControlType.Button, prop.Name, info) ;
                    panel.AddChild(item);
                    // Each button gets its command property's ViewPropertyAttribute values.
                    ApplyProp(item, info);
                }
            }
            return panel;
        }

        private ViewLayoutItem GenerateItemViewLayout(ViewLayoutItem parent, string name, string path, Type t, GeneratorInfo info)
        {
            // Command types never get an item view; they appear only as buttons.
            if (typeof(ICommand).IsAssignableFrom(t))
                return null;

            ViewAttribute attr = info.View;
            // An explicit ViewAttribute decides the control. Otherwise a single-argument generic
            // enumerable, e.g. List<Order>, becomes a DataGrid, and anything else a detail panel.
            if (attr != null)
            {
                return GenerateItemViewLayout(parent, name, path, t, info, attr);
            }
            else if (IsGenericsList(t))
            {
                return GenerateDataGrid(parent, name, path, info);
            }
            else
            {
                return GenerateDetailPanel(parent, name, path, info);
            }
        }

        private ViewLayoutItem GenerateItemViewLayout(ViewLayoutItem parent, string name, string path, Type t, GeneratorInfo info, ViewAttribute attr)
        {
            // A UserControl item holds the view type name from the ViewAttribute instead of
            // generated children.
            if (attr.ControlType == ViewControlType.UserControl)
            {
                ViewLayoutItem pitem = new ViewLayoutItem(parent, GenerateName(parent, name), attr.ControlType, name, info);
                UserControlViewControl ele = ((UserControlViewControl)pitem.Element);
                // The ViewAttribute in effect: the property's, else its type's.
                ele.TypeName = attr.ViewTypeName;
                if (parent == null) // bindpath from app root
                    ele.HeaderPosition = LayoutHeaderPosition.Hidden;
                ApplyProp(pitem, info);
                return pitem;
            }
            else if (attr.ControlType == ViewControlType.DataGrid)
            {
                return GenerateDataGrid(parent, name, path, info);
            }
            else if (attr.ControlType == ViewControlType.StackPanel ||
                attr.ControlType == ViewControlType.Grid ||
                attr.ControlType == ViewControlType.Canvas ||
                attr.ControlType == ViewControlType.TabControl ||
                attr.ControlType == ViewControlType.ItemsControl)
            {
                return GenerateDetailPanel(parent, name, path, info);
            }

            // Any other control type, e.g. a TextBox requested for a class-typed property, is
            // built as a single leaf control.
            return GenerateBuildTypeView(parent, info);
        }

        /// <summary>
        /// Creates the panel, then one child per browsable property of the target type whose
        /// declaring type the panel lists, in Display order.
        /// </summary>
        private ViewLayoutItem GenerateDetailPanel(ViewLayoutItem parent, string name, string path, GeneratorInfo info)
        {
            // create panel
            ViewControlType paneltype = info.View != null ? info.View.ControlType : ViewMakerSettings.Instance.DefaultDetailPanelType;
            ViewLayoutItem item = new ViewLayoutItem(parent, GenerateName(parent, name), paneltype, path, info);

            ApplyProp(item, info);

            // add child
            foreach (var prop in GetProperties(info.TargetType))
            {
                if (item.IsListedType(prop.DeclaringType) && IsBrowsable(prop))
                {
                    ViewLayoutItem child = null;
                    // Value types and strings always get a leaf control. Other reference types
                    // recurse through GenerateViewLayout, and only when CanExpandProperty accepts
                    // them, so an unattributed reference property is left out.
                    if (prop.PropertyType.IsValueType || prop.PropertyType == typeof(string))
                    {
                        child = GenerateBuildTypeView(item, new GeneratorInfo(prop));
                    }
                    else if (CanExpandProperty(parent, prop))
                    {
                        child = GenerateViewLayout(item, prop.Name, prop.PropertyType, prop);
                    }
                    if (child != null)
                    {
                        item.AddChild(child);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Columns are made only for value-type and string properties of the element type, which
        /// GetProperties unwraps from the list or array type. Reference-type properties get no
        /// column.
        /// </summary>
        private ViewLayoutItem GenerateDataGrid(ViewLayoutItem parent, string name, string path, GeneratorInfo info)
        {
            // create panel
            ViewLayoutItem item = new ViewLayoutItem(parent, GenerateName(parent, name), ViewControlType.DataGrid, path, info);
            ApplyProp(item, info);

            // add child
            foreach (var prop in GetProperties(info.TargetType))
            {
                if (item.IsListedType(prop.DeclaringType) && IsBrowsable(prop))
                {
                    if (prop.PropertyType.IsValueType || prop.PropertyType == typeof(string))
                    {
                        ViewLayoutItem child = GenerateBuildTypeView(item, new GeneratorInfo(prop));
                        if (child != null)
                        {
                            item.AddChild(child);
                        }
                    }
                }
            }

            return item;
        }

        /// <summary>
        /// Builds one leaf control or grid column; a root call without a property is named
        /// "NewItem".
        /// </summary>
        internal ViewLayoutItem GenerateBuildTypeView(ViewLayoutItem parent, GeneratorInfo info)
        {
            string name = info.TargetProp != null ? info.TargetProp.Name : "NewItem";
            ViewLayoutItem item = null;
            // An explicit control type from the ViewAttribute is tried first. If it is a grid
            // column outside a DataGrid, or a non-column inside one, the default choice is rebuilt
            // instead. The ViewPropertyAttribute list is then cleared, since its values targeted
            // the requested control.
            if (info.View != null && info.View.ControlType != ViewControlType.Default)
            {
                item = new ViewLayoutItem(parent, GenerateName(parent, name), info.View.ControlType, name, info);
                if (parent == null || parent.ControlType != ViewControlType.DataGrid)
                {
                    if (typeof(DataGridColumnViewElement).IsAssignableFrom(item.Element.GetType()))
                    {
                        // Clearing empties the GeneratorInfo's list itself, so the ApplyProp call
                        // below applies nothing.
                        info.PropInfo.Clear();  // remove prop attribute
                        item = GenerateBuildDetailTypeView(parent, info.TargetType, name, info);
                    }
                }
                else if (!typeof(DataGridColumnViewElement).IsAssignableFrom(item.Element.GetType()))
                {
                    item = GenerateBuildListTypeView(parent, info.TargetType, name, info);
                    info.PropInfo.Clear();  // remove prop attribute
                }
            }
            else
            {
                // With no explicit control type, the parent decides: detail controls normally,
                // grid columns inside a DataGrid.
                if (parent == null || parent.ControlType != ViewControlType.DataGrid)
                {
                    item = GenerateBuildDetailTypeView(parent, info.TargetType, name, info);
                }
                else
                {
                    item = GenerateBuildListTypeView(parent, info.TargetType, name, info);
                }
            }
            ApplyProp(item, info);
            return item;
        }

        private ViewLayoutItem GenerateBuildDetailTypeView(ViewLayoutItem parent, Type t, string name, GeneratorInfo info)
        {
            ViewLayoutItem item;
            // bool and bool? become a CheckBox, DateTime and DateTime? a DatePicker, commands a
            // Button, and every other type a TextBox.
            if (t == typeof(bool) || t == typeof(bool?))
            {
                item = new ViewLayoutItem(parent, GenerateName(parent, name),
                                                ViewControlType.CheckBox, name, info);
            }
            else if (t == typeof(DateTime) || t == typeof(DateTime?))
            {
                item = new ViewLayoutItem(parent, GenerateName(parent, name),
                                                ViewControlType.DatePicker, name, info);
            }
            else if (typeof(ICommand).IsAssignableFrom(t))
            {
                item = new ViewLayoutItem(parent, GenerateName(parent, name),
                                                ViewControlType.Button, name, info);
            }
            else
            {
                item = new ViewLayoutItem(parent, GenerateName(parent, name),
                                                ViewControlType.TextBox, name, info);
                TextBoxViewControl ele = ((TextBoxViewControl)item.Element);
                ele.IsReadOnly = info.IsReadOnly;   // set element prop
                // For a nullable type such as int?, an empty text box is set to mean null.
                if (TypeUtil.IsNullable(t))
                    ele.IsEmptyAsNull = true;
            }

            return item;
        }

        private ViewLayoutItem GenerateBuildListTypeView(ViewLayoutItem parent, Type t, string name, GeneratorInfo info)
        {
            ViewLayoutItem item;
            // Inside a DataGrid only bool and bool? get a check box column; all other types,
            // DateTime included, get a text column.
            if (t == typeof(bool) || t == typeof(bool?))
            {
                item = new ViewLayoutItem(parent, GenerateName(parent, name),
                                                ViewControlType.DataGridCheckBoxColumn, name, info);
            }
            else
            {
                item = new ViewLayoutItem(parent, GenerateName(parent, name),
                                                ViewControlType.DataGridTextColumn, name, info);
            }

            return item;
        }

        /// <summary>
        /// Writes each ViewPropertyAttribute onto the item's element. A name that matches a public
        /// property of the element is set by reflection. A "Window." name is applied to
        /// WindowSettings on a root element. Any other name is stored as a string in
        /// AdditionalProperty. Window defaults from ViewMakerSettings are filled in last.
        /// </summary>
        private void ApplyProp(ViewLayoutItem item, GeneratorInfo info)
        {
            if (item.Element == null)
                return;
            Type type = item.Element.GetType();
            List<ViewPropertyAttribute> s = info.PropInfo;
            foreach (ViewPropertyAttribute prop in s)
            {
                var p = type.GetProperty(prop.Property);
                if (p != null)
                {
                    try
                    {
                        // A value of the wrong type makes SetValue throw. For example, the string
                        // "120" for a double? Width fails here and is retried as
                        // Convert.ChangeType("120", typeof(double)), which gives 120.0.
                        p.SetValue(item.Element, prop.Value, null);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            Type vt = TypeUtil.IsNullable(p.PropertyType) ? p.PropertyType.GetGenericArguments()[0] : p.PropertyType;
                            p.SetValue(item.Element, Convert.ChangeType(prop.Value, vt, null), null);
                        }
                        catch
                        {
                            // When the conversion also fails, the InvalidCastException carries the
                            // first exception as its inner exception.
                            throw new InvalidCastException("Unable to assign " + (prop.Value ?? "(null)") + " value to " + p.Name, ex);
                        }
                    }
                }
                else
                {
                    // "Window." names take effect only on the root element and are dropped
                    // elsewhere. The rest of the name selects a WindowSettings property, and an
                    // unknown name is ignored. The settings object is created on first use, and
                    // the value is converted to the property type, with enum names parsed.
                    if (prop.Property.StartsWith("Window."))
                    {
                        if (item.IsRootElement)
                        {
                            string propname = prop.Property.Substring("Window.".Length);
                            PropertyInfo winpropinfo = typeof(WindowSettings).GetProperty(propname);
                            if (winpropinfo != null)
                            {
                                if (item.Element.WindowSettings == null)
                                {
                                    item.Element.WindowSettings = new WindowSettings();
                                }
                                winpropinfo.SetValue(item.Element.WindowSettings, TypeUtil.GetValueWithEnumParse(prop.Value, winpropinfo.PropertyType), null);   //"Window.Width"
                            }
                        }
                    }
                    else
                    {
                        // A later attribute of the same name replaces the earlier one, so the
                        // property's value overrides its type's.
                        item.Element.AdditionalProperty[prop.Property] = prop.Value == null ? null : prop.Value.ToString();
                    }
                }
            }

            // These defaults run after the attributes and fill only values that are still unset,
            // so a "Window." attribute always takes precedence over ViewMakerSettings.
            if (item.IsRootElement)
            {
                double? fontSize = ViewMakerSettings.Instance.DefaultWindowFontSize;
                if (fontSize != null && (item.Element.WindowSettings == null || item.Element.WindowSettings.FontSize == null))
                {
                    if (item.Element.WindowSettings == null)
                    {
                        item.Element.WindowSettings = new WindowSettings();
                    }
                    item.Element.WindowSettings.FontSize = ViewMakerSettings.Instance.DefaultWindowFontSize;
                }
                if (!string.IsNullOrEmpty(ViewMakerSettings.Instance.DefaultWindowForeground)
                     && (item.Element.WindowSettings == null || string.IsNullOrEmpty(item.Element.WindowSettings.Foreground)))
                {
                    if (item.Element.WindowSettings == null)
                    {
                        item.Element.WindowSettings = new WindowSettings();
                    }
                    item.Element.WindowSettings.Foreground = ViewMakerSettings.Instance.DefaultWindowForeground;
                }
                if (!string.IsNullOrEmpty(ViewMakerSettings.Instance.DefaultWindowBackground)
                    && (item.Element.WindowSettings == null || string.IsNullOrEmpty(item.Element.WindowSettings.Background)))
                {
                    if (item.Element.WindowSettings == null)
                    {
                        item.Element.WindowSettings = new WindowSettings();
                    }
                    item.Element.WindowSettings.Background = ViewMakerSettings.Instance.DefaultWindowBackground;
                }
            }
        }

        /// <summary>
        /// A Browsable(false) on the property, or directly on its type (inherited attributes not
        /// searched), hides it. No attribute means browsable.
        /// </summary>
        private bool IsBrowsable(PropertyInfo prop)
        {
            BrowsableAttribute attr = prop.GetCustomAttributes(typeof(BrowsableAttribute), false).Cast<BrowsableAttribute>().FirstOrDefault();
            if (attr != null && attr.Browsable == false)
                return false;
            BrowsableAttribute attr2 = prop.PropertyType.GetCustomAttributes(typeof(BrowsableAttribute), false).Cast<BrowsableAttribute>().FirstOrDefault();
            if (attr2 != null && attr2.Browsable == false)
                return false;
            return true;
        }

        /// <summary>
        /// A reference-type property is expanded only when it opts in with Browsable(true), a
        /// ViewAttribute, a ViewPropertyAttribute or a DisplayAttribute on the property itself.
        /// </summary>
        private bool CanExpandProperty(ViewLayoutItem parent, PropertyInfo prop)
        {
            if (prop.GetCustomAttributes(typeof(BrowsableAttribute), false).Cast<BrowsableAttribute>().Any(x => x.Browsable == true))
                return true;
            if (prop.GetCustomAttributes(typeof(ViewAttribute), false).Cast<ViewAttribute>().Any())
                return true;
            if (prop.GetCustomAttributes(typeof(ViewPropertyAttribute), false).Cast<ViewPropertyAttribute>().Any())
                return true;
            if (prop.GetCustomAttributes(typeof(DisplayAttribute), false).Cast<DisplayAttribute>().Any())
                return true;
            return false;
        }

        /// <summary>
        /// Arrays and single-argument generic enumerables are unwrapped to their element type
        /// first. Public properties are then sorted by Display Order, with a missing attribute or
        /// Order counted as 0. For example, Order -1 comes first, unordered properties next, and
        /// Order 5 last. OrderBy is stable, so ties keep the order reflection returned.
        /// </summary>
        private List<PropertyInfo> GetProperties(Type type)
        {
            if (type.IsArray)
                type = type.GetElementType();
            type = IsGenericsList(type) ? type.GetGenericArguments()[0] : type;
            List<Tuple<int, PropertyInfo>> plist = new List<Tuple<int, PropertyInfo>>();
            foreach(var pi in type.GetProperties())
            {
                var attr = pi.GetCustomAttributes(typeof(DisplayAttribute), false).Cast<DisplayAttribute>().FirstOrDefault();
                plist.Add(new Tuple<int, PropertyInfo>(attr == null ? 0 : (attr.GetOrder() ?? 0), pi));
            }
            return plist.OrderBy(x => x.Item1).Select(x => x.Item2).ToList();
        }

        /// <summary>
        /// True for any generic type that implements IEnumerable and has exactly one type argument,
        /// such as List&lt;T&gt; or ObservableCollection&lt;T&gt;. Dictionary&lt;K,V&gt; has two
        /// type arguments and is excluded.
        /// </summary>
        private bool IsGenericsList(Type t)
        {
            if (t.IsGenericType == false)
                return false;
            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(t) == false)
                return false;
            if (t.GetGenericArguments().Length != 1)
                return false;
            return true;
        }
    }
}
