/*
 * Response wrapper whose serverlist of BinanceServer records is read from the JSON member named
 * "0".
 */
using RestSharp.Deserializers;
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class ArrayBinanceServer
    {
        public string status { get; set; }

        [DeserializeAs(Name = "0")]
        public List<BinanceServer> serverlist { get; set; }
    }
}
