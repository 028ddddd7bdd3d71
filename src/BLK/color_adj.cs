/*
 * Wraps Win32 color-management, display and gamma functions from mscms, gdi32 and user32 through
 * P/Invoke, with structs and enums laid out to match their native arguments. Beyond the
 * declarations, RGB packs three bytes into one color value. SetBlueHue reads the screen's current
 * gamma ramp, rewrites its blue curve and writes the ramp back, leaving red and green as they were
 * read. RAMP carries the three 256-entry curves through both gamma calls. ProfileFilename and
 * DISPLAY_DEVICE fill in their own size fields when constructed. The handle field hdc is static
 * and shared by every instance.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;

namespace BLK
{
    internal class color_adj
    {
        /// <summary>
        /// Values for the profile type, access, rendering intent and index arguments of the
        /// color-profile calls. ProfileFilename writes ProfileFilenameType into its type field.
        /// </summary>
        public const uint ProfileFilenameType = 1u;
        public const uint ProfileMembufferType = 2u;
        public const uint ProfileRead = 1u;
        public const uint ProfileReadWrite = 2u;
        public const uint IntentPerceptual = 0u;
        public const uint IntentRelativeColorimetric = 1u;
        public const uint IntentSaturation = 2u;
        public const uint IntentAbsoluteColorimetric = 3u;
        public const uint IndexDontCare = 0u;
        /// <summary>
        /// COLOR_DESKTOP names a system color element. The ICM values are the modes SetICMMode
        /// takes to switch image color management off or on, or to query it.
        /// </summary>
        private const int COLOR_DESKTOP = 1;
        private const int ICM_OFF = 1;
        private const int ICM_ON = 2;
        private const int ICM_QUERY = 3;

        /// <summary>
        /// Static, so a handle stored by SetBlueHue through one instance is visible to all.
        /// </summary>
        private static int hdc;
        /// <summary>
        /// A one-element list holding 1, the same value as COLOR_DESKTOP.
        /// </summary>
        private int[] aiElements = new int[] { 1 };
        private RAMP ramp = default(RAMP);

        [DllImport("user32.dll", EntryPoint = "SetSysColors")]
        public static extern bool SetSysColors(int cElements, int[] lpaElements, uint[] lpaRgbValues);

        [DllImport("mscms.dll", EntryPoint = "AssociateColorProfileWithDevice")]
        public static extern bool AssociateColorProfileWithDevice(string pMachineName, string pProfileName, string pDeviceName);

        [DllImport("mscms.dll", EntryPoint = "DisassociateColorProfileFromDevice")]
        public static extern bool DisassociateColorProfileFromDevice(string pMachineName, string pProfileName, string pDeviceName);

        [DllImport("mscms.dll", EntryPoint = "WcsAssociateColorProfileWithDevice")]
        public static extern bool WcsAssociateColorProfileWithDevice(WCS_PROFILE_MANAGEMENT_SCOPE scope, string pProfileName, string pDeviceName);

        /// <summary>
        /// With SetLastError set, the Win32 error code of a failed call can be read through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("mscms.dll", EntryPoint = "InstallColorProfile", SetLastError = true)]
        internal static extern bool InstallColorProfile(string pMachineName, string pProfileName);

        [DllImport("mscms.dll", EntryPoint = "SetStandardColorSpaceProfile")]
        public static extern bool SetStandardColorSpaceProfile(string pMachineName, uint dwProfileID, string pProfilename);

        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        internal static extern int GetLastError();

        [DllImport("mscms.dll", EntryPoint = "GetColorDirectory")]
        internal static extern bool GetColorDirectory(IntPtr pMachineName, StringBuilder pBuffer, ref uint pdwSize);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        private static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// The gamma calls take the ramp by reference, so the marshaler copies the three fixed
        /// 256-element arrays in and back out.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SetDeviceGammaRamp")]
        public static extern bool SetDeviceGammaRamp(IntPtr hDC, ref RAMP lpRamp);

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceGammaRamp")]
        public static extern int GetDeviceGammaRamp(IntPtr hDC, ref RAMP lpRamp);

        [DllImport("gdi32.dll", EntryPoint = "SetICMMode")]
        private static extern int SetICMMode(IntPtr hDC, int iEnableICM);

        [DllImport("gdi32.dll", EntryPoint = "SetICMProfile", SetLastError = true)]
        private static extern bool SetICMProfile(IntPtr hDC, string lpFileName);

        [DllImport("user32.dll", EntryPoint = "EnumDisplayDevices")]
        private static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        /// <summary>
        /// Bound to the wide entry point explicitly. profileName is an in-out buffer whose capacity
        /// the caller provides, with size passed by reference.
        /// </summary>
        [DllImport("mscms.dll", EntryPoint = "GetStandardColorSpaceProfileW", SetLastError = true)]
        private static extern bool GetStandardColorSpaceProfile(uint machineName, LogicalColorSpace profileID, [In, Out, MarshalAs(UnmanagedType.LPTStr)] StringBuilder profileName, ref uint size);

        /// <summary>
        /// The ProfileFilename class marshals as a pointer to its sequential layout through
        /// LPStruct.
        /// </summary>
        [DllImport("mscms.dll", EntryPoint = "OpenColorProfileW", SetLastError = true)]
        private static extern IntPtr OpenColorProfile([MarshalAs(UnmanagedType.LPStruct)] ProfileFilename profile, uint desiredAccess, FileShare shareMode, CreateDisposition creationMode);

        [DllImport("gdi32.dll", EntryPoint = "GetICMProfile")]
        private static extern bool GetICMProfile(IntPtr hDC, ref uint lpcbName, [Out] StringBuilder lpszFilename);

        [DllImport("user32.dll", EntryPoint = "GetDC")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("mscms.dll", EntryPoint = "WcsSetCalibrationManagementState")]
        private static extern bool WcsSetCalibrationManagementState(bool bIsEnabled);

        /// <summary>
        /// Produces blue, green and red from high to low byte: RGB(255, 128, 0) gives 0x000080FF,
        /// which is 33023.
        /// </summary>
        public uint RGB(byte byRed, byte byGreen, byte byBlue)
        {
            uint value = byBlue;
            value <<= 8;
            value += byGreen;
            value <<= 8;
            value += byRed;
            return value;
        }

        /// <summary>
        /// Each blue entry becomes index * (Pscent + 128), capped at 65535. With Pscent 0, entry
        /// 255 is 32640, about half of full scale. With Pscent 129 the slope is 257 and entry 255
        /// reaches exactly 65535, so larger values cap more of the upper entries.
        /// </summary>
        public void SetBlueHue(int Pscent)
        {
            // A screen handle is taken through Graphics and stored in the static hdc before
            // Graphics releases it. The gamma calls below use a separate DC from GetDC.
            Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
            hdc = graphics.GetHdc().ToInt32();
            graphics.ReleaseHdc();
            graphics.Dispose();
            RAMP gammaRamp = default(RAMP);
            // Each curve is sized to the 256 entries that RAMP's marshaling fixes, so
            // GetDeviceGammaRamp has full arrays to copy into.
            gammaRamp.Red = new ushort[256];
            gammaRamp.Green = new ushort[256];
            gammaRamp.Blue = new ushort[256];
            // Reading first keeps the current red and green curves, which are then written back
            // unchanged.
            IntPtr screenDC = GetDC(IntPtr.Zero);
            GetDeviceGammaRamp(screenDC, ref gammaRamp);
            // The loop starts at 1, so blue entry 0 keeps the value read from the device.
            for (int index = 1; index < 256; index++)
            {
                int level = index * (Pscent + 128);
                if (level > 65535)
                {
                    level = 65535;
                }
                gammaRamp.Blue[index] = (ushort)level;
            }
            // The ramp applies to the whole screen DC, and the DC from GetDC is released
            // afterwards.
            SetDeviceGammaRamp(screenDC, ref gammaRamp);
            ReleaseDC(IntPtr.Zero, screenDC);
        }

        /// <summary>
        /// As a class it marshals by pointer, and CharSet.Unicode makes profileData a UTF-16 string
        /// pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class ProfileFilename
        {
            public uint type;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string profileData;
            public uint dataSize;

            public ProfileFilename(string filename)
            {
                type = ProfileFilenameType;
                profileData = filename;
                // Byte size of the UTF-16 name plus its two-byte terminator: a 9-character name
                // gives 9 * 2 + 2 = 20.
                dataSize = (uint)(filename.Length * 2 + 2);
            }
        }

        /// <summary>
        /// The fixed-length string fields match the native character arrays.
        /// </summary>
        public struct DISPLAY_DEVICE
        {
            [MarshalAs(UnmanagedType.U4)]
            public int cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            [MarshalAs(UnmanagedType.U4)]
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;

            public DISPLAY_DEVICE(int flags)
            {
                // cb is zeroed first because a struct constructor must assign every field before
                // this can go to Marshal.SizeOf. cb then holds the marshaled size, which
                // EnumDisplayDevices expects there.
                cb = 0;
                StateFlags = flags;
                // Padding with spaces gives each string the full length of its fixed buffer.
                DeviceName = new string(' ', 32);
                DeviceString = new string(' ', 128);
                DeviceID = new string(' ', 128);
                DeviceKey = new string(' ', 128);
                cb = Marshal.SizeOf(this);
            }
        }

        public struct CMYKColor
        {
            public ushort cyan;
            public ushort magenta;
            public ushort yellow;
            public ushort black;
        }

        /// <summary>
        /// The low values select a mode, and the larger values are single-bit flags added to it.
        /// </summary>
        public enum ColorTransformMode : uint
        {
            ProofMode = 1u,
            NormalMode = 2u,
            BestMode = 3u,
            EnableGamutChecking = 65536u,
            UseRelativeColorimetric = 131072u,
            FastTranslate = 262144u,
            PreserveBlack = 1048576u,
            WCSAlways = 2097152u,
        }

        private enum ColorType : int
        {
            Gray = 1,
            RGB = 2,
            XYZ = 3,
            Yxy = 4,
            Lab = 5,
            _3_Channel = 6,
            CMYK = 7,
            _5_Channel = 8,
            _6_Channel = 9,
            _7_Channel = 10,
            _8_Channel = 11,
            Named = 12,
        }

        public enum CreateDisposition : uint
        {
            CreateNew = 1u,
            CreateAlways = 2u,
            OpenExisting = 3u,
            OpenAlways = 4u,
            TruncateExisting = 5u,
        }

        /// <summary>
        /// Each value is a single bit, so several can be tested together against StateFlags.
        /// </summary>
        [Flags]
        public enum DisplayDeviceStateFlags : int
        {
            AttachedToDesktop = 1,
            MultiDriver = 2,
            PrimaryDevice = 4,
            MirroringDriver = 8,
            VGACompatible = 16,
            Removable = 32,
            ModesPruned = 134217728,
            Remote = 67108864,
            Disconnect = 33554432,
        }

        /// <summary>
        /// Bit values that can be combined for the share mode of OpenColorProfile.
        /// </summary>
        public enum FileShare : uint
        {
            Read = 1u,
            Write = 2u,
            Delete = 4u,
        }

        public enum LogicalColorSpace : uint
        {
            CalibratedRGB = 0u,
            sRGB = 1934772034u,
            WindowsColorSpace = 1466527264u,
        }

        /// <summary>
        /// Three consecutive 256-entry ushort curves in red, green, blue order, as both gamma calls
        /// use them.
        /// </summary>
        public struct RAMP
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public ushort[] Red;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public ushort[] Green;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public ushort[] Blue;
        }

        /// <summary>
        /// pad fills the struct out to four ushort fields.
        /// </summary>
        public struct RGBColor
        {
            public ushort red;
            public ushort green;
            public ushort blue;
            public ushort pad;
        }

        /// <summary>
        /// Chooses whether WcsAssociateColorProfileWithDevice applies an association system-wide or
        /// to the current user.
        /// </summary>
        public enum WCS_PROFILE_MANAGEMENT_SCOPE : int
        {
            WCS_PROFILE_MANAGEMENT_SCOPE_SYSTEM_WIDE = 0,
            WCS_PROFILE_MANAGEMENT_SCOPE_CURRENT_USER = 1,
        }
    }
}
