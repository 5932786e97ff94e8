/*
 * Runs the login window: the constructor picks a theme logo, publishes two grids through static
 * fields and restores the saved window size and position. On the login click, GetArrayUser calls
 * the login API and keeps the result only when its first user has a positive day count. On success
 * the returned credentials are written to application settings, the users and profiles are handed
 * to winSplash, and the winIndex window opens. On failure a message dialog shows and closes itself
 * after three seconds. The show-password toggle keeps a PasswordBox and a plain TextBox in sync
 * through the showPassword flag, which the login click also reads.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using VpnClient.Utilities;
using VpnClient.Wpf.CustomUserControls.RecoveryAccount;
using VpnClient.Wpf.CustomWindows;

namespace VpnClient.Wpf.Pages
{
    public partial class winLogin : Window
    {
        /// <summary>
        /// True while the plain TextBox is the visible password field, so it holds the current text
        /// rather than the PasswordBox.
        /// </summary>
        bool showPassword = false;
        /// <summary>
        /// Set in the constructor so other classes can reach these grids; a later instance
        /// overwrites the earlier one's values.
        /// </summary>
        public static System.Windows.Controls.Grid GridLoginStatic;
        public static System.Windows.Controls.Grid GridUserControlStatic;
        public winLogin()
        {
            Utilitis.PublicClass.Log("logVpnWelvitro.txt", "Processing1 WinLogin");

            InitializeComponent();
            Utilitis.PublicClass.Log("logVpnWelvitro.txt", "Processing2 WinLogin");
            if (Properties.Settings.Default.Dark)
            {
                // The pack URI is built from the running assembly's name, so the logo is loaded
                // from that assembly's embedded resources.
                ImgLogo.Source = new System.Windows.Media.Imaging.BitmapImage(
                        new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/LogoDark.png", UriKind.Absolute));
            }
            else
            {
                ImgLogo.Source = new System.Windows.Media.Imaging.BitmapImage(
                       new Uri(@"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/logoWhite.png", UriKind.Absolute));
            }

            Utilitis.PublicClass.Log("logVpnWelvitro.txt", "Processing3 WinLogin");
            GridLoginStatic = gRid;
            GridUserControlStatic = GridRecovery;

            // Runs after InitializeComponent so the saved geometry overrides the sizes from the
            // markup.
            SetPreference();
            Utilitis.PublicClass.Log("logVpnWelvitro.txt", "Processing Final WinLogin");
        }

        private void SetPreference()
        {
            UserPreferences.Load();

            // A stored size of 0 means no value was saved, and the window keeps its default size.
            if (UserPreferences._windowHeight != 0)
            {
                this.Height = UserPreferences._windowHeight;
            }
            if (UserPreferences._windowWidth != 0)
            {
                this.Width = UserPreferences._windowWidth;
            }
            // Position needs a value above 1: a saved Top of 1, 0 or a negative number leaves the
            // default position.
            if (UserPreferences._windowTop > 1)
            {
                this.Top = UserPreferences._windowTop;
            }
            if (UserPreferences._windowLeft > 1)
            {
                this.Left = UserPreferences._windowLeft;
            }
        }

        private async void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            Progressbar.IsIndeterminate = true;
            CardProgressbar.Visibility = System.Windows.Visibility.Visible;
            this.BtnLogin.IsEnabled = false;

            // While the password is shown, edits go to the TextBox only, so it is copied back
            // before Password is read.
            if (showPassword)
            {
                TextboxPassword.Password = TextboxPasswordShow.Text;
            }

            var result = await GetArrayUser(TextboxUserName.Text, TextboxPassword.Password);

            if (result != null)
            {
                if (result.Count > 0)
                {
                    // Called only on success; it saves the credentials from the server response,
                    // not the typed ones.
                    StoreLoginInResources(TextboxUserName.Text, TextboxPassword.Password, result);
                    winSplash.Users = result;

                    winIndex winIndex = new winIndex();

                    // The notification badge is set on the new window before it is shown.
                    if (winSplash.NotSeenNotifsCount > 0)
                    {
                        winIndex.BorderNotof.Visibility = Visibility.Visible;
                        winIndex.TxtNotifCount.Text = winSplash.NotSeenNotifsCount.ToString();
                    }
                    // Profiles are fetched with the typed credentials and awaited, so winIndex
                    // opens only after this call returns.
                    winSplash.Profiles = await Utilitis.JsonToClass.GetProfileAsync(Properties.Settings.Default.UrlApi, winSplash.myProxy, TextboxUserName.Text, TextboxPassword.Password);
                    winIndex.Show();
                    winSplash.CloseApp(this);
                }
                else
                {
                    // Each failure branch restores the progress card, the progress bar and the
                    // button so the user can try again.
                    ShowToast(Application.Current.FindResource("StrExpireLogin") as string);
                    this.CardProgressbar.Visibility = System.Windows.Visibility.Collapsed;
                    Progressbar.IsIndeterminate = false;
                    this.BtnLogin.IsEnabled = true;
                }
            }
            else
            {
                ShowToast(Application.Current.FindResource("StrWrongInfoLogin") as string);
                this.CardProgressbar.Visibility = System.Windows.Visibility.Collapsed;
                Progressbar.IsIndeterminate = false;
                this.BtnLogin.IsEnabled = true;
            }

        }///BtnLogin_Click
        private void ShowToast(string strMsg)
        {
            TxtDialogHostDesc.Text = strMsg;
            DialoHostDesc.IsOpen = true;

            // Each call makes its own timer; the tick stops it on the first fire, so the dialog
            // closes once, three seconds later.
            var timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(3);
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DialoHostDesc.IsOpen = false;
                });
            };
            timer.Start();
        }
        private bool CheckLoginInResources()
        {
            if (Application.Current.FindResource("StrUserNameLogin") == null && Application.Current.FindResource("StrPasswordLogin") == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Takes the first user of the first returned entry; the password goes through
        /// ProtectPassword before the settings are saved.
        /// </summary>
        private void StoreLoginInResources(string username, string password, List<ViewModel.ArrayUser> users)
        {
            Properties.Settings.Default["Username"] = users[0].userList[0].username;
            Properties.Settings.Default["Password"] = Utilitis.PublicClass.ProtectPassword(users[0].userList[0].password);
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Returns the API result only if the first entry's first user has a day value that parses
        /// to more than 0. A day of "0", a value that does not parse, or a missing first entry or
        /// user all return null, the same as a failed login. For example, a day value of "12"
        /// returns the list, while "0" gives null and the wrong-info message.
        /// </summary>
        public async Task<List<ViewModel.ArrayUser>> GetArrayUser(string username, string password)
        {
            List<ViewModel.ArrayUser> result = await Utilitis.JsonToClass.GetLoginAsync(Properties.Settings.Default.UrlApi, username, password, winSplash.myProxy);
            if (result != null)
            {
                try
                {
                    if (int.Parse(result[0].userList[0].day) > 0)
                    {
                        return result;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }
        private void BtnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Saves the language choice before switching, so the choice is kept for later starts.
        /// </summary>
        private void TxtPersian_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Properties.Settings.Default.En = false;
            Properties.Settings.Default.Save();
            winSplash.ChangeLang(false);
        }

        private void TxtEnglish_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Properties.Settings.Default.En = true;
            Properties.Settings.Default.Save();
            winSplash.ChangeLang(true);
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove works only while the left button is down; the catch stops a failed drag
                // from reaching the user.
                if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
                    this.DragMove();
            }
            catch (Exception)
            {
            }
        }

        private void ShowPasswordFunction()
        {
            showPassword = true;
            TextboxPasswordShow.Visibility = System.Windows.Visibility.Visible;
            TextboxPassword.Visibility = System.Windows.Visibility.Collapsed;
            // Copies the current password so the visible box starts with the same text.
            TextboxPasswordShow.Text = TextboxPassword.Password;
        }
        private void HidePasswordFunction()
        {
            showPassword = false;
            TextboxPasswordShow.Visibility = System.Windows.Visibility.Collapsed;
            TextboxPassword.Visibility = System.Windows.Visibility.Visible;
            // Copies any edits made while visible back into the PasswordBox.
            TextboxPassword.Password = TextboxPasswordShow.Text;
        }

        private void IconEye_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void TxtRcoveryAccount_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Swaps the login grid for the recovery grid; each click adds another RequestSmsUC to
            // RecoveryUC's static grid.
            gRid.Visibility = Visibility.Collapsed;
            GridRecovery.Visibility = Visibility.Visible;
            RequestSmsUC requestSmsUC = new RequestSmsUC();
            VpnClient.CustomUserControls.RecoveryAccount.RecoveryUC.GridUserControlStatic.Children.Add(requestSmsUC);
        }

        private void BtnEye_Click(object sender, RoutedEventArgs e)
        {
            if (showPassword)
            {
                HidePasswordFunction();
                // The icon shows EyeOff while the password is hidden and Eye while it is visible.
                IconEye.Kind = MaterialDesignThemes.Wpf.PackIconKind.EyeOff;
            }
            else
            {
                ShowPasswordFunction();
                IconEye.Kind = MaterialDesignThemes.Wpf.PackIconKind.Eye;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The first close of this window only sets AllAppClose and lets the close go ahead. A
            // later close, with the flag already set, saves the preferences, kills two processes
            // by name and ends the process.
            if (!winSplash.AllAppClose)
            {
                winSplash.AllAppClose = true;
                return;
            }
            else
            {
                UserPreferences.Save();
                Utilitis.PublicClass.KillApp("VpnClient");
                Utilitis.PublicClass.KillApp("Dr Welvitro");
                Environment.Exit(0);
            }
        }

        private void BtnDialoHostDesc_Click(object sender, RoutedEventArgs e)
        {
            DialoHostDesc.IsOpen = false;
        }
    }
}
