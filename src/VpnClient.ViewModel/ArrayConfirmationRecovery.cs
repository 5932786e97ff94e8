/*
 * Response wrapper with a status, ConfirmationRecovery records in all_clients, and two message
 * strings, en_message and pr_message.
 */
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class ArrayConfirmationRecovery
    {
        public string status { get; set; }
        public List<ConfirmationRecovery> all_clients { get; set; }
        public string en_message { get; set; }
        public string pr_message { get; set; }
       
    }
}
