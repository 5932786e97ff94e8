/*
 * DNS choice for display: two server address strings, a title and an image Uri.
 */
using System;

namespace VpnClient.ViewModel
{
    public class Dns
    {
        public string Dns1 { get; set;}
        public string Dns2 { get; set;}
        public string Title { get; set; }
        public Uri Img { get; set;}
    }
}
