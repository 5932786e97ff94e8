/*
 * Response wrapper whose Questions list is read from the JSON member named "0".
 */
using RestSharp.Deserializers;
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class ArrayQuestion
    {
        public string status { get; set; }

        [DeserializeAs(Name = "0")]
        public List<Question> Questions { get; set; }
    }
}
