// Stand-in for the ShadowsocksR controller's server entry (Shadowsocks.Model), written for this
// project from the way winIndex.xaml.cs fills configs[0].
using System.Runtime.Serialization;

namespace Shadowsocks.Model
{
    /// <summary>
    /// One ShadowsocksR server: address, port, password, cipher and obfuscation plug-in.
    /// </summary>
    [DataContract]
    public class Server
    {
        [DataMember(Name = "server")]
        public string server = string.Empty;

        [DataMember(Name = "server_port")]
        public int server_port;

        [DataMember(Name = "password")]
        public string password = string.Empty;

        [DataMember(Name = "method")]
        public string method = string.Empty;

        [DataMember(Name = "obfs")]
        public string obfs = string.Empty;
    }
}
