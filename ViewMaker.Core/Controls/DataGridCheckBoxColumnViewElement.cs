/*
 * Emits the XAML for one DataGrid check-box column. CreateXaml builds a single
 * sdk:DataGridCheckBoxColumn node and binds it to the item's path. It writes IsThreeState only
 * when that value was set, then applies the shared base properties. The nested Properties class
 * lists the property names the settings screen may apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    ///   DataGridで使用できるチェックボックスのViewElement
    /// </summary>
    public class DataGridCheckBoxColumnViewElement : DataGridColumnViewElement
    {
        /// <summary>
        /// IsThreeState
        /// </summary>
        public Nullable<bool> IsThreeState { get; set; }

        /// <summary>
        /// プロパティの名称
        ///
        /// [NOTE]
        /// プロパティの設定画面・プロパティ設定値の適用で使用する
        /// プロパティは適用可能なプロパティのみを書くようにする
        /// </summary>
        new public class Properties : DataGridColumnViewElement.Properties
        {
            public const string IsThreeState = "IsThreeState";
        }        

        public DataGridCheckBoxColumnViewElement()
        {
            ControlType = ViewControlType.DataGridCheckBoxColumn;
        }

        /// <summary>
        /// ViewElementの種類によってXamlNodeを生成するメソッドを上書きするためのメソッド．
        /// </summary>
        /// <param name="parent"></param>
        /// <returns>親ViewElementのXamlNode</returns>
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            // This list starts empty, unlike controls that start from base.CreateXaml, and it ends
            // holding only the column node.
            List<XamlNode> list = new List<XamlNode>();
            XamlNode col = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "DataGridCheckBoxColumn");

            // A Binding attribute is written in both branches and only its path differs, so the
            // column always carries one.
            if(!string.IsNullOrEmpty(Item.BindPath))
            {
                SetBindingAttribute(col, "Binding", Item.BindPath, Item.IsOneWay);
            }
            else
            {
                // 設定しなくては描画されない
                SetBindingAttribute(col, "Binding", "__dummy__", Item.IsOneWay);
            }

            // Null means unset and leaves the attribute out; otherwise the nullable's ToString
            // gives "True" or "False".
            if(IsThreeState != null)
            {
                col.SetAttribute("IsThreeState", IsThreeState.ToString());
            }

            // 基本プロパティ
            ApplyBaseProperty(col);

            list.Add(col);
            return list;
        }

    }
}
