/*
 * User record in which unixtime is an int and flogin a bool, while the dates and the day, hour and
 * minute values are strings. ArrayUser lists these under member "0".
 */
namespace VpnClient.ViewModel
{
    public class User
    {
        
        public string username { get; set; }
        public string password { get; set; }
        public string expdate { get; set; }
        public int unixtime { get; set; }
        public string flogin_date { get; set; }
        public string day { get; set; }
        public string hour { get; set; }
        public string minute { get; set; }
        public bool flogin { get; set; }
    }
}
