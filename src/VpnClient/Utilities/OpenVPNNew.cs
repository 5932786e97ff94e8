using System.IO;
using VpnClient.Utilitis;

namespace VpnClient.Utilities
{
    /// <summary>
    /// Runs openvpn.exe for the OpenVPN protocols through TunnelProcess, which tells when and how the
    /// statuses come. onStatusChanged gets exactly the strings Vpns.OpenVpnNew_onStatusChanged
    /// compares with: "Connected", "Failed to connect", "OpenVPN process killed" (openvpn ended by
    /// itself) and "Disconnected". Only one openvpn runs at a time; any instance stops it.
    /// </summary>
    public class OpenVPNNew
    {
        // "Initialization Sequence Completed With Errors" (some routes failed) counts as up too.
        private static readonly TunnelProcess Tunnel = new TunnelProcess("OpenVPN", new[] { "Initialization Sequence Completed" }, new[]
        {
            "AUTH_FAILED",                                                  // user or password refused; Vpns then shows the authentication dialog
            "There are no TAP-Windows",                                     // no TAP adapter; Vpns then shows the driver dialog
            "All TAP-Windows adapters on this system are currently in use",
            "Options error",                                                // config or command line not accepted
            "Exiting due to fatal error"
        }, connected => OpenVpn.openVPnIsConnect = connected, true);

        private readonly string openvpnExePath;

        public event ConnectionStatusChanged onStatusChanged;
        public event ConnectionChangedEvent onConnectionChanged;

        public OpenVPNNew(string openvpnExePath)
        {
            this.openvpnExePath = openvpnExePath;
        }

        /// <summary>
        /// Writes user and pass to authFile (a relative name is put in the config's folder) and starts
        /// openvpn with the config and that file. Its output goes to logPath, emptied first as
        /// openvpn's own --log does, where Vpns looks for "There are no TAP-Windows" and "AUTH_FAILED".
        /// </summary>
        public void Connect(string user, string pass, string configPath, string logPath, string authFile)
        {
            Tunnel.Start(openvpnExePath, () =>
            {
                string authPath = Path.Combine(Path.GetDirectoryName(configPath), authFile);
                OpenVpn.WriteUserPass(user, pass, authPath);
                return "--config " + TunnelProcess.Quote(configPath) + " --auth-user-pass " + TunnelProcess.Quote(authPath);
            }, null, logPath, status => onStatusChanged?.Invoke(status), connected => onConnectionChanged?.Invoke(connected));
        }

        /// <summary>
        /// Stops the openvpn Connect started, whichever instance started it; then "Disconnected".
        /// </summary>
        public void Disconnect()
        {
            Tunnel.Disconnect(status => onStatusChanged?.Invoke(status), connected => onConnectionChanged?.Invoke(connected));
        }
    }
}
