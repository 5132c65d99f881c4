/*
 * 模拟按键 (AutoScale.Common.KeyboardSendGroup.KeyboardSend): presses and releases a key through user32 keybd_event,
 * e.g. the Windows key that opens the Start menu (menu M066 when the desktop is already running).
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AutoScale.Common
{
    public class KeyboardSendGroup
    {
        public static class KeyboardSend
        {
            [DllImport("user32.dll")]
            private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

            private const uint KEYEVENTF_EXTENDEDKEY = 0x1, KEYEVENTF_KEYUP = 0x2;

            public static void KeyDown(Keys vKey)
            {
                keybd_event((byte)vKey, 0, KEYEVENTF_EXTENDEDKEY, 0);
            }

            public static void KeyUp(Keys vKey)
            {
                keybd_event((byte)vKey, 0, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);
            }
        }
    }
}
