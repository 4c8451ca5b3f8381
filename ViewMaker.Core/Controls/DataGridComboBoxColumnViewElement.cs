/*
 * Describes a DataGrid column that shows and edits a bound value through a combo box. CreateXaml
 * emits an sdk:DataGridTemplateColumn holding two ComboBox-based templates, one for display and
 * one for editing. AddGridComboBoxStyle fills each template from ItemsSource, SelectedValuePath,
 * DisplayMemberPath and the item's bind path. ItemsSourceList and SelectedValueList feed the
 * settings screen's combo boxes: the first offers the item's bindable paths, the second the child
 * paths under the chosen ItemsSource.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    ///   DataGridのControl
    /// </summary>
    public class DataGridComboBoxColumnViewElement : DataGridColumnViewElement
    {
        /// <summary>
        /// Grid内ComboBox表示用の定数
        /// ComboBoxに対して，ControlTemplateを適用する
        /// </summary>
        const string controlTemplateResource = @"
    <Style TargetType=""ComboBox"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
        xmlns:sdk=""http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk"">
        <Setter Property=""Template"">
            <Setter.Value>
                <ControlTemplate TargetType=""ComboBox"">
                    <sdk:Label IsHitTestVisible=""False"" {0}>
                        <ContentPresenter></ContentPresenter>
                    </sdk:Label>
                </ControlTemplate>
            </Setter.Value>
        </Setter>
    </Style>";


        string _itemSource;
        /// <summary>
        /// ItemsSource
        /// </summary>
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "ItemsSourceList")]
        public string ItemsSource
        {
            get
            {
                return _itemSource;
            }
            set
            {
                _itemSource = value;
                OnPropertyChanged(Properties.ItemsSource);
                // SelectedValueList is computed from ItemsSource, so listeners must also be told
                // that it changed.
                OnPropertyChanged("SelectedValueList");
            }
        }

        /// <summary>
        /// SelectedValuePath
        /// </summary>
        [ViewProperty("ItemsSource", "SelectedValueList")]
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        public string SelectedValuePath { get; set; }

        /// <summary>
        /// DisplayMemberPath
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "SelectedValueList")]
        public string DisplayMemberPath { get; set; }

        /// <summary>
        /// ItemsSourceからBindだけ抜き出したリスト
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public ObservableCollection<string> ItemsSourceList
        {
            get
            {
                // These are the candidates for ItemsSource in the settings screen: the paths the
                // owning item can bind to.
                return this.Item.BindablePathList;
            }
        }

        [XmlIgnore()]
        [Browsable(false)]
        public ObservableCollection<string> SelectedValueList
        {
            get
            {
                // Without an ItemsSource there are no child paths to offer, so the list is null
                // rather than empty.
                if (ItemsSource == null)
                {
                    return null;
                }

                // These are the paths beneath the chosen source, offered as choices for
                // SelectedValuePath and DisplayMemberPath.
                return this.Item.CreateChildBindablePath(this.ItemsSource);
            }
        }


        /// <summary>
        /// プロパティの名称
        ///
        /// [NOTE]
        /// プロパティの設定画面・プロパティ設定値の適用で使用する
        /// プロパティは適用可能なプロパティのみを書くようにする
        /// </summary>
        new public class Properties : DataGridColumnViewElement.Properties
        {
            public const string ItemsSource = "ItemsSource";
            public const string SelectedValuePath = "SelectedValuePath";
            public const string DisplayMemberPath = "DisplayMemberPath";
        }

        /// <summary>
        /// DataGridのコンボボックスのControl
        /// 最初に生成されたときに処理したいプロパティを設定する
        /// </summary>
        public DataGridComboBoxColumnViewElement()
        {
            ControlType = ViewControlType.DataGridComboBoxColumn;
        }

        /// <summary>
        ///   ViewElementの種類によってXamlNodeを生成するメソッドを上書きするためのメソッド．
        /// </summary>
        /// <param name="parent"></param>
        /// <returns>親ViewElementのXamlNode</returns>
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> list = new List<XamlNode>();

            // The column itself is a template column; the ComboBox lives inside its cell
            // templates.
            XamlNode col = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "DataGridTemplateColumn");

            // 表示用と編集用のテンプレート
            AddGridComboBoxStyle(col, "DataGridTemplateColumn.CellTemplate", false, !ViewLayoutBuilder.GetControl<DataGridViewControl>(this.Item.Parent).IsReadOnly);
            // The display template from the previous call takes no tab stop and accepts clicks
            // only when the owning grid is not read-only. That flag is read from the parent item's
            // control as a DataGridViewControl. The editing template is always a tab stop and
            // always clickable.
            AddGridComboBoxStyle(col, "DataGridTemplateColumn.CellEditingTemplate", true, true);

            // 基本プロパティ
            ApplyBaseProperty(col);

            list.Add(col);
            return list;
        }

        /// <summary>
        /// セルのテンプレートにComboBoxを追加する
        /// </summary>
        void AddGridComboBoxStyle(XamlNode col, string type, bool isTabStop, bool isHitTestVisible)
        {
            // type names the template slot, such as DataGridTemplateColumn.CellTemplate. The slot
            // node is attached to the column, then a DataTemplate and a ComboBox are nested
            // beneath it.
            XamlNode cellTemplate = col.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", type);
            col.AppendChild(cellTemplate);
            XamlNode dataTemplate = cellTemplate.AddElement("DataTemplate");
            XamlNode comboBox = dataTemplate.AddElement("ComboBox");
            // Items are always bound with the one-way flag set, whatever the item's IsOneWay says.
            SetBindingAttribute(comboBox, Properties.ItemsSource, ItemsSource, true);

            if (!isTabStop)
            {
                comboBox.SetAttribute("IsTabStop", "False");
            }

            if (!isHitTestVisible)
            {
                comboBox.SetAttribute("IsHitTestVisible", "False");
            }

            // The column's own IsReadOnly disables the ComboBox in both templates, on top of the
            // tab-stop and hit-test settings.
            if (this.IsReadOnly)
            {
                comboBox.SetAttribute("IsEnabled", "False");
            }

            // With no bind path the ComboBox gets its items but no selection binding.
            if (!string.IsNullOrEmpty(this.Item.BindPath))
            {
                // With SelectedValuePath set, the bound value is the chosen item's member at that
                // path (SelectedValue); without it, the whole item is bound through SelectedItem.
                // DisplayMemberPath is written only in the SelectedValuePath case.
                if (this.SelectedValuePath != null)
                {
                    SetBindingAttribute(comboBox, "SelectedValue", this.Item.BindPath, this.Item.IsOneWay);
                    comboBox.SetAttribute("SelectedValuePath", this.SelectedValuePath);

                    if (this.DisplayMemberPath != null)
                    {
                        comboBox.SetAttribute("DisplayMemberPath", this.DisplayMemberPath);
                    }
                }
                else
                {
                    SetBindingAttribute(comboBox, "SelectedItem", this.Item.BindPath, this.Item.IsOneWay);
                }
            }
        }
    }
}
