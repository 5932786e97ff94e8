/*
 * Response wrapper whose serverlist, read from member "0", is a list of Server lists, so it is
 * nested one level deeper.
 */
using RestSharp.Deserializers;
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class ArrayServer
    {
        public string status { get; set; }

        [DeserializeAs(Name = "0")]
        public List<List<Server>> serverlist { get; set; }
    }
}
