using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using VpnClient.Utilitis;

namespace VpnClient.Utilities
{
    /// <summary>
    /// Runs openvpn.exe for the OpenVPN protocols and tells how the tunnel goes.
    /// onStatusChanged gets exactly the strings Vpns.OpenVpnNew_onStatusChanged compares with:
    /// "Connected", "Failed to connect", "OpenVPN process killed" (openvpn ended by itself) and
    /// "Disconnected" (after Disconnect). onConnectionChanged gets true when the tunnel comes up and
    /// false when a tunnel that was up goes down.
    /// Statuses always come after Connect or Disconnect has returned (winIndex reads vpnPower right
    /// after the call). When the call is made on the UI thread they are posted back to it, in order,
    /// since the handlers change the windows; otherwise they are raised on the wrapper's own threads.
    /// Only one openvpn runs at a time. It is kept in static fields, so any instance stops it.
    /// </summary>
    public class OpenVPNNew
    {
        // Lines openvpn prints once the tunnel is up. "Initialization Sequence Completed With
        // Errors" (some routes failed) contains it too; the tunnel is up then as well.
        private static readonly string[] ConnectedLines =
        {
            "Initialization Sequence Completed"
        };

        // Lines after which openvpn does not come up. openvpn is stopped and "Failed to connect"
        // is reported.
        private static readonly string[] FailedLines =
        {
            "AUTH_FAILED",                                                  // user or password refused; Vpns then shows the authentication dialog
            "There are no TAP-Windows",                                     // no TAP adapter; Vpns then shows the driver dialog
            "All TAP-Windows adapters on this system are currently in use",
            "Options error",                                                // config or command line not accepted
            "Exiting due to fatal error"
        };

        private static readonly object Sync = new object();
        private static Run current;

        private readonly string openvpnExePath;

        public event ConnectionStatusChanged onStatusChanged;
        public event ConnectionChangedEvent onConnectionChanged;

        public OpenVPNNew(string openvpnExePath)
        {
            this.openvpnExePath = openvpnExePath;
        }

