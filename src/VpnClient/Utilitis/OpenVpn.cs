using System;
using System.IO;

namespace VpnClient.Utilitis
{
    /// <summary>
    /// State and files shared by the OpenVPN protocols. The tunnel itself is run by
    /// VpnClient.Utilities.OpenVPNNew.
    /// </summary>
    public static class OpenVpn
    {
        /// <summary>
        /// True while openvpn reports its tunnel up. OpenVPNNew sets it; Vpns.CheckOpenVpnIsConnected
        /// polls it.
        /// </summary>
        public static bool openVPnIsConnect;

        /// <summary>
        /// Writes the file openvpn's --auth-user-pass reads: the user name on the first line and the
        /// password on the second. The folder is created when missing (C:\OpenVpnLogs does not exist
        /// on a new machine, and the config is downloaded into it next). An existing file is replaced.
        /// </summary>
        public static void WriteUserPass(string user, string pass, string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, user + Environment.NewLine + pass + Environment.NewLine);
        }
    }
}
