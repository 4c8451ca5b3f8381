/*
 * Plain data holder for a message dialog request: the title, the message text and the style to
 * display, plus a Result that receives the response.
 */
namespace ViewMaker.Core
{
    public class ShowMeesageViewCommandInfo
    {
        string _title;
        /// <summary>
        /// タイトルを取得または設定します。
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        string _message;
        /// <summary>
        /// メッセージを取得または設定します。
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        MessageBoxStyle _style;
        /// <summary>
        /// ダイアログのスタイルを取得または設定します。
        /// </summary>
        public MessageBoxStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// The nullable bool lets a third state, null, be stored besides true and false.
        /// </summary>
        bool? _result;
        /// <summary>
        /// ダイアログの応答を取得または設定します。
        /// </summary>
        public bool? Result
        {
            get { return _result; }
            set { _result = value; }
        }
    }
}
