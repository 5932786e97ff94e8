/*
 * Single-field record holding a phone number string.
 */
namespace VpnClient.ViewModel
{
    public class Profile
    {
        public string phone { get; set; }
    }
}
