using System.Windows;

namespace ViewMaker.SampleApplication
{
    public partial class App : Application
    {
    }
}
