using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace ViewMaker.Core.Silverlight {
    internal static class SilverlightUtil {
        public static Brush GetColor(string colorString) {
            // The colour string is parsed by the XAML parser itself, so named colours and hex
            // forms work. A string containing a quote or invalid markup makes XamlReader.Parse
            // throw.
            var contentControl = (ContentControl)XamlReader.Parse(string.Format("<ContentControl Background=\"{0}\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" />",colorString));
            return contentControl.Background;
        }
    }
}