        /// <summary>
        /// Writes user and pass to authFile (a relative name is put in the config's folder), empties
        /// the log and starts openvpn with the config and that file. Everything openvpn prints is
        /// written to logPath, where Vpns looks for "There are no TAP-Windows" and "AUTH_FAILED"
        /// (the log is emptied on each start, as openvpn's own --log does). An openvpn started
        /// before is stopped first, without statuses.
        /// </summary>
        public void Connect(string user, string pass, string configPath, string logPath, string authFile)
        {
            // The lock is held until Connect returns; the threads that report take it first, so
            // nothing is reported before the call has returned.
            lock (Sync)
            {
                Stop(current);
                Run run = new Run(this, logPath, SynchronizationContext.Current as DispatcherSynchronizationContext);
                current = run;
                try
                {
                    string authPath = Path.IsPathRooted(authFile) ? authFile : Path.Combine(Path.GetDirectoryName(configPath) ?? "", authFile);
                    OpenVpn.WriteUserPass(user, pass, authPath);
                    run.ResetLog();

                    string arguments = "--config " + Quote(configPath) + " --auth-user-pass " + Quote(authPath);
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        // openvpn exits cleanly (routes and DNS put back) when this event is set;
                        // Disconnect sets it before falling back to killing the process.
                        string exitEventName = "VpnClientOpenVpnExit" + Guid.NewGuid().ToString("N");
                        run.ExitEvent = new EventWaitHandle(false, EventResetMode.ManualReset, exitEventName);
                        arguments += " --service " + exitEventName + " 0";
                    }

                    ProcessStartInfo startInfo = new ProcessStartInfo(openvpnExePath, arguments);
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                    string folder = Path.GetDirectoryName(openvpnExePath);
                    if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                    {
                        startInfo.WorkingDirectory = folder;
                    }
                    run.Process = Process.Start(startInfo);
                    PublicClass.Log("logVpnInfoo.txt", "OpenVPNNew started " + openvpnExePath);
                }
                catch (Exception ex)
                {
                    // Reported as "Failed to connect" by Watch.
                    PublicClass.Log("logVpnInfoo.txt", "OpenVPNNew could not start: " + ex.Message);
                }
                Task.Factory.StartNew(() => Watch(run), TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// Stops the openvpn that Connect started, whichever instance started it, and then reports
        /// "Disconnected" (also when nothing was running, so the window never waits for nothing).
        /// </summary>
        public void Disconnect()
        {
            SynchronizationContext context = SynchronizationContext.Current as DispatcherSynchronizationContext;
            Run run;
            bool wasConnected;
            lock (Sync)
            {
                run = current;
                current = null;
                wasConnected = run != null && run.Connected && !run.Failed;
                if (run != null)
                {
                    run.Stopping = true;
                }
                OpenVpn.openVPnIsConnect = false;
            }
            Task.Run(() =>
            {
                Stop(run);
                Report(context, "Disconnected", wasConnected ? false : (bool?)null);
            });
        }

        private static void Watch(Run run)
        {
            lock (Sync)
            {
                // Connect has returned.
            }
            if (run.Process == null)
            {
                lock (Sync)
                {
                    if (current == run)
                    {
                        current = null;
                    }
                    if (run.Stopping)
                    {
                        return;
                    }
                    run.Failed = true;
                }
                run.Owner.Report(run.Context, "Failed to connect", null);
                return;
            }

            Thread output = ReadLines(run, run.Process.StandardOutput);
            Thread error = ReadLines(run, run.Process.StandardError);
            run.Process.WaitForExit();
            // Lines still in the pipes are handled before the end is judged.
            output.Join(2000);
            error.Join(2000);
            if (run.ExitEvent != null)
            {
                run.ExitEvent.Dispose();
            }

            string status = null;
            bool? connectionChanged = null;
            lock (Sync)
            {
                if (current == run)
                {
                    current = null;
                    OpenVpn.openVPnIsConnect = false;
                }
                // After a Disconnect or a failure line the status has been given already.
                if (!run.Stopping && !run.Failed)
                {
                    status = "OpenVPN process killed";
                    connectionChanged = run.Connected ? false : (bool?)null;
                }
            }
            PublicClass.Log("logVpnInfoo.txt", "OpenVPNNew openvpn ended");
            if (status != null)
            {
                run.Owner.Report(run.Context, status, connectionChanged);
            }
        }

        private static Thread ReadLines(Run run, StreamReader reader)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        OnLine(run, line);
                    }
                }
                catch (Exception ex)
                {
                    PublicClass.Log("logVpnInfoo.txt", "OpenVPNNew read: " + ex.Message);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        private static void OnLine(Run run, string line)
        {
            run.WriteLog(line);
            string status = null;
            bool? connectionChanged = null;
            lock (Sync)
            {
                if (run.Stopping || run.Failed)
                {
                    return;
                }
                if (!run.Connected && ConnectedLines.Any(line.Contains))
                {
                    run.Connected = true;
                    status = "Connected";
                    connectionChanged = true;
                    if (current == run)
                    {
                        OpenVpn.openVPnIsConnect = true;
                    }
                }
                else if (FailedLines.Any(line.Contains))
                {
                    run.Failed = true;
                    status = "Failed to connect";
                    connectionChanged = run.Connected ? false : (bool?)null;
                    if (current == run)
                    {
                        OpenVpn.openVPnIsConnect = false;
                    }
                }
            }
            if (status == null)
            {
                return;
            }
            if (run.Failed)
            {
                // openvpn may keep retrying; it is stopped on another thread so that this one goes
                // on reading its output meanwhile.
                Task.Run(() => Stop(run));
            }
            run.Owner.Report(run.Context, status, connectionChanged);
        }

        /// <summary>
        /// Ends a run without reporting: through openvpn's exit event where there is one, otherwise
        /// (or when it does not end within 3 s) by killing the process.
        /// </summary>
        private static void Stop(Run run)
        {
            if (run == null)
            {
                return;
            }
            lock (Sync)
            {
                run.Stopping = true;
            }
            if (run.Process == null)
            {
                return;
            }
            try
            {
                if (!run.Process.HasExited && run.ExitEvent != null)
                {
                    run.ExitEvent.Set();
                    run.Process.WaitForExit(3000);
                }
                if (!run.Process.HasExited)
                {
                    run.Process.Kill();
                }
                run.Process.WaitForExit(5000);
            }
            catch (Exception ex)
            {
                // The process ended in the meantime.
                PublicClass.Log("logVpnInfoo.txt", "OpenVPNNew stop: " + ex.Message);
            }
        }

        private void Report(SynchronizationContext context, string status, bool? connectionChanged)
        {
            PublicClass.Log("logVpnInfoo.txt", "OpenVPNNew status: " + status);
            if (context != null)
            {
                context.Post(state => Raise(status, connectionChanged), null);
            }
            else
            {
                try
                {
                    Raise(status, connectionChanged);
                }
                catch (Exception ex)
                {
                    // A handler's exception must not end the program from a background thread.
                    PublicClass.Log("logVpnInfoo.txt", "OpenVPNNew handler: " + ex.Message);
                }
            }
        }

        private void Raise(string status, bool? connectionChanged)
        {
            // The connection change first, so that the status, which the window acts on, comes last.
            if (connectionChanged.HasValue)
            {
                onConnectionChanged?.Invoke(connectionChanged.Value);
            }
            onStatusChanged?.Invoke(status);
        }

        private static string Quote(string value)
        {
            return "\"" + value.Replace("\"", "\\\"") + "\"";
        }

        /// <summary>One start of openvpn and what it has reported so far.</summary>
        private sealed class Run
        {
            private readonly object logLock = new object();

            public readonly OpenVPNNew Owner;
            public readonly string LogPath;
            public readonly SynchronizationContext Context;
            public Process Process;
            public EventWaitHandle ExitEvent;
            public bool Connected;
            public bool Failed;
            public bool Stopping;

            public Run(OpenVPNNew owner, string logPath, SynchronizationContext context)
            {
                Owner = owner;
                LogPath = logPath;
                Context = context;
            }

            public void ResetLog()
            {
                string folder = Path.GetDirectoryName(LogPath);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                File.WriteAllText(LogPath, "");
            }

            public void WriteLog(string line)
            {
                lock (logLock)
                {
                    try
                    {
                        File.AppendAllText(LogPath, line + Environment.NewLine);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }
        }
    }
}
