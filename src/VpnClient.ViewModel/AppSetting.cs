/*
 * Plain record of application settings in which every property is a string, created_at and
 * updated_at included, so the consumer must parse any date or number. ArrayAppShare carries a list
 * of these under the response member named "0".
 */
using System.Windows;

namespace VpnClient.ViewModel
{
    public class AppSetting
    {
        public string id { get; set; }
        public string iran_varta_time { get; set; }
        public string flogin_iran_varta_time { get; set; }
        public string app_windows { get; set; }
        public string app_android { get; set; }
        public string app_androidtv { get; set; }
        public string app_iphone { get; set; }
        public string eng_rules { get; set; }
        public string per_rules { get; set; }
        public string code_chat { get; set; }
        public string app_name { get; set; }
        public string image_qrcode { get; set; }
        public string law { get; set; }
        public string development { get; set; }
        public string eng_law { get; set; }
        public string eng_development { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
    }
}
