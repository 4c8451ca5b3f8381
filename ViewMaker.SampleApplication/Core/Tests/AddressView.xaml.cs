/*
 * Code-behind of the user control named by Address's View attribute.
 */
using System.Windows.Controls;

namespace ViewMaker.Core.Tests
{
    public partial class AddressView : UserControl
    {
        public AddressView()
        {
            InitializeComponent();
        }
    }
}
