/*
 * String identifiers for view commands. They are static readonly rather than const, so they are
 * read at run time and cannot be used as switch case labels or attribute arguments.
 */
namespace ViewMaker.Core
{
    public static class ViewCommandId
    {
        public static readonly string BeginCommand = "BeginCommand";

        public static readonly string EndCommand = "EndCommand";

        public static readonly string Validate = "Validate";

        public static readonly string Show = "Show";

        public static readonly string ShowDialog = "ShowDialog";

        public static readonly string ShowMessage = "ShowMessage";

        public static readonly string Close = "Close";

        public static readonly string ShowOpenFile = "ShowOpenFile";

        public static readonly string ShowSaveFile = "ShowSaveFile";
    }
}
