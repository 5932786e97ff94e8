/*
 * Serializable pair of a host name string and an IP string.
 */
using System;

namespace VpnClient.ViewModel
{
    [Serializable]
    public class ExeptionIp
    {
        public string Host { set; get; }
        public string Ip { set; get; }
    }
}
