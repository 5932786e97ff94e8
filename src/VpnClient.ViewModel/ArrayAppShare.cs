/*
 * Response wrapper whose Array is filled, through RestSharp's DeserializeAs, from the JSON member
 * named "0".
 */
using RestSharp.Deserializers;
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class ArrayAppShare
    {
        public string status { get; set; }

        [DeserializeAs(Name = "0")]
        public List<AppSetting> Array { get; set; }
    }
}
