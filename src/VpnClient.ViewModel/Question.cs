/*
 * Question record with a title and a description in eng and per forms, plus timestamp strings;
 * ArrayQuestion lists these under member "0".
 */
namespace VpnClient.ViewModel
{
    public class Question
    {
        public string id { get; set; }
        public string eng_title { get; set; }
        public string per_title { get; set; }
        public string eng_description { get; set; }
        public string per_description { get; set; }
        public string created_at { get; set; }
        public string updated_at { get; set; }
    }
}
