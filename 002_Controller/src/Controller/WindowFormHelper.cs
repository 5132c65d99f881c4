/*
 * Static helpers that change the native Win32 style bits of a WPF window through user32 calls,
 * reading the current style first so the other bits are kept.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Common
{
    /// <summary>
    /// WPF 窗体样式：去掉最小化按钮、去掉图标 (Win32 窗口样式)
    /// </summary>
    public static class WindowFormHelper
    {
        const int GWL_STYLE = -16, GWL_EXSTYLE = -20, WS_MINIMIZEBOX = 0x20000, WS_EX_DLGMODALFRAME = 0x1;
        const uint SWP_NOSIZE = 0x1, SWP_NOMOVE = 0x2, SWP_NOZORDER = 0x4, SWP_FRAMECHANGED = 0x20;

        [DllImport("user32.dll")] static extern int GetWindowLong(IntPtr hwnd, int index);
        [DllImport("user32.dll")] static extern int SetWindowLong(IntPtr hwnd, int index, int value);
        [DllImport("user32.dll")] static extern bool SetWindowPos(IntPtr hwnd, IntPtr after, int x, int y, int cx, int cy, uint flags);

        public static void DisableMinimize(Window window)
        {
            // EnsureHandle creates the native window if needed, so this works before the window is
            // shown.
            IntPtr h = new WindowInteropHelper(window).EnsureHandle();
            SetWindowLong(h, GWL_STYLE, GetWindowLong(h, GWL_STYLE) & ~WS_MINIMIZEBOX);
        }

        public static void RemoveIcon(Window window)
        {
            IntPtr h = new WindowInteropHelper(window).EnsureHandle();
            SetWindowLong(h, GWL_EXSTYLE, GetWindowLong(h, GWL_EXSTYLE) | WS_EX_DLGMODALFRAME);
            // Windows applies frame style changes only when the frame is recalculated;
            // SWP_FRAMECHANGED forces that, while NOMOVE, NOSIZE and NOZORDER make the zero
            // position and size arguments ignored.
            SetWindowPos(h, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }
    }
}
