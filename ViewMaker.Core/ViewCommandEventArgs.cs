using System;

namespace ViewMaker.Core
{
    /// <summary>
    /// ViewCommand event arguments.
    /// </summary>
    public class ViewCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Source command.
        /// コマンド情報。ViewCommands内で定義されているコマンドの情報が入る
        /// </summary>
        public string Command
        {
            // Compared by equality against the ViewCommands constants by the command helper.
            get;
            set;
        }
        /// <summary>
        /// Command parameter.
        /// コマンドに付加情報があればこれを使用する
        /// </summary>
        public object Parameter
        {
            // Its type depends on the command, for example ValidateViewCommandInfo for Validate.
            get;
            set;
        }
    }
}
