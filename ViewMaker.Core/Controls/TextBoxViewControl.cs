/*
 * Emits a TextBox, starting from the nodes that base.CreateXaml returns. The TextBox node is
 * configured from the read-only, multiline, format, empty-as-null, alignment and command settings,
 * then appended last. Settings left at their defaults add no attributes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using ViewMaker.Core.ViewModels;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// TextBoxのViewElement
    /// </summary>
    public class TextBoxViewControl : HeaderViewControl
    {

        /// <summary>
        /// プロパティの名称
        ///
        /// [NOTE]
        /// プロパティの設定画面・プロパティ設定値の適用で使用する
        /// プロパティは適用可能なプロパティのみを書くようにする
        /// </summary>
        new public class Properties : HeaderViewControl.Properties
        {
            public const string StringFormat = "StringFormat";
            public const string IsReadOnly = "IsReadOnly";
            public const string IsMultiline = "IsMultiline";
            public const string IsEmptyAsNull = "IsEmptyAsNull";
            public const string TextAlignment = "TextAlignment";
            public const string LostFocusCommand = "LostFocusCommand";
            public const string EnterKeyCommand = "EnterKeyCommand";
        }
        /// <summary>
        /// StringFormat(書式設定)用のプロパティ
        /// </summary>
        public string StringFormat { get; set; }

        /// <summary>
        /// IsReadOnly 行うかどうか
        /// </summary>
        [DefaultValue(false)]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// IsMultiline 複数行入力か(改行がはいるか)
        /// </summary>
        [DefaultValue(false)]
        public bool IsMultiline { get; set; }

        /// <summary>
        /// IsEmptyAsNull 空文字とnullを同じに扱うか
        /// </summary>
        [DefaultValue(false)]
        public bool IsEmptyAsNull { get; set; }

        /// <summary>
        /// 文字列配置
        /// </summary>
        [Display(Name = "Text Align", Description = "Text Alignment", GroupName = "Layout")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "HorizontalAlignmentList")]
        public LayoutHorizontalAlignment? TextAlignment { get; set; }


        /// <summary>
        /// ビヘイバのバインドするPropertyの名称
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [Display(GroupName = "Command")]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [ViewProperty("IsEditable", true)]
        public string LostFocusCommand { get; set; }

        /// <summary>
        /// ビヘイバのバインドするPropertyの名称
        /// </summary>
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [Display(GroupName = "Command")]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        public string EnterKeyCommand { get; set; }

        /// <summary>
        /// 基本コンストラクタ
        /// </summary>
        public TextBoxViewControl()
        {
            ControlType = ViewControlType.TextBox;
        }

        /// <summary>
        /// ViewElementの種類によってXamlNodeを生成するメソッドを上書きするためのメソッド．
        /// </summary>
        /// <param name="parent"></param>
        /// <returns>親ViewElementのXamlNode</returns>
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> list = base.CreateXaml(parent);

            XamlNode box = parent.CreateElement("TextBox");


            // IsReadOnly is written only when true, so its text is always "True".
            if (this.IsReadOnly)
            {
                box.SetAttribute("IsReadOnly", this.IsReadOnly.ToString());
            }

            // Multiline turns on three things together: wrapping, Enter for new lines, and an
            // automatic vertical scroll bar.
            if (this.IsMultiline)
            {
                box.SetAttribute("TextWrapping", "Wrap");
                box.SetAttribute("AcceptsReturn", "True");
                box.SetAttribute("VerticalScrollBarVisibility", "Auto");
            }

            // Without a bind path the TextBox gets no Text binding, so StringFormat and
            // IsEmptyAsNull have no effect.
            if (!string.IsNullOrEmpty(this.Item.BindPath))
            {
                string bindPath = this.Item.BindPath;
                if (!string.IsNullOrEmpty(this.StringFormat))
                {
                    // Extra binding options are appended to the path text. For example, path
                    // "Price" with a format becomes "Price, StringFormat=" followed by what
                    // GetStringFormat returns, and SetBindingAttribute receives the combined
                    // string.
                    bindPath = bindPath + ", StringFormat=" + GetStringFormat(this.StringFormat);
                }
                
                if (this.IsEmptyAsNull)
                {
                    // TargetNullValue='' makes a null source value show as an empty box. With a
                    // format as well, the text reads "Price, StringFormat=...,
                    // TargetNullValue=''".
                    bindPath = bindPath + ", TargetNullValue=''";
                }

                SetBindingAttribute(box, "Text", bindPath, this.Item.IsOneWay);
            }
            if (TextAlignment != null)
            {
               // The enum member name is written as the attribute value.
               box.SetAttribute("TextAlignment", TextAlignment.ToString());
            }

            // Each named command attaches its own behavior: one for losing focus and one for the
            // Enter key.
            if(!string.IsNullOrEmpty(LostFocusCommand))
            {
                AddBehavior(box, "LostFocusBehavior", LostFocusCommand);
            }

            if(!string.IsNullOrEmpty(EnterKeyCommand))
            {
                AddBehavior(box, "EnterKeyBehavior", EnterKeyCommand);
            }
            
            // Base properties are applied after all TextBox-specific attributes.
            ApplyBaseProperty(box);

            list.Add(box);
            
            return list;
        }
  
    }
}
