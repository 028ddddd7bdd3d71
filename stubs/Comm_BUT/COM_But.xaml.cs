// Replaces the Comm_BUT window-button library: the caption buttons of a borderless window.
using System.Windows;
using System.Windows.Controls;

namespace Comm_BUT
{
    public partial class COM_But : UserControl
    {
        public COM_But()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Index 0 is close, 1 minimize, 2 maximize/restore.
        /// </summary>
        public void Set_But_On_Off(int index, bool on, Visibility visibility)
        {
            Button button = new Button[] { Close_But, Min_But, Max_But }[index];
            button.IsEnabled = on;
            button.Visibility = visibility;
        }

        private void Close_But_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        private void Min_But_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        private void Max_But_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }
    }
}
