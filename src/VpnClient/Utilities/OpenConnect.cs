using System.Threading.Tasks;
using VpnClient.Utilitis;

namespace VpnClient.Utilities
{
    /// <summary>
    /// The OpenConnect protocol: runs the openconnect the user has installed (not the one bundled
    /// for Cisco) through TunnelProcess, with CiscoNew's lines. winIndex starts it with Connect and
    /// then polls OpenConnectIsConnected (Vpns.CheckOpenConnectIsConnected: once a second, up to 35
    /// times); GetOutProcessor stops it.
    /// </summary>
    public static class OpenConnect
    {
        /// <summary>
        /// True while the openconnect started by Connect reports its tunnel up; false again when it
        /// fails or ends.
        /// </summary>
        public static bool OpenConnectIsConnected;

        private static readonly TunnelProcess Tunnel = new TunnelProcess("OpenConnect", CiscoNew.ConnectedLines, CiscoNew.FailedLines, connected => OpenConnectIsConnected = connected, false);

        /// <summary>
        /// False when openconnect is not installed (openconnect.exe in Program Files\OpenConnect, as its
        /// installer puts it, or Program Files\OpenConnect-GUI) or cannot be started. Otherwise starts
        /// it for server, user name on the command line and password on its standard input, with its
        /// default protocol (AnyConnect, also spoken by ocserv), and gives true at once.
        /// </summary>
        public static Task<bool> Connect(string server, string user, string pass)
        {
            return Task.Run(() =>
            {
                string exePath = TunnelProcess.FindProgram(@"OpenConnect\openconnect.exe", @"OpenConnect-GUI\openconnect.exe");
                if (exePath == null)
                {
                    PublicClass.Log("logVpnInfoo.txt", "OpenConnect is not installed");
                    return false;
                }
                return Tunnel.Start(exePath, () => "--user=" + TunnelProcess.Quote(user) + " --passwd-on-stdin --non-inter " + TunnelProcess.Quote(server), pass, null, null, null);
            });
        }

        /// <summary>
        /// Stops the openconnect Connect started, if it still runs.
        /// </summary>
        public static void GetOutProcessor()
        {
            Tunnel.Disconnect(null, null);
        }
    }
}
