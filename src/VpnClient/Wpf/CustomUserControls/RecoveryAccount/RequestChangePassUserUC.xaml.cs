/*
 * First step of the recovery flow. After the phone, username and password boxes are checked, the
 * button calls RecoveryUC.SendRequest with 1 as the first argument and with "2" or "1" chosen by
 * the static isChangePasswordMode. The code, token and id slots are left empty. Initilize sets the
 * title and icon for the mode, and a TextChanged handler keeps the phone box to digits.
 */
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VpnClient.CustomUserControls.RecoveryAccount;

namespace VpnClient.Wpf.CustomUserControls.RecoveryAccount
{
    /// <summary>
    /// Interaction logic for RequestChangePassUserUC.xaml
    /// </summary>
    public partial class RequestChangePassUserUC : UserControl
    {
       
        public RequestChangePassUserUC()
        {
            InitializeComponent();
            // The static mode flag is read only here, so it has to be set before the control is
            // constructed.
            Initilize();
        }
        
        /// <summary>
        /// Static, so every instance shares one value.
        /// </summary>
        public static bool isChangePasswordMode { get; set; }

        //khoi tao trang thai giao dien (change username - change password)
        private void Initilize()
        {
            //thay doi mat khau
            if (isChangePasswordMode)
            {
                TxtTitle.Text = Application.Current.Resources["StrChangePassword"] as string;
                TxtSubTitle.Text = Application.Current.Resources["StrInsertInfo"] as string;
                HintAssist.SetHint(TextBoxInsert, Application.Current.Resources["StrPhone"] as string);
                ImgUserPass.Source = Application.Current.Resources["IconPassword"] as ImageSource;
            }
            //thay doi username
            else
            {
                TxtTitle.Text = Application.Current.Resources["StrChangeUsername"] as string;
                TxtSubTitle.Text = Application.Current.Resources["StrInsertInfo"] as string;
                HintAssist.SetHint(TextBoxInsert, Application.Current.Resources["StrPhone"] as string);
                ImgUserPass.Source = Application.Current.Resources["IconUser"] as ImageSource;
            }
        }

        //gui ma sms ve
        private async void BtnSendSMS_Click(object sender, RoutedEventArgs e)
        {
            //kiem tra so dien thoai
            if (!CheckNumberIsCorrect(TextBoxInsert.Text, TextBoxUsername.Text, TextBoxPassword.Text))
            {
                // The warning goes on the phone box even when the failing check is an empty
                // username or password.
                HintAssist.SetHelperText(TextBoxInsert, Application.Current.Resources["StrWarningPhone"] as string);
                return;
            }

            string phone = TextBoxInsert.Text;
            string username = TextBoxUsername.Text;
            string password = TextBoxPassword.Text;

            //thay doi pass
            if (isChangePasswordMode)
            {
                //gui ma di xac minh
                BtnSendSMS.IsEnabled = false;
                await RecoveryUC.SendRequest(1, username, password, "", "", "2", "", phone, "", "", isChangePasswordMode);
                BtnSendSMS.IsEnabled = true;
            }
            //thay doi username
            else
            {
                //gui ma di xac minh muon thay doi uname
                BtnSendSMS.IsEnabled = false;
                await RecoveryUC.SendRequest(1, username, password, "", "", "1", "", phone, "", "", isChangePasswordMode);
                BtnSendSMS.IsEnabled = true;
            }
        }

        //kiem tra so dien thoai
        private bool CheckNumberIsCorrect(string phone, string username, string password)
        {
            // Passes only an 11-character phone starting with "09" together with a non-empty
            // username and password; a 10-digit phone or an empty password returns false.
            if (phone.Length == 11 && username.Length > 0 && password.Length > 0)
            {
                if (phone.StartsWith("09"))
                {
                    return true;
                }
                else return false;
            }
            else return false;
        }

        //chỉ được nhập số
        private void TextBoxInsert_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            if (Regex.IsMatch(textBox.Text, "[^0-9]"))
            {
                // Drops the last character whenever any non-digit is present. Setting Text raises
                // TextChanged again, so a pasted "12a34" shrinks to "12a3", "12a" and then "12".
                // Empty text never matches, so Remove is not reached on an empty string.
                textBox.Text = textBox.Text.Remove(textBox.Text.Length - 1);
            }
        }
    }
}
