/*
 * Collects a phone number and, on click, checks it before awaiting RecoveryUC.SendRequest with
 * first argument 3 and the number as the eighth argument; a rejected number only shows the
 * StrWarningPhone resource as helper text.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;
using VpnClient.CustomUserControls.RecoveryAccount;

namespace VpnClient.Wpf.CustomUserControls.RecoveryAccount
{
    /// <summary>
    /// Interaction logic for RequestSmsUC.xaml
    /// </summary>
    public partial class RequestSmsUC : UserControl
    {
        public RequestSmsUC()
        {
            InitializeComponent();
        }

        private async void BtnSendSMS_Click(object sender, RoutedEventArgs e)
        {
            // The helper text is not cleared here, so a warning from an earlier failed try stays
            // shown after a valid number.
            if (!CheckNumberIsCorrect(TextBoxInsert.Text ))
            {
                HintAssist.SetHelperText(TextBoxInsert, Application.Current.Resources["StrWarningPhone"] as string);
                return;
            }

            BtnSendSMS.IsEnabled = false;
            string textBoxInsert = TextBoxInsert.Text;
            await RecoveryUC.SendRequest(3, "","","", "", "", "", textBoxInsert, "", "",false);
            BtnSendSMS.IsEnabled = true;
        }

        private bool CheckNumberIsCorrect(string phone)
        {
            // Example: "09123456789" has 11 characters and starts with "09", so it passes;
            // "9123456789" fails on length alone.
            if (phone.Length != 11) { return false; }
            if (phone.StartsWith("09"))
            {
                return true;
            }
            else
                return false;
        }

        private void TextBoxInsert_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            if (Regex.IsMatch(textBox.Text, "[^0-9]"))
            {
                // Only the last character is removed, and the change re-enters this handler, so
                // pasting "09a12" strips back to "09".
                textBox.Text = textBox.Text.Remove((textBox.Text.Length - 1));
            }
        }
    }
}
