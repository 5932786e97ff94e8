/*
 * Recovery response holding a status, a message in two forms, and user, account and toke_code
 * identifiers, all as strings.
 */
namespace VpnClient.ViewModel
{
    public class RequestRecovery
    {

        public string status { get; set; }
        public string en_message { get; set; }
        public string pr_message { get; set; }
        public string id_user { get; set; }
        public string id_account { get; set; }
        public string toke_code { get; set; }
    }
}
