/*
 * Asks the Windows Restart Manager which processes hold a file open, and separately kills
 * processes by name. WhoIsLocking opens a session under a fresh key, registers the one path, then
 * calls RmGetList twice: first with no buffer to learn how many entries there are, then with an
 * array of that size. The session is ended whichever way the method leaves. localProcessKill
 * writes each failed kill to the log file and carries on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using VpnClient.Utilitis;

namespace FileHandler
{
    /// <summary>
    /// Finds the processes that hold a file open (through the Windows Restart Manager) and
    /// kills processes by name, so that a locked file can be freed.
    /// </summary>
    public static class ProcessHandler
    {
        /// <summary>
        /// Restart Manager fills arrays of these structs, so the fields must stay in this order and
        /// layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RM_UNIQUE_PROCESS
        {
            public int dwProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct RM_PROCESS_INFO
        {
            public RM_UNIQUE_PROCESS Process;
            /// <summary>
            /// These fixed sizes set the size of each element; if they did not match, every element
            /// after the first would be read from the wrong offset.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string strAppName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string strServiceShortName;
            public int ApplicationType;
            public uint AppStatus;
            public uint TSSessionId;
            [MarshalAs(UnmanagedType.Bool)]
            public bool bRestartable;
        }

        /// <summary>
        /// RmGetList returns this when the array is too small. The first call passes a count of 0,
        /// so it gets this whenever any process holds the file.
        /// </summary>
        private const int ERROR_MORE_DATA = 234;

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmEndSession(uint pSessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps, ref uint lpdwRebootReasons);

        /// <summary>
        /// The processes that hold the file; an empty list when none does or the file cannot be
        /// asked about.
        /// </summary>
        public static List<Process> WhoIsLocking(string path)
        {
            var processes = new List<Process>();
            uint handle;
            // With a nonzero result there is no session, so the method returns before the try and
            // RmEndSession is never called on an unopened handle.
            if (RmStartSession(out handle, 0, Guid.NewGuid().ToString()) != 0)
            {
                return processes;
            }
            try
            {
                uint needed, count = 0, reasons = 0;
                if (RmRegisterResources(handle, 1, new[] { path }, 0, null, 0, null) != 0)
                {
                    return processes;
                }
                // A result of 0 here means no process holds the file, and the list stays empty.
                int result = RmGetList(handle, out needed, ref count, null, ref reasons);
                if (result == ERROR_MORE_DATA)
                {
                    var infos = new RM_PROCESS_INFO[needed];
                    // count goes in as the array size and comes back as the number of entries
                    // filled. If the list grows between the two calls, this call fails and the
                    // list stays empty.
                    count = needed;
                    if (RmGetList(handle, out needed, ref count, infos, ref reasons) == 0)
                    {
                        // The loop uses count rather than infos.Length, since the second call may
                        // have filled fewer entries.
                        for (int i = 0; i < count; i++)
                        {
                            try
                            {
                                processes.Add(Process.GetProcessById(infos[i].Process.dwProcessId));
                            }
                            catch (ArgumentException)
                            {
                                // The process has ended since the list was taken.
                            }
                        }
                    }
                }
            }
            finally
            {
                RmEndSession(handle);
            }
            return processes;
        }

        public static void localProcessKill(string processName)
        {
            // GetProcessesByName matches names without ".exe", and an unknown name gives an empty
            // array, so nothing is killed.
            foreach (var process in Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception ex)
                {
                    PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnInfoo.txt", "Eror: " + ex.Message);
                }
            }
        }
    }
}
