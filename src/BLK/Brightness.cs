/*
 * Declares SetDeviceGammaRamp with a raw ramp pointer and caches a whole-screen device context
 * from a Graphics on a null window. The initialized flag makes InitializeClass fetch it once.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BLK
{
    public class Brightness
    {
        [DllImport("gdi32.dll", EntryPoint = "SetDeviceGammaRamp")]
        private static extern unsafe bool SetDeviceGammaRamp(int hdc, void* ramp);

        private static bool initialized = false;
        private static int hdc;

        private static void InitializeClass()
        {
            if (initialized)
            {
                return;
            }
            hdc = Graphics.FromHwnd(IntPtr.Zero).GetHdc().ToInt32();
            initialized = true;
        }
    }
}
