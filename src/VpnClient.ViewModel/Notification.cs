/*
 * Notification records and the string splitting they rely on. List-like fields arrive as single
 * strings joined by '|'. The public wrapper properties split them through StringSplitter on every
 * read and build a new list each time. Notification and NotificationSeen share the same fields and
 * logic, except that NotificationSeen is Serializable, adds a seen flag, and turns a missing view
 * list into "" without raising an exception.
 */
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class Notification
    {
        public int id { get; set; }
        public string eng_title { get; set; }
        public string per_title { get; set; }
        public string eng_note { get; set; }
        public string per_note { get; set; }
        public string per_important { get; set; }
        public string eng_important { get; set; }
        /// <summary>
        /// Private raw '|'-joined string; the View_notification setter writes it and the getter
        /// reads it.
        /// </summary>
        string view_notification { get; set; }
        public string View_notification
        {
            get
            {
                // GetArrayFromString returns null for a null or empty string, so .Count throws and
                // the catch returns "". Otherwise the getter returns the number of pieces; for
                // example, "a|b|c" gives "3".
                try
                {
                    var count = StringSplitter.GetArrayFromString(this.view_notification, '|').Count;
                    return count.ToString();
                }
                catch (System.Exception)
                {
                    return "";
                    
                }
               
            }
            set
            {
                view_notification = value;
            }

        }
        public string eng_description { get; set; }
        public string per_description { get; set; }
        public string image_notification { get; set; }
        public string Image_notification
        {
            get
            {
                // Prefixes the stored name with a fixed upload base address; a null name yields
                // the bare base.
                return "http://vpn-panel.example/upload/" + image_notification;
            }
            set
            {
                image_notification = value;
            }

        }
        public string show_popup { get; set; }
        public string show_important { get; set; }
        public string image_slider { get; set; }
        public List<System.Uri> Image_slider
        {
            get
            {
                // Returns null when image_slider is null or empty. A piece that is not an absolute
                // URI makes the Uri constructor throw, and that exception reaches the caller.
                return StringSplitter.GetArrayUriFromString(this.image_slider, '|');
            }

        }
        public string video_slider { get; set; }
        public List<System.Uri> Video_slider
        {
            get
            {
                return StringSplitter.GetArrayUriFromString(this.video_slider, '|');
            }

        }
        public string iran_time { get; set; }
        public string create_at { get; set; }
        public string updated_at { get; set; }

    }
    /// <summary>
    /// Split helpers that return null, not an empty list, for null or "" input, so callers must
    /// check for null.
    /// </summary>
    public static class StringSplitter
    {
        public static List<string> GetArrayFromString(string strArray, char spillter)
        {
            if (strArray == null || strArray == "")
            {
                return null;
            }
            // Split keeps empty pieces: "a||b" gives three items and "a|" gives two, the empty
            // ones included.
            string[] arrayOfStrings = strArray.Split(spillter);

            List<string> list = new List<string>(arrayOfStrings);

            return list;
        }

        public static List<System.Uri> GetArrayUriFromString(string strArray, char spillter)
        {
            if (strArray == null || strArray == "")
            {
                return null;
            }
            string[] arrayOfStrings = strArray.Split(spillter);
            List<System.Uri> list = new List<System.Uri>();
            foreach (var item in arrayOfStrings)
            {
                // new Uri(string) needs an absolute URI, so an empty piece, such as one left by a
                // trailing '|', throws UriFormatException.
                list.Add(new System.Uri(item));
            }

            return list;
        }
    }
    /// <summary>
    /// Under [Serializable], formatters store fields. The raw strings, including the private
    /// view_notification, are kept along with seen, while the split lists are rebuilt on each read.
    /// </summary>
    [System.Serializable]
    public class NotificationSeen
    {
        public int id { get; set; }
        public string eng_title { get; set; }
        public string per_title { get; set; }
        public string eng_note { get; set; }
        public string per_note { get; set; }
        public string per_important { get; set; }
        public string eng_important { get; set; }
        string view_notification { get; set; }
        public string View_notification
        {
            get
            {
                // The null-conditional chain turns a null list into "" without raising an
                // exception; "a|b" gives "2".
                return StringSplitter.GetArrayFromString(this.view_notification, '|')?.Count.ToString() ?? "";
            }
            set
            {
                view_notification = value;
            }

        }

        public string eng_description { get; set; }
        public string per_description { get; set; }
        public string image_notification { get; set; }
        public string Image_notification
        {
            get
            {
                return "http://vpn-panel.example/upload/" + image_notification;
            }
            set
            {
                image_notification = value;
            }

        }
        public string show_popup { get; set; }
        public string show_important { get; set; }
        public string image_slider { get; set; }
        public List<System.Uri> Image_slider
        {
            get
            {
                return StringSplitter.GetArrayUriFromString(this.image_slider, '|');
            }

        }
        public string video_slider { get; set; }
        public List<System.Uri> Video_slider
        {
            get
            {
                return StringSplitter.GetArrayUriFromString(this.video_slider, '|');
            }

        }
        public string iran_time { get; set; }
        public string create_at { get; set; }
        public string updated_at { get; set; }
        public bool seen { get; set; }


    }
}
