/*
 * Names of view-level commands, passed as strings to ExecuteViewCommand the way DataEditViewModel
 * sends Close.
 */
namespace ViewMaker.Core
{
	public static class ViewCommands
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
