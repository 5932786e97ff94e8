/*
 * Server record whose connection fields are all strings; photoserver stores the image path as a
 * Uri, and Photoserver derives a full address from it.
 */
using System;

namespace VpnClient.ViewModel
{
    public class BinanceServer
    {
        public string id { get; set; }
        public string eng_nameserver { get; set; }
        public string per_nameserver { get; set; }
        public string name_protocol { get; set; }
        public string platform { get; set; }
        public Uri photoserver { get; set; }
        /// <summary>
        /// The getter appends photoserver's text to a fixed upload base address: "a.png" gives base
        /// plus "a.png", and a null photoserver gives the bare base. The setter discards any
        /// assigned value.
        /// </summary>
        public Uri Photoserver { 
            get {
                return new Uri("http://vpn-panel.example/upload/" + photoserver);
            }
            set {
            }
        }
        public string ip { get; set; }
        public string presharekey { get; set; }
        public string wireguard { get; set; }
        public string udp_openvpn { get; set; }
        public string tcp_openvpn { get; set; }
        public string port_socks { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
    }
}
