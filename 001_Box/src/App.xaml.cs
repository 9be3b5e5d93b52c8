using System.Windows;

namespace Box
{
    public partial class App : Application
    {
    }
}
