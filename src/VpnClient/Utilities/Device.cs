namespace VpnClient.Utilities
{
    /// <summary>
    /// One device of a DeviceClass, by the name Device Manager shows for it.
    /// </summary>
    public class Device
    {
        public string Name { get; }

        public Device(string name)
        {
            Name = name;
        }
    }
}
