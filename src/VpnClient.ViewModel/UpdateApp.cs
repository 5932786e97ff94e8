/*
 * Update response: UpdateAppArray reads its UpdateApp list from member "0". Each UpdateApp holds a
 * download link, a version and change notes, all strings, so numeric ordering of version needs
 * parsing first.
 */
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class UpdateAppArray
    {
        public string status { get; set; }
        [RestSharp.Deserializers.DeserializeAsAttribute(Name = "0")]
        public List<UpdateApp> array { get; set; }

    }


    public class UpdateApp
    {
        public string id { get; set; }
        public string link_download_app { get; set; }
        public string version { get; set; }
        public string changes_en { get; set; }
        public string changes_pr { get; set; }
        public string updated_at { get; set; }
        public string created_at { get; set; }

    }
}
