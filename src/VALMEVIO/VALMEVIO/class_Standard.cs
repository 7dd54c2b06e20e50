/*
 * Holds a shared CRLF constant and wraps user32 calls. One call brings a named process's main
 * window to the front, restoring it first if it is minimised; the other simulates pressing and
 * releasing F5.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace VALMEVIO
{
    /// <summary>
    /// 定数
    /// </summary>
    public static class class_Standard_Const
    {
        public const string CRLF = "\r\n";
    }

    /// <summary>
    /// Win32 API (user32) によるウィンドウ・キー操作
    /// </summary>
    public static class class_Standard_Win32API
    {
        private const int SW_RESTORE = 9;
        private const byte VK_F5 = 0x74;
        private const uint KEYEVENTF_KEYUP = 0x0002;

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// 指定した名前のプロセスのメインウィンドウを元のサイズに戻して前面に出す
        /// </summary>
        public static bool fn_ShowWindow_Activate1(string str_ProcessName)
        {
            // Only the first process with that name is used; GetProcessesByName expects the name
            // without its ".exe" extension.
            Process process = Process.GetProcessesByName(str_ProcessName).FirstOrDefault();
            if (process == null) return false;
            IntPtr hWnd = process.MainWindowHandle;
            // A minimised window is restored before activation so it appears at its normal size.
            if (IsIconic(hWnd)) ShowWindow(hWnd, SW_RESTORE);
            // Returns SetForegroundWindow's result; false also covers the case where no process
            // was found.
            return SetForegroundWindow(hWnd);
        }

        /// <summary>
        /// デスクトップで F5 (最新の情報に更新) を押す
        /// </summary>
        public static void fn_Desktop_PressKey_F5()
        {
            // A key-down then a key-up event go to whichever window has focus; without the key-up
            // the key would stay logically pressed.
            keybd_event(VK_F5, 0, 0, UIntPtr.Zero);
            keybd_event(VK_F5, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
        }
    }
}
