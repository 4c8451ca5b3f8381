/*
 * Builds the XAML preview node for a check-box data grid column. CreateXaml makes one sdk
 * DataGridCheckBoxColumn element, binds it to the item's bind path or to a placeholder path, and
 * then lets the base class add the name, header and width.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// データグリッドチェックボックスカラムのプレビューを提供するクラス
    /// </summary>
    public class DataGridCheckBoxColumnViewControl : DataGridColumnViewControl
    {
        /// <summary>
        /// DataGridCheckBoxColumnViewControlクラスの新しいインスタンスを初期化します。
        /// </summary>
        public DataGridCheckBoxColumnViewControl()
        {
            // Sets the control type and marks the instance as a data grid item.
            ControlType = ViewControlType.DataGridCheckBoxColumn;
            IsDataGridItem = true;
        }

        /// <summary>
        /// プレビューに必要なフレームワークを生成する
        /// </summary>
        /// <param name="parent">親ノード</param>
        /// <returns>子のUI配列</returns>
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            // The returned list holds exactly one node, the column element. The method does not
            // append that element here.
            List<XamlNode> result = new List<XamlNode>();

            //<sdk:DataGridCheckBoxColumn Binding="{Binding ... }" />はコントロールテンプレートは不要。
            XamlNode col = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "DataGridCheckBoxColumn");

            if (!string.IsNullOrEmpty(Item.BindPath))
            {
                // Item.IsOneWay is passed through unchanged as the binding's one-way flag.
                SetBindingAttribute(col, "Binding", Item.BindPath, Item.IsOneWay);
            }
            else
            {
                //設定がなければバインドが必須な以上ダミーを挿入。
                SetBindingAttribute(col, "Binding", "__dummy__", Item.IsOneWay);
            }

            ApplyBaseProperty(col);

            result.Add(col);

            return result;
        }
    }
}
