/*
 * Builds the preview of a text data grid column as an sdk DataGridTextColumn element. It sets
 * IsReadOnly only when it is true, builds a binding expression from the bind path with an optional
 * StringFormat, and then applies the base name, header and width. The list it returns holds that
 * single element.
 */
using System;
using System.Collections.Generic;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// データグリッドテキストカラムのプレビューを提供するクラス
    /// </summary>
    public class DataGridTextColumnViewControl : DataGridColumnViewControl
    {
        /// <summary>
        /// The format is used only when a bind path exists. With the placeholder binding it is
        /// ignored.
        /// </summary>
        string _stringFormat;
        /// <summary>
        /// 文字列を整形書式を取得または設定します。
        /// </summary>
        public string StringFormat
        {
            get { return _stringFormat; }
            set { _stringFormat = value; }
        }

        bool _isReadOnly;
        /// <summary>
        /// 読み取り専用かどうかを取得または設定します。
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }

        /// <summary>
        /// DataGridTextColumnViewControlクラスの新しいインスタンスを初期化します。
        /// </summary>
        public DataGridTextColumnViewControl()
        {
            ControlType = ViewControlType.DataGridTextColumn;
            IsDataGridItem = true;
        }

        /// <summary>
        /// プレビューに必要なフレームワークを生成する
        /// </summary>
        /// <param name="parent">親ノード</param>
        /// <returns>子のUI配列</returns>
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> result = new List<XamlNode>();

            //<sdk:DataGridTextColumn Binding="{Binding ... }" />はコントロールテンプレートは不要。
            XamlNode col = parent.CreateElement("sdk", "http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "DataGridTextColumn");

            // The attribute is written only when the value is true, as "True", so a false value
            // leaves the column's default in place.
            if (IsReadOnly)
                col.SetAttribute("IsReadOnly", IsReadOnly.ToString());

            string bindText;
            // With no bind path, both the placeholder path and the format are skipped.
            if (!string.IsNullOrEmpty(Item.BindPath))
            {
                // For example, bind path "Price" with format "{0:N0}" gives "Price,
                // StringFormat={}{0:N0}". The {} escape keeps XAML from reading the leading brace
                // as a markup extension. Format "N0" gives "Price, StringFormat=N0".
                bindText = Item.BindPath;
                if (!string.IsNullOrEmpty(StringFormat))
                    bindText += ", StringFormat=" + (StringFormat.StartsWith("{") ? "{}" : "") + StringFormat;

                SetBindingAttribute(col, "Binding", bindText, Item.IsOneWay);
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
        /// <summary>
        /// テキストコントロールプロパティ名を提供するクラスです。
        /// </summary>
        public new class Properties : ViewControl.Properties
        {
            /// <summary>
            /// 文字列の整形書式を提供するプロパティ名を表します。このフィールドは定数です。
            /// </summary>
            public const string StringFormat = "StringFormat";

            /// <summary>
            /// 読み取り専用かどうかを提供するプロパティ名を表します。このフィールドは定数です。
            /// </summary>
            public const string IsReadOnly = "IsReadOnly";
        }
    }
}
