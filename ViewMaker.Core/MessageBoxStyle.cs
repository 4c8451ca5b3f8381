/*
 * Button sets a message box can offer: OK alone, or OK and Cancel.
 */
namespace ViewMaker.Core
{
    public enum MessageBoxStyle
    {
        Ok,
        OkCancel,
    }
}
