using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VpnClient.Utilities;

namespace VpnClient.Utilitis
{
    /// <summary>
    /// The firewall kill switch. The apps file lists the programs that are blocked right now, one
    /// "name+++path" line each, ended by CRLF, as KillSwitchListUC.ReadkillSwitchApps reads it.
    /// Each listed program has an outbound block rule in the Windows firewall. Vpns allows the
    /// listed programs when the tunnel is up and blocks them again when it goes down.
    /// </summary>
    public static class KillSwitch
    {
        public static string KillSwitchAppsPath = PublicClass.GetCurrentDirectori() + "\\KillSwitchApps.txt";

        private const string Separator = "+++";
        private const string NewLine = "\r\n";

        /// <summary>
        /// Vpns starts a block or allow for every listed program without awaiting them, so the
        /// read and rewrite of the apps file is done by one of them at a time.
        /// </summary>
        private static readonly object appsFileLock = new object();

        /// <summary>
        /// Adds the block rule and the line. A program that is listed already is left as it is:
        /// disconnecting blocks every listed program again, and it can run more than once.
        /// </summary>
        public static Task RunKillSwitchBlock(string safeName, string fullPath)
        {
            return Task.Run(() =>
            {
                lock (appsFileLock)
                {
                    var lines = ReadLines();
                    if (lines.Any(line => IsLineOf(line, fullPath)))
                    {
                        return;
                    }
                    TunnelProcess.RunHidden("netsh", "advfirewall firewall add rule name=\"" + safeName + "\" dir=out action=block program=\"" + fullPath + "\" enable=yes");
                    lines.Add(safeName + Separator + fullPath);
                    WriteLines(lines);
                }
            });
        }

        /// <summary>
        /// Deletes the block rule of that program and its line.
        /// </summary>
        public static Task RunKillSwitchAllow(string safeName, string fullPath)
        {
            return Task.Run(() =>
            {
                lock (appsFileLock)
                {
                    TunnelProcess.RunHidden("netsh", "advfirewall firewall delete rule name=\"" + safeName + "\" program=\"" + fullPath + "\"");
                    var lines = ReadLines();
                    lines.RemoveAll(line => IsLineOf(line, fullPath));
                    WriteLines(lines);
                }
            });
        }

        /// <summary>
        /// Turns the Windows firewall on for every profile, so the block rules take effect.
        /// </summary>
        public static void StartFireWall()
        {
            TunnelProcess.RunHidden("netsh", "advfirewall set allprofiles state on");
        }

        /// <summary>
        /// Turns the Windows firewall off for every profile; the rules stay but do nothing.
        /// </summary>
        public static void OffFireWall()
        {
            TunnelProcess.RunHidden("netsh", "advfirewall set allprofiles state off");
        }

        /// <summary>
        /// The path is the part after the separator, as ReadkillSwitchApps splits it.
        /// </summary>
        private static bool IsLineOf(string line, string fullPath)
        {
            var fields = line.Split(new string[] { Separator }, StringSplitOptions.None);
            return fields.Length > 1 && fields[1] == fullPath;
        }

        private static List<string> ReadLines()
        {
            if (!File.Exists(KillSwitchAppsPath))
            {
                return new List<string>();
            }
            return File.ReadAllText(KillSwitchAppsPath)
                .Split(new string[] { NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .ToList();
        }

        private static void WriteLines(List<string> lines)
        {
            File.WriteAllText(KillSwitchAppsPath, string.Concat(lines.Select(line => line + NewLine)));
        }
    }
}
