/*
 * A sequential-layout structure for WM_COPYDATA. lpData is marshalled as an ANSI string pointer,
 * and cbData gives its size in bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace DigiBook.Message
{
    /// <summary>
    /// COPYDATASTRUCT for WM_COPYDATA.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CustomMsg
    {
        public IntPtr dwData;
        public int cbData;
        [MarshalAs(UnmanagedType.LPStr)]
        public string lpData;
    }
}
