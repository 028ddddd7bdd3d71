/*
 * Holds the theme a window draws with: foreground and background brushes, the file names of the
 * title, icon and description pictures, and a callback slot for updating the interface. Get_Color
 * reads two integers from the 32-bit registry view under HKLM. One selects the background and the
 * other selects an accent color with its matching picture set. doGetImageSourceFromResource loads
 * a named resource from an assembly, so picture names read after Get_Color follow the registry
 * choice.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace BLK
{
    public class Comm_UI
    {
        /// <summary>
        /// Callback shape that takes an object and an int and returns an int; Upd_UI holds one
        /// instance.
        /// </summary>
        public delegate int GUIUpdateDelegate(object x, int Sel);

        /// <summary>
        /// Both brushes are null until Get_Color runs. On a first call, Foreground_Brush stays null
        /// if the stored color index is outside 0 to 3.
        /// </summary>
        public Brush Foreground_Brush;
        public Brush Background_Brush;
        public GUIUpdateDelegate Upd_UI;

        // The blue set until Get_Color reads the theme, so that the pictures exist without it.
        public string Title_Pic = "Title_B.png";
        public string icon_Pic = "23 Night shift B.ico";
        public string Desp_pic = "EYE B.png";

        public ImageSource doGetImageSourceFromResource(string psAssemblyName, string psResourceName)
        {
            // Builds an application pack URI of the form assembly;component/resource, so the
            // resource must be compiled into that assembly.
            Uri uri = new Uri("pack://application:,,,/" + psAssemblyName + ";component/" + psResourceName, UriKind.RelativeOrAbsolute);
            return BitmapFrame.Create(uri);
        }

        public void Get_Color()
        {
            Color blue = Color.FromArgb(255, 0, 110, 255);
            Color red = Color.FromArgb(255, 255, 0, 0);
            Color green = Color.FromArgb(255, 0, 200, 0);
            Color orange = Color.FromArgb(255, 255, 100, 0);
            Color white = Color.FromArgb(255, 255, 255, 255);
            Color dark = Color.FromArgb(255, 30, 30, 50);
            RegistryKey key = null;
            try
            {
                // Registry32 selects the 32-bit view, so on 64-bit Windows the read goes to the
                // WOW6432Node branch.
                key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // If the subkey is absent, OpenSubKey returns null, GetValue below throws, and
                // control lands in the catch.
                key = key.OpenSubKey("SOFTWARE\\GIGABYTE\\AppCenter");
                // Missing values default to color 0 and background 1. A value stored as anything
                // other than a DWORD makes the cast throw, which also ends in the catch.
                int colorIndex = (int)key.GetValue("Color", 0);
                int backgroundMode = (int)key.GetValue("BG", 1);
                // Only 0 selects the dark background; any other number, including the default 1,
                // gives white.
                if (backgroundMode == 0)
                {
                    Background_Brush = new SolidColorBrush(dark);
                }
                else
                {
                    Background_Brush = new SolidColorBrush(white);
                }
                // Indexes 0 to 3 pick blue, orange, green and red with the B, O, G and R picture
                // sets. Any other value matches no case and leaves the foreground brush and the
                // picture names as they were.
                switch (colorIndex)
                {
                    case 0:
                        Foreground_Brush = new SolidColorBrush(blue);
                        Title_Pic = "Title_B.png";
                        icon_Pic = "23 Night shift B.ico";
                        Desp_pic = "EYE B.png";
                        break;
                    case 1:
                        Foreground_Brush = new SolidColorBrush(orange);
                        Title_Pic = "Title_O.png";
                        icon_Pic = "23 Night shift O.ico";
                        Desp_pic = "EYE O.png";
                        break;
                    case 2:
                        Foreground_Brush = new SolidColorBrush(green);
                        Title_Pic = "Title_G.png";
                        icon_Pic = "23 Night shift G.ico";
                        Desp_pic = "EYE G.png";
                        break;
                    case 3:
                        Foreground_Brush = new SolidColorBrush(red);
                        Title_Pic = "Title_R.png";
                        icon_Pic = "23 Night shift R.ico";
                        Desp_pic = "EYE R.png";
                        break;
                }
            }
            catch (Exception)
            {
                // Fallback is blue on white. The picture names keep whatever they held before: the
                // blue set, unless an earlier read chose another.
                Foreground_Brush = new SolidColorBrush(blue);
                Background_Brush = new SolidColorBrush(white);
            }
            finally
            {
                // Closes the subkey on the error path too. The base key is the predefined HKLM
                // handle, which RegistryKey does not own, so nothing is lost by reassigning it.
                if (key != null)
                {
                    key.Close();
                }
            }
        }
    }
}
