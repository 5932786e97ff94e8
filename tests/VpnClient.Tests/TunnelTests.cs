/*
 * Drives OpenVPNNew and CiscoNew against shell scripts that StandIn writes into a temporary folder
 * for each test, so the wrappers' status and connection events can be checked without a real
 * tunnel. Each script leaves pid-, args- and stdin- files that Pid and the assertions read, then
 * keeps running as sleep or exits. Recorder subscribes to a wrapper's two events and lets a test
 * block until a given number of statuses have come; WaitUntil polls other conditions, and both are
 * bounded by Wait. IsRunning reads /proc and treats zombies as ended, so these tests need Linux
 * with sh and chmod.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using VpnClient.Utilities;
using Xunit;

namespace VpnClient.Tests
{
    /// <summary>
    /// The tunnel wrappers OpenVPNNew and CiscoNew, each run against a stand-in program: a shell
    /// script written here that notes its pid, arguments and standard input, prints the lines given
    /// and then either stays running (exec sleep, so the pid stays the same) or ends.
    /// </summary>
    public class TunnelTests : IDisposable
    {
        /// <summary>
        /// One bound of five seconds for WaitUntil and Recorder.WaitFor; a condition not met by
        /// then fails the test.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

        private readonly string folder = Path.Combine(Path.GetTempPath(), "tunnels-" + Guid.NewGuid().ToString("N"));

        public TunnelTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // A stand-in left running by a failed test is ended here.
            foreach (string pidFile in Directory.GetFiles(folder, "pid*"))
            {
                int pid;
                // Only a pid file holding the number of a live process is acted on; the process
                // may end between this check and Kill, so errors from Kill are ignored.
                if (int.TryParse(File.ReadAllText(pidFile).Trim(), out pid) && IsRunning(pid))
                {
                    try
                    {
                        Process.GetProcessById(pid).Kill();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            Directory.Delete(folder, true);
        }

        // ---------- OpenVPNNew ----------

        [Fact]
        public void OpenVpnNew_SuccessLine_ReportsConnectedAfterConnectReturns_WithConfigCredentialsAndLog()
        {
            // The script does not read stdin, keeps running, and prints a version line before the
            // line that should count as success.
            string program = StandIn("openvpn", false, true, "OpenVPN 2.6.8 x86_64-w64-mingw32", "Initialization Sequence Completed");
            string config = Path.Combine(folder, "cfg.ovpn");
            // The logs subfolder is not created here, yet the test later reads the log at this
            // path.
            string log = Path.Combine(folder, "logs", "OpenVPNNewlog.txt");
            File.WriteAllText(config, "client");
            var vpn = new OpenVPNNew(program);
            var events = new Recorder();
            var connectReturned = new ManualResetEvent(false);
            bool raisedAfterReturn = false;
            // The handler is attached directly instead of through Recorder.On, so the test can
            // check when the event is raised.
            vpn.onStatusChanged += status =>
            {
                // Raised inside Connect, this would wait in vain: Connect cannot return meanwhile.
                raisedAfterReturn = connectReturned.WaitOne(2000);
                events.Status(status);
            };
            vpn.onConnectionChanged += events.Connection;

            // "auth.txt" is a bare name; the assertions below expect it written in the config's
            // folder.
            vpn.Connect("alice", "secret", config, log, "auth.txt");
            connectReturned.Set();

            Assert.True(events.WaitFor(1), "no status");
            Assert.True(raisedAfterReturn);
            Assert.Equal(new[] { "Connected" }, events.Statuses);
            Assert.Equal(new[] { true }, events.Connections);
            // The credentials file goes beside the config; openvpn gets both, and its output is in the log.
            string auth = Path.Combine(folder, "auth.txt");
            Assert.Equal(new[] { "alice", "secret" }, File.ReadAllLines(auth));
            // The script wrote one argument per line, so this is the exact argument list the
            // program received, with the full auth path.
            Assert.Equal(new[] { "--config", config, "--auth-user-pass", auth }, File.ReadAllLines(Path.Combine(folder, "args-openvpn")));
            Assert.True(WaitUntil(() => File.ReadAllText(log).Contains("Initialization Sequence Completed")));

            // Waiting for a second status keeps the test from ending before Disconnect has
            // reported.
            vpn.Disconnect();
            Assert.True(events.WaitFor(2));
        }

        [Theory]
        [InlineData("AUTH: Received control message: AUTH_FAILED")]
        [InlineData("There are no TAP-Windows adapters on this system.  You should be able to create a TAP-Windows adapter by going to Start -> All Programs -> TAP-Windows -> Utilities -> Add a new TAP-Windows virtual ethernet adapter.")]
        [InlineData("Options error: --ca fails with 'ca.crt': No such file or directory")]
        public void OpenVpnNew_FailureLine_ReportsFailedOnce_StopsTheProgram_AndKeepsTheLineInTheLog(string line)
        {
            string program = StandIn("openvpn", false, true, "OpenVPN 2.6.8", line);
            string log = Path.Combine(folder, "OpenVPNNewlog.txt");
            // The log is filled with old text first; a failure found only there would look like
            // one from this run, so Connect must start the log anew.
            File.WriteAllText(log, "AUTH_FAILED from an earlier run");
            var vpn = new OpenVPNNew(program);
            var events = Recorder.On(vpn);

            vpn.Connect("alice", "wrong", Path.Combine(folder, "cfg.ovpn"), log, "auth.txt");

            Assert.True(events.WaitFor(1));
            Assert.Equal("Failed to connect", events.Statuses[0]);
            // On a failure line the wrapper must stop the program itself; the script would
            // otherwise sleep for 30 seconds.
            Assert.True(WaitUntil(() => !IsRunning(Pid("openvpn"))), "the program still runs");
            // Its end is not reported a second time as "OpenVPN process killed".
            Thread.Sleep(300);
            Assert.Equal(new[] { "Failed to connect" }, events.Statuses);
            // A failed run never raises the connection event.
            Assert.Empty(events.Connections);
            // The log holds this run only, for Vpns' driver and authentication checks.
            string written = File.ReadAllText(log);
            Assert.Contains(line, written);
            Assert.DoesNotContain("earlier run", written);
        }

        [Fact]
        public void OpenVpnNew_ProgramThatEndsByItself_IsReportedKilled_AndOneThatCannotStart_Failed()
        {
            string program = StandIn("openvpn", false, true, "Initialization Sequence Completed");
            var vpn = new OpenVPNNew(program);
            var events = Recorder.On(vpn);
            vpn.Connect("alice", "secret", Path.Combine(folder, "cfg.ovpn"), Path.Combine(folder, "log.txt"), "auth.txt");
            Assert.True(events.WaitFor(1));

            // Killing the script from outside produces a program that ends by itself while
            // connected.
            Process.GetProcessById(Pid("openvpn")).Kill();

            Assert.True(events.WaitFor(2));
            Assert.Equal(new[] { "Connected", "OpenVPN process killed" }, events.Statuses);
            Assert.Equal(new[] { true, false }, events.Connections);

            // With no file at this path nothing can start, and that must be reported once as a
            // failure, not also as a killed process.
            var missing = new OpenVPNNew(Path.Combine(folder, "no-such-openvpn"));
            var missingEvents = Recorder.On(missing);
            missing.Connect("alice", "secret", Path.Combine(folder, "cfg.ovpn"), Path.Combine(folder, "log.txt"), "auth.txt");
            Assert.True(missingEvents.WaitFor(1));
            // The pause gives any extra status time to arrive before the count is checked.
            Thread.Sleep(200);
            Assert.Equal(new[] { "Failed to connect" }, missingEvents.Statuses);
        }

        [Fact]
        public void OpenVpnNew_Disconnect_StopsTheProgramAndReportsDisconnected_WhileConnectedOrConnecting()
        {
            // Connected.
            string program = StandIn("openvpn", false, true, "Initialization Sequence Completed");
            var vpn = new OpenVPNNew(program);
            var events = Recorder.On(vpn);
            vpn.Connect("alice", "secret", Path.Combine(folder, "cfg.ovpn"), Path.Combine(folder, "log.txt"), "auth.txt");
            Assert.True(events.WaitFor(1));
            int pid = Pid("openvpn");

            vpn.Disconnect();

            Assert.True(events.WaitFor(2));
            Assert.False(IsRunning(pid));
            Thread.Sleep(300);
            Assert.Equal(new[] { "Connected", "Disconnected" }, events.Statuses);
            Assert.Equal(new[] { true, false }, events.Connections);

            // Still connecting: nothing printed yet.
            string silent = StandIn("openvpn-silent", false, true);
            var connecting = new OpenVPNNew(silent);
            var connectingEvents = Recorder.On(connecting);
            connecting.Connect("alice", "secret", Path.Combine(folder, "cfg.ovpn"), Path.Combine(folder, "log.txt"), "auth.txt");
            // The pid file shows the script has started, so Disconnect has a process to stop.
            Assert.True(WaitUntil(() => File.Exists(Path.Combine(folder, "pid-openvpn-silent"))));

            connecting.Disconnect();

            Assert.True(connectingEvents.WaitFor(1));
            Assert.False(IsRunning(Pid("openvpn-silent")));
            Thread.Sleep(300);
            Assert.Equal(new[] { "Disconnected" }, connectingEvents.Statuses);
            // Unlike the connected case, no false connection event comes, since true was never
            // reported.
            Assert.Empty(connectingEvents.Connections);
        }

        // ---------- CiscoNew ----------

        [Theory]
        [InlineData("Connected as 192.0.2.10, using SSL + DTLS")]
        [InlineData("Established DTLS connection (using GnuTLS). Ciphersuite (DTLS1.2)-(ECDHE-RSA)-(AES-256-GCM).")]
        [InlineData("ESP session established with server")]
        public void CiscoNew_SuccessLine_ReportsConnected_WithThePasswordOnStandardInput(string line)
        {
            // The script reads the password from stdin, keeps running, and prints two lines that
            // decide nothing before the success line under test.
            string program = StandIn("openconnect", true, true, "POST https://vpn.example/", "Got CONNECT response: HTTP/1.1 200 OK", line);
            string log = Path.Combine(folder, "CiscoNewLogs.txt");
            var cisco = new CiscoNew(program);
            var events = Recorder.On(cisco);

            // The password holds a space, to show it arrives whole on stdin and is not split like
            // an argument.
            cisco.Connect("bob", "pa ss", "vpn.example:443", log);

            Assert.True(events.WaitFor(1));
            Assert.Equal(new[] { "Connected" }, events.Statuses);
            Assert.Equal(new[] { true }, events.Connections);
            // The server comes last, and the password is not among the arguments.
            Assert.Equal(new[] { "--protocol=anyconnect", "--user=bob", "--passwd-on-stdin", "--non-inter", "vpn.example:443" }, File.ReadAllLines(Path.Combine(folder, "args-openconnect")));
            // printf without a newline wrote the line it read exactly, so the file equals the
            // password.
            Assert.Equal("pa ss", File.ReadAllText(Path.Combine(folder, "stdin-openconnect")));
            Assert.True(WaitUntil(() => File.ReadAllText(log).Contains(line)));

            cisco.Disconnect();
            Assert.True(events.WaitFor(2));
        }

        [Theory]
        [InlineData("Login failed.")]
        [InlineData("Set up tun device failed")]
        [InlineData("Server certificate verify failed: signer not found")]
        public void CiscoNew_FailureLine_ReportsFailedOnceAndStopsTheProgram(string line)
        {
            string program = StandIn("openconnect", true, true, "POST https://vpn.example/", line);
            var cisco = new CiscoNew(program);
            var events = Recorder.On(cisco);

            cisco.Connect("bob", "wrong", "vpn.example", Path.Combine(folder, "CiscoNewLogs.txt"));

            Assert.True(events.WaitFor(1));
            Assert.True(WaitUntil(() => !IsRunning(Pid("openconnect"))), "the program still runs");
            Thread.Sleep(300);
            Assert.Equal(new[] { "Failed to connect" }, events.Statuses);
            Assert.Empty(events.Connections);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CiscoNew_ProgramThatEnds_IsReportedKilled(bool connectedFirst)
        {
            // Killed after connecting, or ending on its own before any line that says how it went.
            string program = connectedFirst
                ? StandIn("openconnect", true, true, "Connected as 192.0.2.10, using SSL")
                : StandIn("openconnect", true, false, "POST https://vpn.example/");
            // With connectedFirst false the script exits with status 1 after a neutral line,
            // before any success or failure line.
            var cisco = new CiscoNew(program);
            var events = Recorder.On(cisco);
            cisco.Connect("bob", "secret", "vpn.example", Path.Combine(folder, "CiscoNewLogs.txt"));

            if (connectedFirst)
            {
                Assert.True(events.WaitFor(1));
                Process.GetProcessById(Pid("openconnect")).Kill();
            }

            // A kill while connected gives two statuses, an early exit only one.
            Assert.True(events.WaitFor(connectedFirst ? 2 : 1));
            Thread.Sleep(200);
            if (connectedFirst)
            {
                Assert.Equal(new[] { "Connected", "CiscoNew process killed" }, events.Statuses);
                Assert.Equal(new[] { true, false }, events.Connections);
            }
            else
            {
                Assert.Equal(new[] { "CiscoNew process killed" }, events.Statuses);
                // An early end with no success raises no connection event.
                Assert.Empty(events.Connections);
            }
        }

        [Fact]
        public void CiscoNew_DisconnectOnALaterInstance_StopsTheProgramAnEarlierInstanceStarted()
        {
            // winIndex makes a new CiscoNew on every click.
            string program = StandIn("openconnect", true, true, "Connected as 192.0.2.10, using SSL");
            var first = new CiscoNew(program);
            var firstEvents = Recorder.On(first);
            first.Connect("bob", "secret", "vpn.example", Path.Combine(folder, "CiscoNewLogs.txt"));
            Assert.True(firstEvents.WaitFor(1));
            // The pid comes from the first run, since the later instance never starts a program.
            int pid = Pid("openconnect");

            var later = new CiscoNew(program);
            var laterEvents = Recorder.On(later);
            // The later instance never called Connect, yet its Disconnect must stop the program
            // the first one started.
            later.Disconnect();

            Assert.True(laterEvents.WaitFor(1));
            Assert.False(IsRunning(pid));
            Thread.Sleep(300);
            Assert.Equal(new[] { "Disconnected" }, laterEvents.Statuses);
            // It reports a false connection though it never reported true, unlike OpenVPNNew's
            // disconnect while connecting.
            Assert.Equal(new[] { false }, laterEvents.Connections);
            // The earlier instance does not also report the end as "CiscoNew process killed".
            Assert.Equal(new[] { "Connected" }, firstEvents.Statuses);
        }

        // ---------- helpers ----------

        /// <summary>
        /// Writes an executable shell script named name that writes its pid to pid-name, its
        /// arguments (one a line) to args-name and, when readsPassword, its first input line to
        /// stdin-name; then prints the lines and, when staysRunning, sleeps as the same process.
        /// </summary>
        private string StandIn(string name, bool readsPassword, bool staysRunning, params string[] lines)
        {
            var script = new StringBuilder();
            script.Append("#!/bin/sh\n");
            // $$ is the shell's pid, and exec sleep below replaces the shell inside that same
            // process, so the file still names the running program.
            script.Append("echo $$ > '" + Path.Combine(folder, "pid-" + name) + "'\n");
            // "$@" keeps each argument whole, one per line, even with spaces in it.
            script.Append("printf '%s\\n' \"$@\" > '" + Path.Combine(folder, "args-" + name) + "'\n");
            if (readsPassword)
            {
                // IFS= and -r keep leading spaces and backslashes, and printf '%s' adds no
                // newline, so the file holds the password exactly.
                script.Append("IFS= read -r pw; printf '%s' \"$pw\" > '" + Path.Combine(folder, "stdin-" + name) + "'\n");
            }
            foreach (string line in lines)
            {
                // Each line is single-quoted for sh, and a quote inside becomes '\'' (close,
                // escaped quote, reopen), so 'ca.crt' in the options-error line prints unchanged.
                script.Append("printf '%s\\n' '" + line.Replace("'", "'\\''") + "'\n");
            }
            // exec sleep 30 keeps the pid alive until the process is killed; exit 1 ends it at
            // once with a failure status.
            script.Append(staysRunning ? "exec sleep 30\n" : "exit 1\n");
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, script.ToString());
            // Waiting for chmod makes the script executable before its path is returned; the path
            // is double-quoted inside the argument string.
            using (Process chmod = Process.Start(new ProcessStartInfo("chmod", "+x \"" + path + "\"") { UseShellExecute = false }))
            {
                chmod.WaitForExit();
            }
            return path;
        }

        private int Pid(string name)
        {
            string pidFile = Path.Combine(folder, "pid-" + name);
            // echo writes the number and then a newline, so the trailing newline shows the pid
            // file is complete and not half written.
            Assert.True(WaitUntil(() => File.Exists(pidFile) && File.ReadAllText(pidFile).EndsWith("\n")), "the stand-in did not start");
            return int.Parse(File.ReadAllText(pidFile).Trim());
        }

        /// <summary>Alive and not a zombie waiting to be reaped.</summary>
        private static bool IsRunning(int pid)
        {
            try
            {
                string stat = File.ReadAllText("/proc/" + pid + "/stat");
                // /proc/pid/stat reads "pid (comm) state ...", and comm may hold spaces or ")", so
                // the state is taken two characters after the last ")": in "1234 (sleep) S" that
                // is index 13, "S". A killed child that is not yet reaped still has this file,
                // with state Z.
                return stat.Substring(stat.LastIndexOf(')') + 2, 1) != "Z";
            }
            catch (IOException)
            {
                // A missing /proc entry throws FileNotFoundException or
                // DirectoryNotFoundException, both IOExceptions, and means the process is gone.
                return false;
            }
        }

        private static bool WaitUntil(Func<bool> condition)
        {
            // Checks the condition first, then polls every 20 ms and gives up once Wait has
            // passed.
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > Wait)
                {
                    return false;
                }
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>Collects what a wrapper reports, in order.</summary>
        private sealed class Recorder
        {
            /// <summary>
            /// Both lists share the lock on statuses, since the wrappers may raise events on other
            /// threads while the test reads.
            /// </summary>
            private readonly List<string> statuses = new List<string>();
            private readonly List<bool> connections = new List<bool>();
            /// <summary>
            /// Released once per status only, so WaitFor counts statuses; connection events wake no
            /// one.
            /// </summary>
            private readonly SemaphoreSlim received = new SemaphoreSlim(0);

            public static Recorder On(OpenVPNNew vpn)
            {
                var recorder = new Recorder();
                vpn.onStatusChanged += recorder.Status;
                vpn.onConnectionChanged += recorder.Connection;
                return recorder;
            }

            public static Recorder On(CiscoNew cisco)
            {
                var recorder = new Recorder();
                cisco.onStatusChanged += recorder.Status;
                cisco.onConnectionChanged += recorder.Connection;
                return recorder;
            }

            public string[] Statuses
            {
                // ToArray returns a snapshot that can be asserted on while events still arrive.
                get { lock (statuses) { return statuses.ToArray(); } }
            }

            public bool[] Connections
            {
                get { lock (statuses) { return connections.ToArray(); } }
            }

            public void Status(string status)
            {
                lock (statuses)
                {
                    statuses.Add(status);
                }
                // Released after the lock, so a woken waiter can read the list at once.
                received.Release();
            }

            public void Connection(bool connected)
            {
                lock (statuses)
                {
                    // There is no release here, so tests check Connections only after waiting for
                    // statuses and a short sleep.
                    connections.Add(connected);
                }
            }

            /// <summary>True once count statuses have come, within the wait.</summary>
            public bool WaitFor(int count)
            {
                var watch = Stopwatch.StartNew();
                while (Statuses.Length < count)
                {
                    // Each wait gets only the time left of Wait, so all rounds together stay
                    // within it; each successful wait uses up one release and the loop checks the
                    // count again.
                    TimeSpan left = Wait - watch.Elapsed;
                    if (left <= TimeSpan.Zero || !received.Wait(left))
                    {
                        // On a timeout the count is checked once more, in case a status came just
                        // as the wait ended.
                        return Statuses.Length >= count;
                    }
                }
                return true;
            }
        }
    }
}
