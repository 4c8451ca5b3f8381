namespace ViewMaker.Core
{
    /// <summary>
    /// Carries a message box request to the view and the user's answer back.
    /// </summary>
    public class ShowMessageViewCommandInfo
    {
        /// <summary>
        /// Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// メッセージボックスのスタイル
        /// </summary>
        public MessageBoxStyle Style { get; set; }

        /// <summary>
        /// 結果
        /// </summary>
        public bool? Result { get; set; }
    }
}
