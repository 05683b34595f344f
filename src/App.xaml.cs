using System.Windows;

namespace WpfApplication1
{
    public partial class App : Application
    {
    }
}
