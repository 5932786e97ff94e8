// Stand-in for the Hardcodet.NotifyIcon.Wpf package (WPF tray icon), written for this project.
// NotificationMoreUC imports this namespace; the stand-in keeps its few Win32 calls here.
using System;
using System.Runtime.InteropServices;

namespace Hardcodet.Wpf.TaskbarNotification.Interop
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Brings the context menu's window to the front, so that it closes when the user clicks
        /// elsewhere.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Frees an icon handle made by Bitmap.GetHicon.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool DestroyIcon(IntPtr hIcon);
    }
}
