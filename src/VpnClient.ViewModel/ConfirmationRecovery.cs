/*
 * Account record used by ArrayConfirmationRecovery.all_clients and ArrayUpdateAcount.findclients.
 * Every field is a string, dates and user_active included. Several values come twice, once plain
 * and once with an eng_ prefix.
 */
namespace VpnClient.ViewModel
{
    public class ConfirmationRecovery
    {
        public string username { get; set; }
        public string name_account { get; set; }
        public string expiration_connection { get; set; }
        public string eng_expiration_connection { get; set; }
        public string flogin_date { get; set; }
        public string eng_flogin_date { get; set; }
        public string expiration_day { get; set; }
        public string password { get; set; }
        public string ibsng_password { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public string user_active { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
    }
}
