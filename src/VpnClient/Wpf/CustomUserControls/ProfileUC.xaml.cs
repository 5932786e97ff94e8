/*
 * Shows the signed-in account's profile and switches the menu area to the edit-profile,
 * change-password and log screens. The constructor stores itself in the static ProfileStatic and
 * starts InitilizeProfileUC, which fetches login data into winSplash.Users and writes the fields
 * through ProfileStatic. Each navigation handler wraps the target control in a new RecoveryUC and
 * makes it the only child of Vpns.winIndexStatic.GridMenu. The isProcessing flag blocks repeated
 * log loads and the other two navigation clicks while logs are being fetched.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using VpnClient.CustomUserControls.Logs;
using VpnClient.CustomUserControls.RecoveryAccount;
using VpnClient.Properties;
using VpnClient.Utilitis;
using VpnClient.Wpf.CustomUserControls.RecoveryAccount;
using VpnClient.Wpf.CustomWindows;

namespace VpnClient.Wpf.CustomUserControls
{
    public partial class ProfileUC : UserControl
    {
        public ProfileUC()
        {
            InitializeComponent();
            // Must be set before InitilizeProfileUC runs, because that static method writes into
            // whichever instance ProfileStatic holds once its fetch finishes.
            ProfileStatic = this;
            InitilizeProfileUC();
        }
        public static ProfileUC ProfileStatic { get; set; }

        // get profile from api ( async )
        private static async Task GetProfileApi()
        {
            // The login call runs on a thread-pool thread and only assigns winSplash.Users; the
            // controls are filled after the await, back in InitilizeProfileUC.
            await Task.Run(async () =>
            {
                winSplash.Users = await JsonToClass.GetLoginAsync(Settings.Default.UrlApi, Settings.Default.Username, PublicClass.UnprotectPassword(Settings.Default.Password), winSplash.myProxy);
            });
        }

        // unseen soem digits of the phone number 
        private static string UnSeenPhone(string phone)
        {
            // Masks the characters at zero-based positions 4, 5 and 6 and keeps the length, e.g.
            // "09121234567" becomes "0912***4567"; input of four characters or fewer comes back
            // unchanged.
            int counter = 0;
            var newPhone = new StringBuilder();
            foreach (var item in phone)
            {
                if (counter > 3 && counter < 7)
                {
                    newPhone.Append('*');
                }
                else
                {
                    newPhone.Append(item);
                }
                counter++;
            }
            return newPhone.ToString();
        }

        public static async void InitilizeProfileUC()
        {
            // A failure in the fetch is raised at this await, before the try block below.
            await GetProfileApi();

            // Any missing user or empty list stops filling at that point with no message; fields
            // set before the failure keep their values.
            try
            {
                // show day remain
                ProfileUC.ProfileStatic.TxtDayRemaining.Text = winSplash.Users[0].userList[0].day;
                // set username
                ProfileUC.ProfileStatic.TxtUsername.Text = winSplash.Users[0].userList[0].username;
                // Set Phone Number
                if (winSplash.Profiles != null && winSplash.Profiles.phone != null)
                {
                    var phone = winSplash.Profiles.phone;
                    ProfileUC.ProfileStatic.TxtPhone.Text = UnSeenPhone(phone);
                }

                // With En set, the server's date strings are shown as received; otherwise they are
                // parsed and shown in the Persian calendar. A parse failure on the first-login
                // date also skips the expiry date.
                if (Settings.Default.En)
                {
                    ProfileUC.ProfileStatic.TxtFirstlogin.Text = winSplash.Users[0].userList[0].flogin_date;
                    ProfileUC.ProfileStatic.TxtExpireDate.Text = winSplash.Users[0].userList[0].expdate;
                }
                else
                {
                    try
                    {
                        // firstlogin
                        {
                            var dateTime = GetDateTimeFromString(winSplash.Users[0].userList[0].flogin_date);
                            ProfileUC.ProfileStatic.TxtFirstlogin.Text = GetPersinDate(dateTime);
                        }

                        // expire
                        {
                            DateTime dateTimeExpre = GetDateTimeFromString(winSplash.Users[0].userList[0].expdate);
                            ProfileUC.ProfileStatic.TxtExpireDate.Text = GetPersinDate(dateTimeExpre);
                        }

                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // get persian date
        private static string GetPersinDate(DateTime d)
        {
            // Parts are not zero-padded, so hour 9 and minute 5 print as "9:5".
            PersianCalendar persian = new PersianCalendar();
            return string.Format("{0}/{1}/{2} {3}:{4}",
                persian.GetYear(d),
                persian.GetMonth(d),
                persian.GetDayOfMonth(d),
                persian.GetHour(d),
                persian.GetMinute(d));
        }

        // convert string to datetimer
        private static DateTime GetDateTimeFromString(string str)
        {
            // Parses with the current culture and throws FormatException on text it cannot read,
            // which the caller catches.
            var date = DateTime.Parse(str);
            return date;
        }

        // back button
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Gets the first window to return 
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            // The previous menu content is dropped and a fresh Menu is built each time.
            Vpns.winIndexStatic.GridMenu.Children.Add(new Menu());
        }

        // edit profile  button
        private void BtnEditProfire_Click()
        {
            // Edit mode is selected through a static flag that all RequestChangePassUserUC
            // instances share, so it is set before the instance is built.
            RequestChangePassUserUC.isChangePasswordMode = false;
            RequestChangePassUserUC uc = new RequestChangePassUserUC();
            RecoveryUC ucParent = new RecoveryUC();
            ucParent.backToMenu = true;
            ucParent.GridUserControl.Children.Add(uc);
            // The full grid is hidden while the wrapper fills GridMenu.
            Vpns.winIndexStatic.GridFull.Visibility = Visibility.Hidden;
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(ucParent);
        }

        // change password   button
        private void BtnChangePassword_Click()
        {
            // Same path as edit profile; only the static flag differs.
            RequestChangePassUserUC.isChangePasswordMode = true;
            RequestChangePassUserUC uc = new RequestChangePassUserUC();
            RecoveryUC ucParent = new RecoveryUC();
            ucParent.backToMenu = true;
            ucParent.GridUserControl.Children.Add(uc);
            Vpns.winIndexStatic.GridFull.Visibility = Visibility.Hidden;
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(ucParent);
        }

        // btn logs 
        private bool isProcessing = false;
        private async void BtnLogs_Click()
        {
            // The flag is set before the await, so a second click during the fetch returns here.
            if (isProcessing)
                return;
            isProcessing = true;
            LogsUC uc = new LogsUC();
            uc.ListBoxLogs.ItemsSource = await GetLogs();
            RecoveryUC ucParent = new RecoveryUC();
            ucParent.backToMenu = true;
            ucParent.GridUserControl.Children.Add(uc);
            Vpns.winIndexStatic.GridFull.Visibility = Visibility.Hidden;
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(ucParent);
            isProcessing = false;
        }
        /// <summary>
        /// Fetches the first page of logs, then follows next_page_url and appends each page's data
        /// until a page has no next URL or no data. For example, three pages where only the last
        /// has no next URL take three requests and return every entry in page order. Any exception
        /// while paging is caught, and the entries gathered so far are returned.
        /// </summary>
        private async Task<System.Collections.Generic.List<ViewModel.LogData>> GetLogs()
        {
            var username = Settings.Default.Username;
            string password = PublicClass.UnprotectPassword(Settings.Default.Password);
            string urlApp = Settings.Default.UrlApi;
            var proxy = winSplash.myProxy;
            var request = await JsonToClass.GetLogsAsync(urlApp, proxy, username, password);
            var lst = new System.Collections.Generic.List<ViewModel.LogData>();
            try
            {
                if (request != null)
                    if (request.all_log != null)
                        if (request.all_log.Count > 0)
                        {
                            // Null data on the first page throws inside the try, so the result is
                            // an empty list.
                            lst.AddRange(request.all_log[0].data);
                            while (request.all_log[0].data != null)
                            {
                                if (request.all_log[0].next_page_url != null)
                                {
                                    request = await JsonToClass.GetCustomLogsAsync(urlApp, proxy, username, password, request.all_log[0].next_page_url);
                                    if (request != null)
                                        if (request.all_log.Count > 0)
                                            lst.AddRange(request.all_log[0].data);
                                }
                                else
                                    break;
                            }
                        }
            }
            catch (Exception)
            {
            }
            return lst;
        }
        private void TextBlock_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Ignored while logs load, so this click does not replace the screen that
            // BtnLogs_Click is about to show.
            if (isProcessing) return;  
            BtnEditProfire_Click();
        }
        private void TextBlock_PreviewMouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (isProcessing) return;  
            BtnChangePassword_Click();
        }
        private void Grid_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // No check here; BtnLogs_Click applies the isProcessing guard itself.
            BtnLogs_Click();
        }
    }
}
