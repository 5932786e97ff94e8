namespace VpnClient.Wpf.CustomWindows
{
    /// <summary>
    /// Names for the values of winIndex.vpnPower (0 off, 1 connecting, 2 connected, 6 waiting).
    /// </summary>
    public static class VpnState
    {
        public const int Disconnected = 0;
    }
}
