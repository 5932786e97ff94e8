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
    /// Runs one tunnel program at a time (openvpn for OpenVPNNew, openconnect for CiscoNew and
    /// OpenConnect) and tells how it goes: the first line with one of connectedLines gives
    /// "Connected" (connection true); a line with one of failedLines stops the program and gives
    /// "Failed to connect", as does a program that cannot start; a program that ends by itself gives
    /// name + " process killed"; Disconnect gives "Disconnected". A connection false comes with each
    /// of the last three when the tunnel was up. setConnected follows the same state for the pollers.
    /// Statuses always come after Start or Disconnect has returned (winIndex reads vpnPower right
    /// after the call). When the call is made on the UI thread they are posted back to it, in order,
    /// since the handlers change the windows; otherwise they are raised on the helper's own threads.
    /// Each wrapper keeps its TunnelProcess in a static field, so any instance stops what another
    /// instance started (winIndex makes a new CiscoNew on every click).
    /// </summary>
    internal sealed class TunnelProcess
    {
        private readonly object sync = new object();
        private readonly string name;
        private readonly string[] connectedLines;
        private readonly string[] failedLines;
        private readonly Action<bool> setConnected;
        private readonly bool exitEvent;
        private Run current;

        /// <summary>
        /// exitEvent: on Windows the program gets "--service EVENT 0", openvpn's way to exit cleanly
        /// (routes and DNS put back) when EVENT is set; Stop sets it before falling back to killing.
        /// </summary>
        public TunnelProcess(string name, string[] connectedLines, string[] failedLines, Action<bool> setConnected, bool exitEvent)
        {
            this.name = name;
            this.connectedLines = connectedLines;
            this.failedLines = failedLines;
            this.setConnected = setConnected;
            this.exitEvent = exitEvent;
        }

        /// <summary>
        /// Stops the program started before, without statuses. Then empties logPath (when given),
        /// starts exePath with what arguments gives (made here, so that its failure is reported like
        /// one of the start), writes input (when given) to its standard input, and appends all it
        /// prints to logPath. False when the program did not start.
        /// </summary>
        public bool Start(string exePath, Func<string> arguments, string input, string logPath, Action<string> onStatus, Action<bool> onConnection)
        {
            // The lock is held until Start returns; the threads that report take it first, so
            // nothing is reported before the call has returned.
            lock (sync)
            {
                Stop(current);
                Run run = new Run(logPath, onStatus, onConnection);
                current = run;
                setConnected(false);
                try
                {
                    string commandLine = arguments();
                    if (logPath != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(logPath)));
                        File.WriteAllText(logPath, "");
                    }
                    if (exitEvent && Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        string eventName = "VpnClientOpenVpnExit" + Guid.NewGuid().ToString("N");
                        run.ExitEvent = new EventWaitHandle(false, EventResetMode.ManualReset, eventName);
                        commandLine += " --service " + eventName + " 0";
                    }
                    ProcessStartInfo startInfo = new ProcessStartInfo(exePath, commandLine);
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    startInfo.RedirectStandardInput = input != null;
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                    startInfo.WorkingDirectory = Path.GetDirectoryName(exePath);
                    run.Process = Process.Start(startInfo);
                    PublicClass.Log("logVpnInfoo.txt", name + " started " + exePath);
                    if (input != null)
                    {
                        run.Process.StandardInput.WriteLine(input);
                        run.Process.StandardInput.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Reported by Watch: "Failed to connect" without a process, otherwise as it ends.
                    PublicClass.Log("logVpnInfoo.txt", name + " could not start: " + ex.Message);
                }
                Task.Factory.StartNew(() => Watch(run), TaskCreationOptions.LongRunning);
                return run.Process != null;
            }
        }

        /// <summary>
        /// Stops the program Start started and then reports "Disconnected" to the handlers given
        /// (also when nothing was running, so the window never waits for nothing).
        /// </summary>
        public void Disconnect(Action<string> onStatus, Action<bool> onConnection)
        {
            Run caller = new Run(null, onStatus, onConnection);
            Run run;
            bool wasConnected;
            lock (sync)
            {
                run = current;
                current = null;
                wasConnected = run != null && run.Connected && !run.Failed;
                if (run != null)
                {
                    run.Stopping = true;
                }
                setConnected(false);
            }
            Task.Run(() =>
            {
                Stop(run);
                Report(caller, "Disconnected", wasConnected ? false : (bool?)null);
            });
        }

        internal static string Quote(string value)
        {
            return "\"" + value.Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// The first of paths (each relative to Program Files, the 64-bit one first) that exists, or null.
        /// </summary>
        internal static string FindProgram(params string[] paths)
        {
            string[] programFolders = { "ProgramW6432", "ProgramFiles", "ProgramFiles(x86)" };
            return programFolders.Select(Environment.GetEnvironmentVariable).Where(f => !string.IsNullOrEmpty(f))
                .SelectMany(f => paths.Select(p => Path.Combine(f, p))).FirstOrDefault(File.Exists);
        }

        /// <summary>
        /// Runs an installer or command without a window and waits for it. Through the shell, so that
        /// Windows asks for elevation when the program needs it. A refused or failed start gives -1.
        /// </summary>
        internal static int RunHidden(string fileName, string arguments)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
                startInfo.UseShellExecute = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (Exception ex)
            {
                PublicClass.Log("logVpnInfoo.txt", fileName + " " + arguments + ": " + ex.Message);
                return -1;
            }
        }

        private void Watch(Run run)
        {
            lock (sync)
            {
                // Start has returned.
            }
            if (run.Process != null)
            {
                Thread output = ReadLines(run, run.Process.StandardOutput);
                Thread error = ReadLines(run, run.Process.StandardError);
                run.Process.WaitForExit();
                // Lines still in the pipes are handled before the end is judged.
                output.Join(2000);
                error.Join(2000);
                run.ExitEvent?.Dispose();
                PublicClass.Log("logVpnInfoo.txt", name + " ended");
            }
            string status = null;
            bool? connectionChanged = null;
            lock (sync)
            {
                if (current == run)
                {
                    current = null;
                    setConnected(false);
                }
                // After a Disconnect or a failure line the status has been given already.
                if (!run.Stopping && !run.Failed)
                {
                    status = run.Process == null ? "Failed to connect" : name + " process killed";
                    connectionChanged = run.Connected ? false : (bool?)null;
                }
            }
            if (status != null)
            {
                Report(run, status, connectionChanged);
            }
        }

        private Thread ReadLines(Run run, StreamReader reader)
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
                    PublicClass.Log("logVpnInfoo.txt", name + " read: " + ex.Message);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        private void OnLine(Run run, string line)
        {
            string status;
            bool? connectionChanged = null;
            lock (sync)
            {
                if (run.Stopping)
                {
                    return;
                }
                if (run.LogPath != null)
                {
                    try
                    {
                        File.AppendAllText(run.LogPath, line + Environment.NewLine);
                    }
                    catch (Exception ex)
                    {
                        PublicClass.Log("logVpnInfoo.txt", name + " log: " + ex.Message);
                    }
                }
                if (!run.Failed && !run.Connected && connectedLines.Any(line.Contains))
                {
                    run.Connected = true;
                    status = "Connected";
                    connectionChanged = true;
                }
                else if (!run.Failed && failedLines.Any(line.Contains))
                {
                    run.Failed = true;
                    status = "Failed to connect";
                    connectionChanged = run.Connected ? false : (bool?)null;
                }
                else
                {
                    return;
                }
                if (current == run)
                {
                    setConnected(!run.Failed);
                }
            }
            if (run.Failed)
            {
                // The program may keep retrying; it is stopped on another thread so that this one
                // goes on reading its output meanwhile.
                Task.Run(() => Stop(run));
            }
            Report(run, status, connectionChanged);
        }

        /// <summary>
        /// Ends a run without reporting: through its exit event where there is one, otherwise (or
        /// when it does not end within 3 s) by killing the process.
        /// </summary>
        private void Stop(Run run)
        {
            if (run == null)
            {
                return;
            }
            lock (sync)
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
                PublicClass.Log("logVpnInfoo.txt", name + " stop: " + ex.Message);
            }
        }

        private void Report(Run run, string status, bool? connectionChanged)
        {
            PublicClass.Log("logVpnInfoo.txt", name + " status: " + status);
            if (run.Context != null)
            {
                run.Context.Post(state => run.Raise(status, connectionChanged), null);
                return;
            }
            try
            {
                run.Raise(status, connectionChanged);
            }
            catch (Exception ex)
            {
                // A handler's exception must not end the program from a background thread.
                PublicClass.Log("logVpnInfoo.txt", name + " handler: " + ex.Message);
            }
        }

        /// <summary>One start of the program, whom it reports to, and what it has reported so far.</summary>
        private sealed class Run
        {
            public readonly SynchronizationContext Context = SynchronizationContext.Current as DispatcherSynchronizationContext;
            public readonly string LogPath;
            public readonly Action<string> OnStatus;
            public readonly Action<bool> OnConnection;
            public Process Process;
            public EventWaitHandle ExitEvent;
            public bool Connected;
            public bool Failed;
            public bool Stopping;

            public Run(string logPath, Action<string> onStatus, Action<bool> onConnection)
            {
                LogPath = logPath;
                OnStatus = onStatus;
                OnConnection = onConnection;
            }

            public void Raise(string status, bool? connectionChanged)
            {
                // The connection change first, so that the status, which the window acts on, comes last.
                if (connectionChanged.HasValue && OnConnection != null)
                {
                    OnConnection(connectionChanged.Value);
                }
                OnStatus?.Invoke(status);
            }
        }
    }
}
