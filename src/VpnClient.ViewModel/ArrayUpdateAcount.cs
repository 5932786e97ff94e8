/*
 * Response wrapper shaped like ArrayConfirmationRecovery, except that its ConfirmationRecovery
 * records arrive under findclients, not all_clients.
 */
using System.Collections.Generic;

namespace VpnClient.ViewModel
{
    public class ArrayUpdateAcount
    {
        public string status { get; set; }
        public List<ConfirmationRecovery> findclients { get; set; }
        public string en_message { get; set; }
        public string pr_message { get; set; }
       
    }
}
