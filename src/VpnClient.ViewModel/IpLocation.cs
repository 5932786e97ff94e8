/*
 * IP address with countryNameEng, countryNamePer and a flag, all as strings.
 */
namespace VpnClient.ViewModel
{
    public class IpLocation
    {
        public string ip { get; set; }
        public string countryNameEng { get; set; }
        public string countryNamePer { get; set; }
        public string flag { get; set; }
    }
}
