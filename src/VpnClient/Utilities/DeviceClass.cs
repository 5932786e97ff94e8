using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using VpnClient.Utilitis;

namespace VpnClient.Utilities
{
    /// <summary>
    /// A device setup class of this machine ("Network adapters", ...) with its devices, read
    /// through the Windows SetupAPI. winSplash and DriverFixUC look in it for the TAP adapter.
    /// </summary>
    public class DeviceClass
    {
        private const uint SPDRP_DEVICEDESC = 0x00;
        private const uint SPDRP_FRIENDLYNAME = 0x0C;
        private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        public string Description { get; }
        public IReadOnlyList<Device> Devices { get; }

        private DeviceClass(string description, IReadOnlyList<Device> devices)
        {
            Description = description;
            Devices = devices;
        }

        /// <summary>
        /// The classes of the devices that SetupDiGetClassDevs gives for these flags (the
        /// DeviceFiter values are its DIGCF flags), in the order their first device comes. A class
        /// with no device in the set is not listed. If the device set cannot be had, the failure
        /// is logged and the list is empty.
        /// </summary>
        public static IReadOnlyList<DeviceClass> Load(DeviceFiter filter)
        {
            IntPtr deviceSet = SetupDiGetClassDevs(IntPtr.Zero, null, IntPtr.Zero, (uint)filter);
            if (deviceSet == INVALID_HANDLE_VALUE)
            {
                PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnInfoo.txt", "Eror: SetupDiGetClassDevs " + Marshal.GetLastWin32Error());
                return new List<DeviceClass>();
            }
            try
            {
                var devicesByClass = new Dictionary<Guid, List<Device>>();
                var classOrder = new List<Guid>();
                var deviceInfo = new SP_DEVINFO_DATA();
                deviceInfo.cbSize = (uint)Marshal.SizeOf(typeof(SP_DEVINFO_DATA));
                for (uint index = 0; SetupDiEnumDeviceInfo(deviceSet, index, ref deviceInfo); index++)
                {
                    if (!devicesByClass.ContainsKey(deviceInfo.ClassGuid))
                    {
                        devicesByClass[deviceInfo.ClassGuid] = new List<Device>();
                        classOrder.Add(deviceInfo.ClassGuid);
                    }
                    // Device Manager shows the friendly name where there is one.
                    var name = GetDeviceProperty(deviceSet, ref deviceInfo, SPDRP_FRIENDLYNAME)
                        ?? GetDeviceProperty(deviceSet, ref deviceInfo, SPDRP_DEVICEDESC);
                    devicesByClass[deviceInfo.ClassGuid].Add(new Device(name));
                }
                return classOrder
                    .Select(classGuid => new DeviceClass(GetClassDescription(classGuid), devicesByClass[classGuid]))
                    .ToList();
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(deviceSet);
            }
        }

        /// <summary>
        /// A string property of the device, or null when the device has none.
        /// </summary>
        private static string GetDeviceProperty(IntPtr deviceSet, ref SP_DEVINFO_DATA deviceInfo, uint property)
        {
            var buffer = new byte[1024];
            if (!SetupDiGetDeviceRegistryProperty(deviceSet, ref deviceInfo, property, out uint regType, buffer, (uint)buffer.Length, out uint requiredSize))
            {
                return null;
            }
            return Encoding.Unicode.GetString(buffer, 0, (int)requiredSize).TrimEnd('\0');
        }

        private static string GetClassDescription(Guid classGuid)
        {
            var description = new StringBuilder(256);
            if (!SetupDiGetClassDescription(ref classGuid, description, description.Capacity, out int requiredSize))
            {
                return string.Empty;
            }
            return description.ToString();
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SP_DEVINFO_DATA
        {
            public uint cbSize;
            public Guid ClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(IntPtr classGuid, string enumerator, IntPtr hwndParent, uint flags);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, uint memberIndex, ref SP_DEVINFO_DATA deviceInfoData);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, uint property, out uint propertyRegDataType, byte[] propertyBuffer, uint propertyBufferSize, out uint requiredSize);

        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SetupDiGetClassDescription(ref Guid classGuid, StringBuilder classDescription, int classDescriptionSize, out int requiredSize);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);
    }
}
