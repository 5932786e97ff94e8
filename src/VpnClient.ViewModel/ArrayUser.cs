/*
 * Response wrapper with a status and two date strings at the top level, and the User list read
 * from member "0".
 */
using RestSharp.Deserializers;
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class ArrayUser
    {
        public string status { get; set; }
        public string iran_expdate { get; set; }
        public string iran_flogin_date { get; set; }

        [DeserializeAs(Name = "0")]
        public List<User> userList { get; set; }

      
    }
}
