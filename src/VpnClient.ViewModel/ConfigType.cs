/*
 * Holds configuration type names: three string constants and the Config enum. The enum's sixteen
 * members take the values 0 to 15 in the order declared, so inserting or reordering a member
 * shifts the number of every member after it.
 */
namespace VpnClient.ViewModel
{
    public static class ConfigType
    {
        public const string WelvitroPlus = "WELVITRO+";
        public const string SSR = "ShadowSocks";
        public const string Binance = "Binance";
        public enum Config
        {
            VPN,
            CISCO,
            OPENVPN,
            IPSEC,
            IKEV2,
            L2TP,
            PPTP,
            SSTP,
            OPENCONNECT,
            KERIO,
            SMART,
            هوشمند,
            VpnOnly,
            L2tpOnly,
            Ikev2Only,
            SstpOnly
        };
    }
   
}
