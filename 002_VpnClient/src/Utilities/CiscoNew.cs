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
    /// Runs openconnect.exe for the Cisco (AnyConnect) protocol and tells how the tunnel goes.
    /// onStatusChanged gets exactly the strings Vpns.CiscoNew_onStatusChanged compares with:
    /// "Connected", "Failed to connect", "CiscoNew process killed" (openconnect ended by itself) and
    /// "Disconnected" (after Disconnect). onConnectionChanged gets true when the tunnel comes up and
    /// false when a tunnel that was up goes down. The events use the delegate types winIndex wires
    /// them with (ConnectionStatusChanged, ConnectionChangedEvent).
    /// Statuses always come after Connect or Disconnect has returned (winIndex reads vpnPower right
    /// after the call). When the call is made on the UI thread they are posted back to it, in order,
    /// since the handlers change the windows; otherwise they are raised on the wrapper's own threads.
    /// winIndex makes a new CiscoNew on every click, so the openconnect that runs is kept in static
    /// fields: Disconnect on a later instance stops the one an earlier instance started.
    /// </summary>
    public class CiscoNew
    {
        // Lines openconnect prints once the tunnel is up: "Connected as 192.0.2.10, using SSL"
        // (after the tun device is set up) and, with DTLS or ESP, "Established DTLS connection" or
        // "ESP session established with server". The first of them counts. OpenConnect uses them too.
        internal static readonly string[] ConnectedLines =
        {
            "Connected as ",
            "Established DTLS connection",
            "ESP session established with server"
        };

        // Lines after which openconnect does not come up. openconnect is stopped and "Failed to
        // connect" is reported.
        internal static readonly string[] FailedLines =
        {
            "Login failed",                                 // user or password refused
            "Failed to obtain WebVPN cookie",
            "Failed to complete authentication",
            "Cookie was rejected by server",
            "Server certificate verify failed",             // an untrusted certificate is refused (--non-inter)
            "Failed to open HTTPS connection to",
            "Failed to connect to host",
            "Creating SSL connection failed",
            "Failed to parse server URL",
            "Set up tun device failed",                     // no usable adapter; Vpns then shows the driver dialog
            "Failed to reconnect to host"                   // a tunnel that was up is gone for good
        };

        private static readonly object Sync = new object();
        private static Run current;

        private readonly string openconnectExePath;

        public event ConnectionStatusChanged onStatusChanged;
        public event ConnectionChangedEvent onConnectionChanged;

        public CiscoNew(string openconnectExePath)
        {
            this.openconnectExePath = openconnectExePath;
        }

        /// <summary>
        /// Starts openconnect for server with the AnyConnect protocol, the user name on the command
        /// line and the password on its standard input:
        /// openconnect --protocol=anyconnect --user=USER --passwd-on-stdin --non-inter SERVER
        /// (--non-inter: a question openconnect cannot get an answer to ends it instead of waiting).
        /// Everything it prints is appended to logFile (winIndex empties that file before each
        /// Connect; Vpns looks in it for "Set up tun device failed"). An openconnect started before is
        /// stopped first, without statuses.
        /// </summary>
        public void Connect(string user, string pass, string server, string logFile)
        {
            // The lock is held until Connect returns; the threads that report take it first, so
            // nothing is reported before the call has returned.
            lock (Sync)
            {
                Stop(current);
                Run run = new Run(this, logFile, SynchronizationContext.Current as DispatcherSynchronizationContext);
                current = run;
                try
                {
                    string arguments = "--protocol=anyconnect --user=" + Quote(user) + " --passwd-on-stdin --non-inter " + Quote(server);
                    ProcessStartInfo startInfo = new ProcessStartInfo(openconnectExePath, arguments);
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    startInfo.RedirectStandardInput = true;
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                    string folder = Path.GetDirectoryName(openconnectExePath);
                    if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                    {
                        startInfo.WorkingDirectory = folder;
                    }
                    run.Process = Process.Start(startInfo);
                    PublicClass.Log("logVpnInfoo.txt", "CiscoNew started " + openconnectExePath);
                    try
                    {
                        run.Process.StandardInput.WriteLine(pass);
                        run.Process.StandardInput.Close();
                    }
                    catch (IOException ex)
                    {
                        // openconnect ended before reading; Watch reports it.
                        PublicClass.Log("logVpnInfoo.txt", "CiscoNew password: " + ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    // Reported as "Failed to connect" by Watch.
                    PublicClass.Log("logVpnInfoo.txt", "CiscoNew could not start: " + ex.Message);
                }
                Task.Factory.StartNew(() => Watch(run), TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// Stops the openconnect that Connect started, whichever instance started it, and then reports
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
                Cisco.CiscoIsConnect = false;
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

            string status = null;
            bool? connectionChanged = null;
            lock (Sync)
            {
                if (current == run)
                {
                    current = null;
                    Cisco.CiscoIsConnect = false;
                }
                // After a Disconnect or a failure line the status has been given already.
                if (!run.Stopping && !run.Failed)
                {
                    status = "CiscoNew process killed";
                    connectionChanged = run.Connected ? false : (bool?)null;
                }
            }
            PublicClass.Log("logVpnInfoo.txt", "CiscoNew openconnect ended");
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
                    PublicClass.Log("logVpnInfoo.txt", "CiscoNew read: " + ex.Message);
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
                        Cisco.CiscoIsConnect = true;
                    }
                }
                else if (FailedLines.Any(line.Contains))
                {
                    run.Failed = true;
                    status = "Failed to connect";
                    connectionChanged = run.Connected ? false : (bool?)null;
                    if (current == run)
                    {
                        Cisco.CiscoIsConnect = false;
                    }
                }
            }
            if (status == null)
            {
                return;
            }
            if (run.Failed)
            {
                // openconnect may keep retrying; it is stopped on another thread so that this one goes
                // on reading its output meanwhile.
                Task.Run(() => Stop(run));
            }
            run.Owner.Report(run.Context, status, connectionChanged);
        }

        /// <summary>
        /// Ends a run without reporting, by killing openconnect (it has no window or console to be
        /// asked to quit).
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
                if (!run.Process.HasExited)
                {
                    run.Process.Kill();
                }
                run.Process.WaitForExit(5000);
            }
            catch (Exception ex)
            {
                // The process ended in the meantime.
                PublicClass.Log("logVpnInfoo.txt", "CiscoNew stop: " + ex.Message);
            }
        }

        private void Report(SynchronizationContext context, string status, bool? connectionChanged)
        {
            PublicClass.Log("logVpnInfoo.txt", "CiscoNew status: " + status);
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
                    PublicClass.Log("logVpnInfoo.txt", "CiscoNew handler: " + ex.Message);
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

        /// <summary>One start of openconnect and what it has reported so far.</summary>
        private sealed class Run
        {
            private readonly object logLock = new object();

            public readonly CiscoNew Owner;
            public readonly string LogPath;
            public readonly SynchronizationContext Context;
            public Process Process;
            public bool Connected;
            public bool Failed;
            public bool Stopping;

            public Run(CiscoNew owner, string logPath, SynchronizationContext context)
            {
                Owner = owner;
                LogPath = logPath;
                Context = context;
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
