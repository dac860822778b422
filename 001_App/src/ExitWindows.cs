/*
 * Restarts or shuts down the machine by forcing the exit through the user32 ExitWindowsEx call,
 * after an optional delay. Reboot and Shutdown follow the same steps. First they sleep. Then, on
 * NT-family systems, they enable the shutdown privilege on the current process token through the
 * nested NativeMethods.AdjustToken. Finally they request the exit with the force flag. The
 * privilege step must come before the exit request, and any failing native step surfaces as a
 * Win32Exception carrying the last Win32 error code.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace App
{
    /// <summary>
    /// ユーザーログアウト系処理
    /// </summary>
    public class ExitWindows
    {
        #region 公開フィールド
        /// <summary>再起動</summary>
        public static void Reboot(int wait = 0)
        {
            // wait is in seconds, so wait = 5 sleeps 5000 ms and 0 returns at once. A negative
            // wait gives a negative timeout, which Thread.Sleep rejects with
            // ArgumentOutOfRangeException.
            Thread.Sleep(wait * 1000);
            // Only the NT family has process tokens whose privileges can be adjusted; on other
            // platforms the exit is requested directly.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                NativeMethods.AdjustToken();
            }
            // EWX_FORCE is OR-ed in so that running applications are closed without being asked;
            // the reason argument is passed as 0.
            if (!NativeMethods.ExitWindowsEx(NativeMethods.ExitWindows.EWX_REBOOT | NativeMethods.ExitWindows.EWX_FORCE, 0))
            {
                // The last error is read straight after the call, which works because the import
                // declares SetLastError = true.
                throw new Win32Exception(Marshal.GetLastWin32Error(), "再起動に失敗しました。");
            }
        }
        /// <summary>シャットダウン</summary>
        public static void Shutdown(int wait = 0)
        {
            Thread.Sleep(wait * 1000);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                NativeMethods.AdjustToken();
            }
            if (!NativeMethods.ExitWindowsEx(NativeMethods.ExitWindows.EWX_SHUTDOWN | NativeMethods.ExitWindows.EWX_FORCE, 0))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "シャットダウンに失敗しました。");
            }
        }
        #endregion

        /// <summary>
        /// Win32API
        /// </summary>
        internal sealed class NativeMethods
        {
            #region Win32 API列挙体
            /// <summary>
            /// ExitWindowsExに指定可能な値
            /// </summary>
            public enum ExitWindows
            {
                /// <summary>
                /// ログオフ
                /// </summary>
                EWX_LOGOFF = 0x00,
                /// <summary>
                /// シャットダウン
                /// </summary>
                EWX_SHUTDOWN = 0x01,
                /// <summary>
                /// 再起動
                /// </summary>
                EWX_REBOOT = 0x02,
                /// <summary>
                /// 電源オフ
                /// </summary>
                EWX_POWEROFF = 0x08,
                /// <summary>
                /// 再起動
                /// </summary>
                EWX_RESTARTAPPS = 0x40,
                /// <summary>
                /// 強制終了
                /// </summary>
                EWX_FORCE = 0x04,
                /// <summary>
                /// 応答無アプリケーションの強制終了
                /// </summary>
                EWX_FORCEIFHUNG = 0x10,
            }
            #endregion

            #region extern宣言
            /// <summary>
            /// ユーザーのログオフ，シャットダウンまたはコンピュータの再起動
            /// </summary>
            /// <remarks>
            /// 既存の可能性があるが調べるのが面倒なので自前で用意
            /// </remarks>
            [DllImport("user32.dll", SetLastError = true)]
            public static extern bool ExitWindowsEx(ExitWindows uFlags, int dwReason);
            /// <summary>
            /// GetCurrentProcess returns a pseudo-handle that needs no closing; only the token
            /// opened from it is closed later.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = true)]
            private static extern IntPtr GetCurrentProcess();
            [DllImport("advapi32.dll", SetLastError = true)]
            private static extern bool OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, ref IntPtr TokenHandle);
            [DllImport("kernel32.dll", SetLastError= true)]
            private static extern bool CloseHandle(IntPtr hHandle);
            [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            private static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, ref long lpLuid);

            [DllImport("advapi32.dll", SetLastError = true)]
            private static extern bool AdjustTokenPrivileges(
                IntPtr TokenHandle,
                bool DisableAllPrivileges,
                ref TOKEN_PRIVILEGES NewState,
                int BufferLength,
                IntPtr PreviousState,
                IntPtr ReturnLength
                );

            /// <summary>
            /// Pack = 1 with a single long Luid matches a native TOKEN_PRIVILEGES holding exactly
            /// one privilege entry: 4-byte count, 8-byte LUID and 4-byte attributes, 16 bytes with
            /// no padding.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            private struct TOKEN_PRIVILEGES
            {
                public int PrivilegeCount;
                public long Luid;
                public int Attributes;
            }
            #endregion

            /// <summary>
            /// 特権トークンを取得
            /// </summary>
            public static void AdjustToken()
            {
                const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
                const int TOKEN_QUERY = 0x00000008;
                const int SE_PRIVILEGE_ENABLED = 0x00000002;

                // The token is opened with just the adjust-privileges and query rights, and
                // SE_PRIVILEGE_ENABLED is the attribute that switches the privilege on.
                var hProcess = GetCurrentProcess();
                var hToken = IntPtr.Zero;
                // On failure no handle was opened, so the method throws before entering the try
                // whose finally closes it.
                if (!OpenProcessToken(hProcess, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref hToken))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "OpenProcessToken に失敗しました。");
                }

                try
                {
                    TOKEN_PRIVILEGES tp = new TOKEN_PRIVILEGES
                    {
                        Attributes = SE_PRIVILEGE_ENABLED,
                        PrivilegeCount = 1
                    };

                    // With a null system name the LUID is looked up on the local machine and
                    // written straight into tp.Luid.
                    if (!LookupPrivilegeValue(null, "SeShutdownPrivilege", ref tp.Luid))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error(), "LookupPrivilegeValue に失敗しました。");
                    }
                    // DisableAllPrivileges is false, so only the one entry in tp changes;
                    // BufferLength 0 and null pointers skip returning the previous state.
                    if (!AdjustTokenPrivileges(hToken, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error(), "AdjustTokenPrivileges に失敗しました。");
                    }

                    // A true result does not prove the privilege was granted, because the call can
                    // succeed while assigning none of the requested privileges and report that
                    // only through the last error. The code checks that error against 1300, the
                    // case its message describes.
                    int error = Marshal.GetLastWin32Error();
                    if (error == 1300)
                    {
                        throw new Win32Exception(error, "SeShutdownPrivilege を有効化できませんでした。");
                    }
                }
                finally
                {
                    // Runs on every path, including the throws above, so the token handle is
                    // released even when enabling fails.
                    if (hToken != IntPtr.Zero)
                    {
                        CloseHandle(hToken);
                    }
                }
            }
        }
    }
}
