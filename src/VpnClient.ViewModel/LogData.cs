/*
 * Log entry record, plus the nested date object that carries its creation time; Created_at
 * flattens that nested list into one string.
 */
using System.Collections.Generic;

namespace VpnClient.ViewModel

{
  public class LogData
    {
        public string id { get; set; }
        public string item_products { get; set; }
        public string unit_price { get; set; }
        public string payment { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string name_factor { get; set; }
        public string per_created_at { get; set; }
        /// <summary>
        /// Returns the date of the first created_at entry, or "" when the list is null, empty, or
        /// its first date is null. For example, entries dated X and then Y give X. The setter
        /// ignores assignments.
        /// </summary>
        public string Created_at
        {
            get
            {
                if (this.created_at == null)
                {
                    return "";
                }
                else if (this.created_at.Count > 0)
                {
                    if (this.created_at[0].date == null)
                    {
                        return "";
                    }
                    else
                    {
                        return this.created_at[0].date;
                    }
                }
                else
                {
                    return "";
                }
            }
            set
            {

            }
        }

        /// <summary>
        /// List of date objects; Created_at reads only element 0.
        /// </summary>
        public List<LogDataCreated> created_at { get; set; }
    }


    public class LogDataCreated
    {
        public string date { get; set; }
        public string timezone_type { get; set; }
        public string timezone { get; set; }
    }
}
