using System.IO;
using VpnClient.Utilities;

namespace VpnClient.Utilitis
{
    /// <summary>
    /// State of the Cisco protocol and the TAP driver ("TAP-Windows Adapter V9") that openvpn and
    /// openconnect need. The tunnel itself is run by VpnClient.Utilities.CiscoNew.
    /// </summary>
    public static class Cisco
    {
        /// <summary>
        /// True while openconnect reports its tunnel up. CiscoNew sets it; Vpns.CheckCISCOIsConnected
        /// polls it.
        /// </summary>
        public static bool CiscoIsConnect;

        /// <summary>
        /// True once the driver installer has run to the end without an error. Callers clear it
        /// before each install or uninstall.
        /// </summary>
        public static bool CiscoDriver;

        /// <summary>
        /// Runs the bundled TAP-Windows installer (Services\OpenVPN\tap-windows.exe, the one DriverFixUC
        /// also offers) silently (/S, as NSIS installers take it) and waits for it. Needs administrator
        /// rights; Windows may still ask to trust the driver's publisher. Does nothing when the
        /// installer is not there.
        /// </summary>
        public static void InstallDriverCisco()
        {
            string installer = PublicClass.GetCurrentDirectori() + @"\Services\OpenVPN\tap-windows.exe";
            if (!File.Exists(installer))
            {
                PublicClass.Log("logVpnInfoo.txt", "InstallDriverCisco: no " + installer);
                return;
            }
            int exitCode = TunnelProcess.RunHidden(installer, "/S");
            CiscoDriver = exitCode == 0;
            PublicClass.Log("logVpnInfoo.txt", "InstallDriverCisco: exit code " + exitCode);
        }

        /// <summary>
        /// Removes the driver the installer above put in, with the uninstaller it leaves in
        /// Program Files\TAP-Windows. "/S" makes it silent and "_?=folder" makes it run in place, so
        /// that waiting for it waits for the removal (an NSIS uninstaller otherwise copies itself and
        /// returns at once). Does nothing when TAP-Windows is not installed.
        /// </summary>
        public static void UnistallDriverCisco()
        {
            string uninstaller = TunnelProcess.FindProgram(@"TAP-Windows\Uninstall.exe");
            if (uninstaller == null)
            {
                PublicClass.Log("logVpnInfoo.txt", "UnistallDriverCisco: TAP-Windows is not installed");
                return;
            }
            int exitCode = TunnelProcess.RunHidden(uninstaller, "/S _?=" + Path.GetDirectoryName(uninstaller));
            CiscoDriver = false;
            PublicClass.Log("logVpnInfoo.txt", "UnistallDriverCisco: exit code " + exitCode);
        }
    }
}
