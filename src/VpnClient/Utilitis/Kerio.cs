using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using VpnClient.Utilities;

namespace VpnClient.Utilitis
{
    /// <summary>
    /// The Kerio protocol, through the separately installed Kerio Control VPN Client (the client
    /// program kvpncgui.exe and its service kvpncsvc, which holds the tunnel). winIndex starts it with
    /// Create and then polls KerioIsConnect (Vpns.CheckKerioIsConnected: once a second, up to 20
    /// times); DisConect ends it.
    /// </summary>
    public static class Kerio
    {
        /// <summary>
        /// True while the Kerio virtual network adapter is up, which is when the client's tunnel is
        /// connected. Kept up to date once a second from Create until DisConect.
        /// </summary>
        public static bool KerioIsConnect;

        private const string ServiceName = "kvpncsvc";

        private static readonly object Sync = new object();
        private static Process client;
        private static CancellationTokenSource watch;

        /// <summary>
        /// False when the Kerio client is not installed (Kerio\VPN Client\kvpncgui.exe in Program
        /// Files) or cannot be started. Otherwise starts its service and the client with server, user
        /// and password, starts following the Kerio adapter, and gives true at once.
        /// </summary>
        public static Task<bool> Create(string server, string user, string pass)
        {
            return Task.Run(() =>
            {
                string clientPath = TunnelProcess.FindProgram(@"Kerio\VPN Client\kvpncgui.exe");
                if (clientPath == null)
                {
                    PublicClass.Log("logVpnInfoo.txt", "Kerio is not installed");
                    return false;
                }
                DisConect();
                // Already running is fine ("net start" then only says so).
                TunnelProcess.RunHidden("net", "start " + ServiceName);
                try
                {
                    // The client's command line is not in the sources; this form (server, user,
                    // password) is assumed. Whether the tunnel comes up is read from the Kerio adapter,
                    // not from the client, so a client that does not take them shows as not connected
                    // and winIndex gives up after its 20 polls.
                    ProcessStartInfo startInfo = new ProcessStartInfo(clientPath, TunnelProcess.Quote(server) + " " + TunnelProcess.Quote(user) + " " + TunnelProcess.Quote(pass));
                    startInfo.UseShellExecute = false;
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    startInfo.WorkingDirectory = Path.GetDirectoryName(clientPath);
                    Process started = Process.Start(startInfo);
                    CancellationTokenSource startedWatch = new CancellationTokenSource();
                    lock (Sync)
                    {
                        client = started;
                        watch = startedWatch;
                    }
                    Task.Run(() => FollowAdapter(startedWatch.Token));
                    return true;
                }
                catch (Exception ex)
                {
                    PublicClass.Log("logVpnInfoo.txt", "Kerio could not start: " + ex.Message);
                    return false;
                }
            });
        }

        /// <summary>
        /// Ends the Kerio tunnel: stops following the adapter, closes the client Create started and
        /// stops the client's service, which drops the tunnel (Create starts it again).
        /// </summary>
        public static void DisConect()
        {
            Process running;
            CancellationTokenSource runningWatch;
            lock (Sync)
            {
                running = client;
                runningWatch = watch;
                client = null;
                watch = null;
                KerioIsConnect = false;
            }
            if (runningWatch == null)
            {
                return;
            }
            runningWatch.Cancel();
            try
            {
                if (!running.HasExited)
                {
                    running.Kill();
                }
            }
            catch (Exception ex)
            {
                PublicClass.Log("logVpnInfoo.txt", "Kerio stop: " + ex.Message);
            }
            TunnelProcess.RunHidden("net", "stop " + ServiceName);
        }

        /// <summary>
        /// Installs the Kerio client, and with it its virtual adapter driver, from the bundled
        /// package: the first .msi in Services\Kerio, run silently with msiexec. Does nothing when
        /// there is none.
        /// </summary>
        public static void InstallDriverKerio()
        {
            string folder = PublicClass.GetCurrentDirectori() + @"\Services\Kerio";
            string package = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.msi").OrderBy(f => f).FirstOrDefault() : null;
            if (package == null)
            {
                PublicClass.Log("logVpnInfoo.txt", "InstallDriverKerio: no package in " + folder);
                return;
            }
            int exitCode = TunnelProcess.RunHidden("msiexec", "/i " + TunnelProcess.Quote(package) + " /qn /norestart");
            PublicClass.Log("logVpnInfoo.txt", "InstallDriverKerio: exit code " + exitCode);
        }

        private static void FollowAdapter(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                bool up;
                try
                {
                    up = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.Description.IndexOf("Kerio", StringComparison.OrdinalIgnoreCase) >= 0
                        && n.OperationalStatus == OperationalStatus.Up);
                }
                catch (NetworkInformationException)
                {
                    up = false;
                }
                lock (Sync)
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }
                    KerioIsConnect = up;
                }
                token.WaitHandle.WaitOne(1000);
            }
        }
    }
}
