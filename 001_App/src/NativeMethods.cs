/*
 * Brings an already running copy of this program to the front when another copy starts.
 * ShowPrevProcess finds processes with the same name as the current one and takes the first whose
 * id differs. It restores that process's main window to normal and makes it the foreground window,
 * using the user32 imports declared below.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace App
{
    /// <summary>
    /// アプリケーション固有Win32API
    /// </summary>
    public sealed class NativeMethods
    {
        /// <summary>
        /// 同一アプリケーションを起動されたときに処理を戻す
        /// </summary>
        public static void ShowPrevProcess()
        {
            Process currentProcess = Process.GetCurrentProcess();
            // Matching is by process name only, so any process with the same executable name
            // counts; the current process is in the array too and is skipped by its id.
            Process[] processes = Process.GetProcessesByName(currentProcess.ProcessName);
            int currentId = currentProcess.Id;

            foreach (Process process in processes)
            {
                if (process.Id != currentId)
                {
                    // 既存プロセスを表示状態にする
                    ShowWindow(process.MainWindowHandle, SW_NORMAL);

                    // 既存プロセスが所有するウィンドウをアクティブにする
                    SetForegroundWindow(process.MainWindowHandle);

                    // Stops after the first other instance, and if none is found the method does
                    // nothing.
                    break;
                }
            }
        }

        [DllImport("user32.dll")]
        internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        internal static extern int GetMenuItemCount(IntPtr hMenu);

        [DllImport("user32.dll")]
        internal static extern bool DrawMenuBar(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern bool RemoveMenu(IntPtr hMenu, Int32 uPosition, Int32 uFlags);

        #region 指定したウィンドウの表示状態を設定
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// 1 is the normal-show value, which restores a minimized or maximized window to its normal
        /// size and position.
        /// </summary>
        private const int SW_NORMAL = 1;
        #endregion

        #region ウィンドウをフォアグラウンドへ移動
        [DllImport("USER32.DLL", CharSet = CharSet.Auto)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        #endregion
    }
}
