/*
 * Declares the user32 calls the app uses for window messaging and focus, plus two helpers. One
 * helper registers a window message from a formatted name, and the other tries to bring a window
 * to the front.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Cactus
{
    internal static class NativeMethods
    {
        [DllImport("user32")]
        internal static extern int RegisterWindowMessage(string message);

        [DllImport("user32")]
        internal static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32")]
        internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32")]
        internal static extern bool LockSetForegroundWindow(int uLockCode);

        [DllImport("user32")]
        internal static extern bool AllowSetForegroundWindow(int dwProcessId);

        [DllImport("user32")]
        internal static extern bool keybd_event(int vKey, int bScan, int dwFlags, int dwExtraInfo);

        internal const int HWND_BROADCAST = 0xffff;
        internal const int SW_SHOWNORMAL = 1;
        internal const int ASFW_ANY = -1;
        internal const int LSFW_LOCK = 1;
        internal const int LSFW_UNLOCK = 2;
        internal const int KEYEVENTF_KEYUP = 0x0002;
        internal const int VK_MENU = 0x12;

        /// <summary>
        /// Builds the message name with String.Format before registering it. RegisterWindowMessage
        /// returns the same id for the same name, so processes that build identical names get a
        /// shared message they can post to each other.
        /// </summary>
        internal static int RegisterWindowMessage(string format, params object[] args)
        {
            string message = String.Format(format, args);
            return RegisterWindowMessage(message);
        }

        internal static void ForceForeground(IntPtr handle)
        {
            // Simulate a key press
            LockSetForegroundWindow(LSFW_UNLOCK);
            // Unlocking and then allowing any process to set the foreground loosen the system's
            // focus rules before SetForegroundWindow runs.
            AllowSetForegroundWindow(ASFW_ANY);
            keybd_event(VK_MENU, 0xb8, KEYEVENTF_KEYUP, 0);
            SetForegroundWindow(handle);
            // All return values are ignored, so a failed step is silent, and the lock is turned on
            // at the end whatever its state was before.
            LockSetForegroundWindow(LSFW_LOCK);
        }
    }
}
