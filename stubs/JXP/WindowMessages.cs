// Stand-in for the in-house JXP.Utilities library: posts a message to a top-level window found
// by its title, through user32 (Windows only).
using System;
using System.Runtime.InteropServices;

namespace JXP.Utilities
{
    public static class WindowMessages
    {
        [DllImport("User32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("User32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public static void SendMessage2WinByName(int msg, string winName)
        {
            IntPtr hWnd = FindWindow(null, winName);
            if (hWnd != IntPtr.Zero)
            {
                SendMessage(hWnd, msg, IntPtr.Zero, IntPtr.Zero);
            }
        }
    }
}
