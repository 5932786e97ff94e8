using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using VpnClient.Utilitis;
using VpnClient.ViewModel;

namespace VpnClient.Utilities
{
    /// <summary>
    /// The split-tunnelling hosts: each ExeptionIp has a route past the tunnel, added and deleted
    /// by the commands; this class only stores the list.
    /// </summary>
    public static class ExeptionIpMethods
    {
        public static string exeptionIpsPath = PublicClass.GetCurrentDirectori() + "\\ExeptionIps.Data";

        /// <summary>
        /// Never null: a missing, damaged or foreign file reads as an empty list.
        /// </summary>
        public static List<ExeptionIp> GetIps()
        {
            if (!File.Exists(exeptionIpsPath))
            {
                return new List<ExeptionIp>();
            }
            using (FileStream file = new FileStream(exeptionIpsPath, FileMode.Open, FileAccess.Read))
            {
                var formatter = new BinaryFormatter();
                formatter.Binder = new ExeptionIpSerializationBinder();
                try
                {
                    return formatter.Deserialize(file) as List<ExeptionIp> ?? new List<ExeptionIp>();
                }
                catch (Exception ex)
                {
                    PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnInfoo.txt", "Eror: " + ex.Message);
                    return new List<ExeptionIp>();
                }
            }
        }

        /// <summary>
        /// Adds to the caller's list, which the caller then shows, and saves it.
        /// </summary>
        public static void AddIp(ExeptionIp exeptionIp, List<ExeptionIp> exeptionIps)
        {
            exeptionIps.Add(exeptionIp);
            Save(exeptionIps);
        }

        /// <summary>
        /// Removes every entry with the same Host and Ip (the item comes from a list read earlier,
        /// so it is not the same object), and saves.
        /// </summary>
        public static void DeleteIp(ref List<ExeptionIp> exeptionIps, ExeptionIp exeptionIp)
        {
            exeptionIps.RemoveAll(f => f.Host == exeptionIp.Host && f.Ip == exeptionIp.Ip);
            Save(exeptionIps);
        }

        private static void Save(List<ExeptionIp> exeptionIps)
        {
            File.WriteAllBytes(exeptionIpsPath, PublicClass.GetFileBytes(exeptionIps));
        }

        /// <summary>
        /// The file may name only the list, its items and their array; any other type throws
        /// SerializationException, which GetIps turns into an empty list.
        /// </summary>
        private sealed class ExeptionIpSerializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == typeof(List<ExeptionIp>) || type == typeof(ExeptionIp) || type == typeof(ExeptionIp[]))
                    return type;
                throw new SerializationException("Type not allowed: " + typeName);
            }
        }
    }
}
