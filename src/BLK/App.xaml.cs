using System.Windows;

namespace BLK
{
    public partial class App : Application
    {
    }
}
