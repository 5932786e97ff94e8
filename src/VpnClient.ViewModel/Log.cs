/*
 * Log response: a status string and a list of allLog pages.
 */
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class Log
    {
        public string status { get; set; }
        public List<allLog> all_log { get; set; }
      

    }
}
