/* Stand-in for the display, for the tests: exports the user32 GetDC and ReleaseDC and the gdi32
   GetDeviceGammaRamp and SetDeviceGammaRamp that color_adj imports, over one stored
   3x256 gamma ramp (red, green, blue) that starts as the identity ramp (entry i is i*257).
   OpenDCs tells the tests how many DCs were got and not yet released. */
#include <string.h>

static unsigned short ramp[3][256];
static int ready;
static int open_dcs;

static void init_ramp(void)
{
    int channel, index;
    if (ready)
        return;
    for (channel = 0; channel < 3; channel++)
        for (index = 0; index < 256; index++)
            ramp[channel][index] = (unsigned short)(index * 257);
    ready = 1;
}

void *GetDC(void *hwnd)
{
    (void)hwnd;
    open_dcs++;
    return ramp;
}

int ReleaseDC(void *hwnd, void *hdc)
{
    (void)hwnd;
    (void)hdc;
    open_dcs--;
    return 1;
}

int OpenDCs(void)
{
    return open_dcs;
}

int GetDeviceGammaRamp(void *hdc, void *lpRamp)
{
    (void)hdc;
    init_ramp();
    memcpy(lpRamp, ramp, sizeof ramp);
    return 1;
}

int SetDeviceGammaRamp(void *hdc, const void *lpRamp)
{
    (void)hdc;
    init_ramp();
    memcpy(ramp, lpRamp, sizeof ramp);
    return 1;
}
