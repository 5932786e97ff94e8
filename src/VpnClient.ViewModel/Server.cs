/*
 * Server entry in which every field is a string except countery_icon, a Uri that starts null.
 * ArrayServer delivers these as nested lists. Numeric-looking values such as port_shadowsocks are
 * strings and must be parsed before they can be used as numbers.
 */
using System;

namespace VpnClient.ViewModel

{
    public class Server
    {
        public Uri countery_icon { get; set; } = default;
        public string ipName { get; set; }
        public string perIpName { get; set; }
        public string address { get; set; }
        public string Config_type { get; set; }
        public string platform { get; set; }
        public string presharekey { get; set; }
        public string wireguard { get; set; }
        public string udp_openvpn { get; set; }
        public string tcp_openvpn { get; set; }
        public string server_shadowsocks { get; set; }
        public string port_shadowsocks { get; set; }
        public string password_shadowsocks { get; set; }
        public string obfs_shadowsocks { get; set; }
        public string encryption_shadowsocks { get; set; }
        public string ssrlink_shadowsocks { get; set; }
    }
}
