/*
 * Second step of the recovery flow for changing a password or a username. The static
 * isChangePasswordMode picks the labels, hints and visible boxes. The button passes the entered
 * values, the SMS code and the id and token properties to RecoveryUC.SendRequest, with 2 as its
 * first argument. In password mode the two passwords must match before anything is sent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MaterialDesignThemes.Wpf;
using VpnClient.CustomUserControls.RecoveryAccount;

namespace VpnClient.Wpf.CustomUserControls.RecoveryAccount
{
    /// <summary>
    /// Interaction logic for ConfirmationChangePassUserUC.xaml
    /// </summary>
    public partial class ConfirmationChangePassUserUC : UserControl
    {
        /// <summary>
        /// Sent as the second argument of SendRequest in password mode; the username branch sends
        /// the new name from TextBoxUserPass in that position instead.
        /// </summary>
        public string username = "";

        public ConfirmationChangePassUserUC()
        {
            InitializeComponent();
            // Initilize reads the static isChangePasswordMode only here, so the flag must be set
            // before the control is created; changing it later does not relabel an existing
            // instance.
            Initilize();
        }

        /// <summary>
        /// Static, so every instance shares one value; this flag is separate from
        /// RequestChangePassUserUC's flag of the same name.
        /// </summary>
        public static bool isChangePasswordMode { get; set; }
        public string id_user { get; set; }
        public string toke_code { get; set; }
        public string id_account { get; set; }

        //khoi tao trang thai giao dien (change username - change password)
        private void Initilize()
        {
            //thay doi mat khau
            if (isChangePasswordMode)
            {
                TxtTitle.Text = Application.Current.Resources["StrChangePassword"] as string;
                TxtSubTitle.Text = Application.Current.Resources["StrInsertInfo"] as string;
                HintAssist.SetHint(TextBoxUserPass, Application.Current.Resources["StrPasswordNew"] as string);
                HintAssist.SetHint(TextBoxConfirmatonPassword, Application.Current.Resources["StrPasswordNew"] as string);
                BorderConfirmationPass.Visibility = Visibility.Visible;
                ImgUserPass.Source = Application.Current.Resources["IconPassword"] as ImageSource;
            }
            //thay doi username
            else
            {
                TxtTitle.Text = Application.Current.Resources["StrChangeUsername"] as string;
                TxtSubTitle.Text = Application.Current.Resources["StrInsertInfo"] as string;
                HintAssist.SetHint(TextBoxUserPass, Application.Current.Resources["StrUserNameNew"] as string);
                // Puts BorderSMS in grid row 2 in username mode; the password branch leaves its
                // row unchanged.
                Grid.SetRow(BorderSMS, 2);
                BorderConfirmationPass.Visibility = Visibility.Collapsed;
                ImgUserPass.Source = Application.Current.Resources["IconUser"] as ImageSource;
            }
        }


        //xac nhan thay doi
        private async void BtnSendSMS_Click(object sender, RoutedEventArgs e)
        {
            //thay doi mat khau
            if (isChangePasswordMode)
            {
                //kiem tra mat khau hop le
                if (!CheckPassAndCofirmPassIsOk(TextBoxUserPass.Text, TextBoxConfirmatonPassword.Text))
                {
                    // A mismatch puts the same warning on both boxes and returns before the button
                    // is disabled, so nothing is sent.
                    HintAssist.SetHelperText(TextBoxConfirmatonPassword, Application.Current.Resources["StrHintSamePass"] as string);
                    HintAssist.SetHelperText(TextBoxUserPass, Application.Current.Resources["StrHintSamePass"] as string);
                    return;
                }

                //gui ma di xac minh
                BtnSendSMS.IsEnabled = false;
                string textBoxConfirmPass = TextBoxConfirmatonPassword.Text;
                string textBoxPass = TextBoxUserPass.Text;
                string textBoxSMS = TextBoxSMS.Text;

                // Password mode sends the username field, both passwords and "2" as the sixth
                // argument. The username branch below sends the new name, empty password slots and
                // "1".
                await RecoveryUC.SendRequest(2, username, textBoxPass, textBoxConfirmPass, id_user, "2", textBoxSMS, "", toke_code, id_account, isChangePasswordMode);
                BtnSendSMS.IsEnabled = true;
            }
            //thay doi username
            else
            {
                //gui ma di xac minh
                BtnSendSMS.IsEnabled = false;
                string textBoxConfirmPass = TextBoxConfirmatonPassword.Text;
                string textBoxPass = TextBoxUserPass.Text;
                string textBoxSMS = TextBoxSMS.Text;

                await RecoveryUC.SendRequest(2, textBoxPass, "", "", id_user, "1", textBoxSMS, "", toke_code, id_account, isChangePasswordMode);
                BtnSendSMS.IsEnabled = true;
            }
        }

        //kiem tra 2 mat khau giong nhau
        private bool CheckPassAndCofirmPassIsOk(string pass, string confirmPass)
        {
            // Plain ordinal string equality: case matters, and two empty boxes count as matching.
            return pass == confirmPass;
        }
    }
}
