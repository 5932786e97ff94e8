/*
 * Lets the user type a digits-only code and, on click, awaits RecoveryUC.SendRequest with first
 * argument 4, the code, id_user, toke_code and id_account.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using VpnClient.CustomUserControls.RecoveryAccount;

namespace VpnClient.Wpf.CustomUserControls.RecoveryAccount
{
    /// <summary>
    /// Interaction logic for ConfirmSMSRecoveryAccountUC.xaml
    /// </summary>
    public partial class ConfirmSMSRecoveryAccountUC : UserControl
    {
        /// <summary>
        /// These three values must be set by the host before the button is clicked, since they go
        /// into the request unchanged.
        /// </summary>
        public string id_user { get; set; }
        public string toke_code { get; set; }
        public string id_account { get; set; }
        public ConfirmSMSRecoveryAccountUC()
        {
            InitializeComponent();
        }

        private async void BtnSendSMS_Click(object sender, RoutedEventArgs e)
        {
            // Kept disabled during the awaited call so a repeated click cannot send a second
            // request.
            BtnSendSMS.IsEnabled = false;
            string textBoxInsert = TextBoxSMS.Text;
            await RecoveryUC.SendRequest(4, "", "", "", id_user, "", textBoxInsert,"", toke_code, id_account,false);
            BtnSendSMS.IsEnabled = true;
        }

        private void TextBoxInsert_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            if (Regex.IsMatch(textBox.Text, "[^0-9]"))
            {
                // Setting Text raises this handler again, so trimming repeats until no non-digit
                // remains; empty text never matches.
                textBox.Text = textBox.Text.Remove((textBox.Text.Length - 1));
            }
        }
    }
}
