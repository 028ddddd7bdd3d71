/*
 * Writes a known gamma ramp, calls SetBlueHue, then reads the ramp back. It checks that red, green
 * and blue entry 0 are unchanged, and that every other blue entry equals index times (pscent +
 * 128), capped at 65535. It also checks that the count returned by OpenDCs is the same after the
 * call as before it.
 */
using System;
using System.Runtime.InteropServices;
using BLK;
using Xunit;

namespace BLK.Tests
{
    public class ColorAdjTests
    {
        [DllImport("libdisplay.so")]
        private static extern int OpenDCs();

        private static color_adj.RAMP ReadRamp()
        {
            color_adj.RAMP ramp = new color_adj.RAMP();
            ramp.Red = new ushort[256];
            ramp.Green = new ushort[256];
            ramp.Blue = new ushort[256];
            color_adj.GetDeviceGammaRamp(IntPtr.Zero, ref ramp);
            return ramp;
        }

        // 120 and 20 are what MainWindow passes for 0% and 100%; over 129 the top entries cap.
        [Theory]
        [InlineData(120)]
        [InlineData(20)]
        [InlineData(200)]
        public void SetBlueHue_rewrites_only_the_blue_slope(int pscent)
        {
            color_adj.RAMP before = ReadRamp();
            // The formula gives 0 at index 0, so a distinct value is planted here to tell an
            // untouched entry from one SetBlueHue rewrote.
            before.Blue[0] = 1000;
            color_adj.SetDeviceGammaRamp(IntPtr.Zero, ref before);

            int openDCs = OpenDCs();

            new color_adj().SetBlueHue(pscent);

            Assert.Equal(openDCs, OpenDCs());

            color_adj.RAMP after = ReadRamp();
            Assert.Equal(before.Red, after.Red);
            Assert.Equal(before.Green, after.Green);
            Assert.Equal(before.Blue[0], after.Blue[0]);
            for (int index = 1; index < 256; index++)
            {
                // For example, pscent 20 gives a slope of 148, so entry 255 is 37740. With pscent
                // 200 the slope is 328, and entries from 200 up hit the cap, since 200 × 328 =
                // 65600.
                Assert.Equal(Math.Min(index * (pscent + 128), 65535), after.Blue[index]);
            }
        }
    }
}
