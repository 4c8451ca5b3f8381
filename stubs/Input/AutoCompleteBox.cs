// Stand-in for the Silverlight Toolkit's AutoCompleteBox, in an assembly of its name so that the
// markup's input prefix finds it: an editable WPF ComboBox.
namespace System.Windows.Controls
{
    /// <summary>
    /// How typed text narrows the list; the stand-in only lists the whole ItemsSource.
    /// </summary>
    public enum AutoCompleteFilterMode
    {
        None,
    }

    /// <summary>
    /// The Toolkit's AutoCompleteBox: an editable WPF ComboBox, which lists its whole ItemsSource
    /// unnarrowed by typed text, as MinimumPrefixLength 0 and FilterMode None ask.
    /// </summary>
    public class AutoCompleteBox : ComboBox
    {
        public AutoCompleteBox()
        {
            IsEditable = true;
        }

        public int MinimumPrefixLength { get; set; }

        public AutoCompleteFilterMode FilterMode { get; set; }
    }
}
