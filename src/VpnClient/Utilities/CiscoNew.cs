using VpnClient.Utilitis;

namespace VpnClient.Utilities
{
    /// <summary>
    /// Runs openconnect.exe for the Cisco (AnyConnect) protocol through TunnelProcess, which tells
    /// when and how the statuses come. onStatusChanged gets exactly the strings
    /// Vpns.CiscoNew_onStatusChanged compares with: "Connected", "Failed to connect", "CiscoNew process
    /// killed" (openconnect ended by itself) and "Disconnected". The events use the delegate types
    /// winIndex wires them with. winIndex makes a new CiscoNew on every click; the openconnect that
    /// runs is kept in a static field, so Disconnect on a later instance stops it too.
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

        // Lines after which openconnect does not come up.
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

        private static readonly TunnelProcess Tunnel = new TunnelProcess("CiscoNew", ConnectedLines, FailedLines, connected => Cisco.CiscoIsConnect = connected, false);

        private readonly string openconnectExePath;

        public event ConnectionStatusChanged onStatusChanged;
        public event ConnectionChangedEvent onConnectionChanged;

        public CiscoNew(string openconnectExePath)
        {
            this.openconnectExePath = openconnectExePath;
        }

        /// <summary>
        /// Starts openconnect --protocol=anyconnect --user=USER --passwd-on-stdin --non-inter SERVER
        /// with the password on its standard input (--non-inter: a question openconnect cannot get an
        /// answer to ends it instead of waiting). Its output goes to logFile, where Vpns looks for
        /// "Set up tun device failed".
        /// </summary>
        public void Connect(string user, string pass, string server, string logFile)
        {
            Tunnel.Start(openconnectExePath, () => "--protocol=anyconnect --user=" + TunnelProcess.Quote(user) + " --passwd-on-stdin --non-inter " + TunnelProcess.Quote(server),
                pass, logFile, status => onStatusChanged?.Invoke(status), connected => onConnectionChanged?.Invoke(connected));
        }

        /// <summary>
        /// Stops the openconnect Connect started, whichever instance started it; then "Disconnected".
        /// </summary>
        public void Disconnect()
        {
            Tunnel.Disconnect(status => onStatusChanged?.Invoke(status), connected => onConnectionChanged?.Invoke(connected));
        }
    }
}
