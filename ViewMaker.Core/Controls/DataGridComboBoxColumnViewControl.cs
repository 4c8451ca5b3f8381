/*
 * Builds the preview of a combo box data grid column as an sdk DataGridTemplateColumn with a
 * display template and an editing template. Each template is a DataTemplate holding a ComboBox.
 * The ComboBox gets its list from ItemsSource, and its selection is bound to the item's bind path
 * through either SelectedValue or SelectedItem. ItemsSource, SelectedValuePath and
 * DisplayMemberPath are edited as combo boxes. Their choices come from ItemsSourceList and from
 * SelectedValueList, which is derived from ItemsSource.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// データグリッドコンボボックスカラムのプレビューを提供するクラス
    /// </summary>
    public class DataGridComboBoxColumnViewControl : DataGridColumnViewControl
    {
        /// <summary>
        /// A ComboBox style whose template is replaced by an sdk Label that cannot be hit-tested
        /// and wraps a ContentPresenter. {0} is a format slot in the Label's attribute position.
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
        /// プレビューするリスト要素のバインドパスを取得または設定します。
        /// </summary>
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "ItemsSourceList")]
        public string ItemsSource
        {
            // The setter notifies SelectedValueList as well, because that list is computed from
            // ItemsSource. Without the second notification, editors bound to it would keep showing
            // paths under the old source.
            get { return _itemSource; }
            set
            {
                _itemSource = value;
                OnPropertyChanged("ItemsSource");
                OnPropertyChanged("SelectedValueList");
            }
        }

        string _selectedValuePath;
        /// <summary>
        /// 選択された値を保持する要素のバインドパスを取得または設定します。
        /// </summary>
        [ViewProperty("ItemsSource", "SelectedValueList")]
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        public string SelectedValuePath
        {
            // Unlike ItemsSource, this setter raises no change notification.
            get { return _selectedValuePath; }
            set { _selectedValuePath = value; }
        }

        string _displayMemberPath;
        /// <summary>
        /// 表示するデータへのパスを取得または設定します。
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "SelectedValueList")]
        public string DisplayMemberPath
        {
            // The ViewProperty attributes feed this editor from SelectedValueList, so the choices
            // are paths under the chosen ItemsSource. The setter raises no notification.
            get { return _displayMemberPath; }
            set { _displayMemberPath = value; }
        }

        /// <summary>
        /// データテーブルの一覧を取得します。
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public ObservableCollection<string> ItemsSourceList
        {
            get
            {
                // Returns the item's BindablePathList itself rather than a copy.
                return Item.BindablePathList;
            }
        }

        /// <summary>
        /// データテーブルの内容の一覧を取得します。
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public ObservableCollection<string> SelectedValueList
        {
            get
            {
                // Returns null while no source is chosen. An empty string is not null, so "" is
                // still passed on to CreateChildBindablePath.
                if (ItemsSource == null)
                    return null;
                else
                    return Item.CreateChildBindablePath(ItemsSource);
            }
        }

        /// <summary>
        /// DataGridComboBoxColumnViewControlクラスの新しいインスタンスを初期化します。
        /// </summary>
        public DataGridComboBoxColumnViewControl()
        {
            // Sets the control type and marks the instance as a data grid item.
            ControlType = ViewControlType.DataGridComboBoxColumn;
            IsDataGridItem = true;
        }

        /// <summary>
        /// プレビューに必要なフレームワークを生成する
        /// </summary>
        /// <param name="parent">親ノード</param>
        /// <returns>子のUI配列</returns>
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            // The display template is always read-only. The editing template is read-only only
            // when the item is one-way.
            List<XamlNode> result = new List<XamlNode>();

            //<sdk:DataGridTemplateColumn />で囲む
            XamlNode col = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "DataGridTemplateColumn");

            //sdk:DataGridTemplateColumn.CellTemplateの出力
            AddGridComboBoxStyle(col, "DataGridTemplateColumn.CellTemplate", true);
            //CellEditTemplateが不要だと、クリックはできるものの、CellEditingTemplate未設定で文字列を入力できてしまうため不正な入力となる
            AddGridComboBoxStyle(col, "DataGridTemplateColumn.CellEditingTemplate", Item.IsOneWay);

            ApplyBaseProperty(col);

            result.Add(col);

            return result;
        }

        /// <summary>
        /// DataGridに必要なコンボボックスと、ラベルのコントロールテンプレートを設定する
        /// </summary>
        /// <param name="col">カラムのノード</param>
        private void AddGridComboBoxStyle(XamlNode col, string type, bool isReadOnly)
        {
            // Creates the property element named by type, such as
            // DataGridTemplateColumn.CellTemplate, and appends it to the column before filling it.
            XamlNode gridStyle = col.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", type);
            col.AppendChild(gridStyle);
            XamlNode template = gridStyle.AddElement("DataTemplate");

            //ComboBoxの設定
            XamlNode comboBox = template.AddElement("ComboBox");
            // The list binding is always passed true as its one-way flag, whatever isReadOnly is.
            SetBindingAttribute(comboBox, "ItemsSource", ItemsSource, true);
            if (isReadOnly)
            {
                //IsEnabledProperty=Falseにすると、選択したアイテムの中身がセルにセットされない。
                comboBox.SetAttribute("IsTabStop", "False");
            }

            // With no bind path, the ComboBox gets only its list. No selection binding and no
            // DisplayMemberPath are written.
            if (!string.IsNullOrEmpty(Item.BindPath))
            {
                // This is a null check, so an empty SelectedValuePath still takes this branch. For
                // example, SelectedValuePath "Id" with bind path "CategoryId" writes
                // SelectedValuePath="Id" and binds SelectedValue to CategoryId. With a null
                // SelectedValuePath, SelectedItem is bound to CategoryId instead.
                if (SelectedValuePath != null)
                {
                    comboBox.SetAttribute("SelectedValuePath", SelectedValuePath);
                    SetBindingAttribute(comboBox, "SelectedValue", Item.BindPath, isReadOnly);
                }
                else
                {
                    SetBindingAttribute(comboBox, "SelectedItem", Item.BindPath, isReadOnly);
                }

                // DisplayMemberPath is also checked only against null, and it is written only
                // inside the bind-path branch.
                if (DisplayMemberPath != null)
                    comboBox.SetAttribute("DisplayMemberPath", DisplayMemberPath);
            }
        }
        /// <summary>
        /// コンボボックスソースのプロパティ名定数を提供するクラスです。
        /// </summary>
        public new class Properties : ViewControl.Properties
        {
            /// <summary>
            /// データソースを提供するプロパティ名を表します。このフィールドは定数です。
            /// </summary>
            public const string ItemsSource = "ItemsSource";

            /// <summary>
            /// 値を抽出するプロパティ名を表します。このフィールドは定数です。
            /// </summary>
            public const string SelectedValuePath = "SelectedValuePath";

            /// <summary>
            /// 表示データを抽出するプロパティ名を表します。このフィールドは定数です。
            /// </summary>
            public const string DisplayMemberPath = "DisplayMemberPath";

        }
    }
}
