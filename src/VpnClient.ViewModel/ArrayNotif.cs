/*
 * Response wrapper whose Notifications list is read from the JSON member named "0".
 */
using RestSharp.Deserializers;
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class ArrayNotif
    {
        public string status { get; set; }

        [DeserializeAs(Name = "0")]
        public List<Notification> Notifications { get; set; }
    }
}
