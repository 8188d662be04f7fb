using System;
using System.Runtime.InteropServices;

namespace CalviTo.native.win
{
    /// <summary>
    /// Raises or lowers the system volume by one step. On Windows the volume application command
    /// goes to the given window; elsewhere the step goes to the mixer stand-in (stubs/SystemMixer).
    /// </summary>
    public static class VolumeControl
    {
        private const int WM_APPCOMMAND = 0x319;
        private const int APPCOMMAND_VOLUME_DOWN = 9;
        private const int APPCOMMAND_VOLUME_UP = 10;

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessageW(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        public static void VolUp(IntPtr handle)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SendMessageW(handle, WM_APPCOMMAND, handle, (IntPtr)(APPCOMMAND_VOLUME_UP << 16));
            else
                SystemMixer.Mixer.StepUp();
        }

        public static void VolDown(IntPtr handle)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SendMessageW(handle, WM_APPCOMMAND, handle, (IntPtr)(APPCOMMAND_VOLUME_DOWN << 16));
            else
                SystemMixer.Mixer.StepDown();
        }
    }
}
