/*
 * One page of a paged log listing. The page numbers, counts and URLs are all strings, and the
 * page's LogData entries are in data. Log holds a list of these pages.
 */
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class allLog
    {

        public string current_page { get; set; }
           public string from { get; set; }
           public string last_page { get; set; }
           public string next_page_url { get; set; }
           public string path { get; set; }
           public string per_page { get; set; }
           public string prev_page_url { get; set; }
           public string to { get; set; }
           public string total { get; set; }
           public List<LogData> data { get; set; }

    }
}
