using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VpnClient.Utilitis;

namespace VpnClient.Utilities
{
    /// <summary>
    /// The OpenConnect protocol: runs the openconnect the user has installed (not the one bundled
    /// for Cisco). winIndex starts it with Connect and then polls OpenConnectIsConnected
    /// (Vpns.CheckOpenConnectIsConnected: once a second, up to 35 times); GetOutProcessor stops it.
    /// </summary>
    public static class OpenConnect
    {
        /// <summary>
        /// True while the openconnect started by Connect reports its tunnel up (the lines CiscoNew
        /// knows as success); false again when it fails or ends.
        /// </summary>
        public static bool OpenConnectIsConnected;

        private static readonly object Sync = new object();
        private static Process process;

        /// <summary>
        /// False when openconnect is not installed (openconnect.exe in Program Files\OpenConnect, as its
        /// installer puts it, or Program Files\OpenConnect-GUI) or cannot be started. Otherwise starts
        /// it for server, user name on the command line and password on its standard input, and gives
        /// true at once; how it goes shows in OpenConnectIsConnected. openconnect's default protocol
        /// (AnyConnect, also spoken by ocserv) is used. A failure line (see CiscoNew) stops it.
        /// </summary>
        public static Task<bool> Connect(string server, string user, string pass)
        {
            return Task.Run(() =>
            {
                string exePath = FindOpenConnect();
                if (exePath == null)
                {
                    PublicClass.Log("logVpnInfoo.txt", "OpenConnect is not installed");
                    return false;
                }
                GetOutProcessor();
                Process started;
                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo(exePath, "--user=\"" + user + "\" --passwd-on-stdin --non-inter \"" + server + "\"");
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    startInfo.RedirectStandardInput = true;
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                    startInfo.WorkingDirectory = Path.GetDirectoryName(exePath);
                    started = Process.Start(startInfo);
                    started.StandardInput.WriteLine(pass);
                    started.StandardInput.Close();
                }
                catch (Exception ex)
                {
                    PublicClass.Log("logVpnInfoo.txt", "OpenConnect could not start: " + ex.Message);
                    return false;
                }
                lock (Sync)
                {
                    process = started;
                    OpenConnectIsConnected = false;
                }
                ReadLines(started, started.StandardOutput);
                ReadLines(started, started.StandardError);
                Task.Factory.StartNew(() =>
                {
                    started.WaitForExit();
                    lock (Sync)
                    {
                        if (process == started)
                        {
                            process = null;
                            OpenConnectIsConnected = false;
                        }
                    }
                    PublicClass.Log("logVpnInfoo.txt", "OpenConnect ended");
                }, TaskCreationOptions.LongRunning);
                return true;
            });
        }

        /// <summary>
        /// Stops the openconnect Connect started, if it still runs.
        /// </summary>
        public static void GetOutProcessor()
        {
            Stop(null);
        }

        /// <summary>
        /// Stops the running openconnect; with only set, just when that one is still the running one.
        /// </summary>
        private static void Stop(Process only)
        {
            Process running;
            lock (Sync)
            {
                running = process;
                if (running == null || (only != null && running != only))
                {
                    return;
                }
                process = null;
                OpenConnectIsConnected = false;
            }
            try
            {
                if (!running.HasExited)
                {
                    running.Kill();
                }
                running.WaitForExit(5000);
            }
            catch (Exception ex)
            {
                PublicClass.Log("logVpnInfoo.txt", "OpenConnect stop: " + ex.Message);
            }
        }

        private static string FindOpenConnect()
        {
            string[] programFolders =
            {
                Environment.GetEnvironmentVariable("ProgramW6432"),
                Environment.GetEnvironmentVariable("ProgramFiles"),
                Environment.GetEnvironmentVariable("ProgramFiles(x86)")
            };
            foreach (string programFiles in programFolders.Where(f => !string.IsNullOrEmpty(f)))
            {
                foreach (string folder in new[] { "OpenConnect", "OpenConnect-GUI" })
                {
                    string exePath = Path.Combine(programFiles, folder, "openconnect.exe");
                    if (File.Exists(exePath))
                    {
                        return exePath;
                    }
                }
            }
            return null;
        }

        private static void ReadLines(Process started, StreamReader reader)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        bool failed = false;
                        lock (Sync)
                        {
                            if (process != started)
                            {
                                continue;
                            }
                            if (CiscoNew.ConnectedLines.Any(line.Contains))
                            {
                                OpenConnectIsConnected = true;
                            }
                            else if (CiscoNew.FailedLines.Any(line.Contains))
                            {
                                PublicClass.Log("logVpnInfoo.txt", "OpenConnect: " + line);
                                failed = true;
                            }
                        }
                        if (failed)
                        {
                            Stop(started);
                        }
                    }
                }
                catch (Exception ex)
                {
                    PublicClass.Log("logVpnInfoo.txt", "OpenConnect read: " + ex.Message);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
