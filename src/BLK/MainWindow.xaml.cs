/*
 * Main window of the BLK program: a slider sets a percentage level that goes to color_adj, and the
 * colors and images are reloaded from Comm_UI whenever a watched registry key changes. On load,
 * other BLK processes are ended, the UI is filled in, the 0% level is pushed, and the registry
 * monitor starts. A registry change calls Upd_UI, which is UI_Fun, and that reruns Ini_UI through
 * Adapter.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Comm_BUT;
using WinInterop = System.Windows.Interop;

using System.Security.Principal;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Windows.Threading;

namespace BLK
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        Comm_UI CommUI_OBJ = new Comm_UI();

        RegistryUtils.RegistryMonitor Reg_Obj;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void BL_Slider_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void BL_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates, so a slider value of 5.57 gives 55.7 and shows as 55%.
            int BLvalue = (int)(BL_Slider.Value * 10.0);
            BL_Label.Content = BLvalue.ToString() + "%";
            // The value passed on is 120 minus the percent, so 0% sends 120 and 100% sends 20.
            int BLBIOS = 120 - BLvalue;

            // A new color_adj is made on every value change.
            color_adj color_obj = new color_adj();
            color_obj.SetBlueHue(BLBIOS);
        }

        private void BL_Slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
          
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Every other process named BLK is ended, so only this newest instance keeps running.
            Kill_Self();

            // Upd_UI must be set before the monitor starts, because the change handler calls it.
            CommUI_OBJ.Upd_UI = new Comm_UI.GUIUpdateDelegate(UI_Fun);
            Ini_UI();
            // The slider already stands at 0, so no ValueChanged comes on its own; the handler is
            // called to push the 0% level on start-up, matching the labels.
            BL_Slider_ValueChanged(BL_Slider, null);

            C_But.Set_But_On_Off(2, false, Visibility.Hidden);

            // Read access holds the notify right that the monitor needs, so an ordinary user can
            // open the key too. If the key is missing, rKey is null and no monitoring starts, so
            // Reg_Obj stays null.
            Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Gigabyte\AppCenter",
                                                                                                                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree,
                                                                                                                    System.Security.AccessControl.RegistryRights.ReadKey);

            if (rKey != null)
            {
                Reg_Obj = new RegistryUtils.RegistryMonitor(rKey);
                Reg_Obj.RegChanged += new EventHandler(Reg_Obj_RegChanged);
                Reg_Obj.Start();
            }
        }

        /// <summary>
        /// The Id check keeps the running process from ending itself.
        /// </summary>
        void Kill_Self()
        {
            Process[] processList = Process.GetProcessesByName("BLK");
            foreach (Process theprocess in processList)
            {
                if (theprocess.Id != Process.GetCurrentProcess().Id)
                {
                    theprocess.Kill();
                }
            }
        }

        void Ini_UI()
        {
            // Get_Color fills the brushes and picture names read below, so it must run first.
            Adapter.Initialize();
            CommUI_OBJ.Get_Color();
            //set_button
            Col_Sel.Foreground = CommUI_OBJ.Foreground_Brush;
            Col_Sel.Background = CommUI_OBJ.Background_Brush;

            Title_PIC.Source = CommUI_OBJ.doGetImageSourceFromResource("BLK", "Images\\" + CommUI_OBJ.Title_Pic);
            Desp_img.Source = CommUI_OBJ.doGetImageSourceFromResource("BLK", "Images\\" + CommUI_OBJ.Desp_pic);

            Icon = CommUI_OBJ.doGetImageSourceFromResource("BLK", "Images\\" + CommUI_OBJ.icon_Pic);
       }

        /// <summary>
        /// The arguments are ignored and the result is always 0. Ini_UI is handed to Adapter.Invoke
        /// rather than called directly.
        /// </summary>
        public int UI_Fun(object x, int sel)
        {
            Adapter.Invoke(new SendOrPostCallback(obj =>
            {
                Ini_UI();
            }), null);

            return 0;
        }

        private void Reg_Obj_RegChanged(object sender, EventArgs e)
        {
            // The chain is Upd_UI, then UI_Fun, then Ini_UI, which reloads the colors and images.
            CommUI_OBJ.Upd_UI(null, 0);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // When the key was missing, Reg_Obj is null. The exception this raises is caught
                // below, so closing goes on.
                if (Reg_Obj.IsMonitoring)
                {
                    // A fresh delegate still removes the handler, because delegates compare equal
                    // by target and method.
                    Reg_Obj.RegChanged -= new EventHandler(Reg_Obj_RegChanged);
                    Reg_Obj.Stop();
                }
            }
            catch (Exception)
            {
            }

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // This fires ValueChanged only if the value was not already 0, which sends the 0%
            // level again.
            BL_Slider.Value = 0.0;
        }
    }
}
