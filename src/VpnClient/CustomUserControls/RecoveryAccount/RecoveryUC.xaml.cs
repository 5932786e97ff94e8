/*
 * Runs the account-recovery and username/password-change flow inside a WPF user control by
 * swapping step panels in and out of one grid. The constructor copies the grid, the warning dialog
 * and the subtitle text block into static fields. Static SendRequest and ShowCantAcces can then
 * reach them from a background task. SendRequest picks one of four API calls by its methoudApi
 * number and hands every result to the UI thread. On failure it writes the server message into the
 * shared "StrDescSetting" resource and opens the red warning dialog. On success it shows the next
 * step's panel, or saves settings and sets mostExit so that closing the dialog leaves the flow.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using VpnClient.Utilitis;
using VpnClient.ViewModel;
using VpnClient.Wpf.CustomUserControls.RecoveryAccount;
using VpnClient.Wpf.CustomWindows;
using VpnClient.Wpf.Pages;
using static VpnClient.Wpf.Vpns;
using MaterialDesignThemes.Wpf;

namespace VpnClient.CustomUserControls.RecoveryAccount
{
    /// <summary>
    /// Interaction logic for RecoveryUC.xaml
    /// </summary>
    public partial class RecoveryUC : UserControl
    {
        public RecoveryUC()
        {
            InitializeComponent();
            // These statics always point at the controls of the most recently constructed
            // RecoveryUC. A second instance overwrites them, and calling SendRequest before any
            // instance exists fails on null fields.
            GridUserControlStatic = GridUserControl;
            DialogHostWarningStatic = DialoHostWarning;
            TextBlockSubTitleStatic = TxtDesc;
        }

        public static Grid GridUserControlStatic;
        public static DialogHost DialogHostWarningStatic;
        public static TextBlock TextBlockSubTitleStatic;
        /// <summary>
        /// Set true only after a successful methoudApi 2 call, and reset to false at the start of
        /// methods 1 and 3. BtnDialoHostDesc_Click reads it to decide whether closing the dialog
        /// also navigates back.
        /// </summary>
        public static bool mostExit = false;
        /// <summary>
        /// SendRequest sets this false when it swaps in a confirmation panel (methods 1 and 3).
        /// Nothing in this class sets it back to true.
        /// </summary>
        public static bool isNewPanel = true;
        /// <summary>
        /// Per-instance choice of where the back button goes. True returns to the profile page in
        /// the main window's menu grid; false returns to the login grid.
        /// </summary>
        public bool backToMenu = false;
        private void Btnback_Click(object sender, RoutedEventArgs e)
        {
            if (backToMenu)
            {
                BackToProfile();
            }
            else
            {
                BackToLogin();
            }

        }
        /// <summary>
        /// Empties the hosted grid so the current step panel is dropped, then shows the login grid
        /// and collapses the user-control container in winLogin.
        /// </summary>
        public static void BackToLogin()
        {
            GridUserControlStatic.Children.Clear();
            winLogin.GridLoginStatic.Visibility = Visibility.Visible;
            winLogin.GridUserControlStatic.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Replaces whatever the main window's menu grid holds with a fresh ProfileUC. It does not
        /// touch GridUserControlStatic.
        /// </summary>
        public static void BackToProfile()
        {
            winIndexStatic.GridMenu.Children.Clear();
            winIndexStatic.GridMenu.Children.Add(new VpnClient.Wpf.CustomUserControls.ProfileUC());
        }

        /// <summary>
        /// Each mode reads only some of the parameters. Mode 1 uses username, password and phone
        /// (plus isChangePasswordMode). Mode 2 uses username, password, user_id, sms, job,
        /// id_account and toke_aacount. Mode 3 uses phone, and mode 4 uses sms, user_id,
        /// toke_aacount and id_account. Any other methoudApi value calls nothing and only reaches
        /// the GC.Collect at the end.
        /// </summary>
        public static async Task SendRequest (int methoudApi, string username, string password, string confirmPass, string user_id, string job, string sms, string phone, string toke_aacount, string id_account, bool isChangePasswordMode)
        {
            // Task.Run keeps the awaited HTTP call off the UI thread. Because the code after each
            // await can run on a pool thread, every control or resource change is wrapped in
            // Dispatcher.Invoke.
            await Task.Run(async () =>
            {
                if (methoudApi == 1)
                {
                    mostExit = false;
                    // Mode 1 asks the server to start the change. The id_user, id_account and
                    // toke_code it returns are passed into the confirmation panel below.
                    RequestRecovery request = await JsonToClass.GetRequestChangePassUserAsync(Properties.Settings.Default.UrlApi, winSplash.myProxy, username, password, phone);
                    if (request != null)
                    {
                        // "-1", "-2" or "False" in any letter case counts as failure. A status
                        // matching neither this branch nor the success one shows nothing at all:
                        // for example, "0" in mode 1 leaves the current panel as it is with no
                        // dialog.
                        if (request.status == "-1" || request.status == "-2" || request.status.Equals("False", System.StringComparison.InvariantCultureIgnoreCase))// False
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (Properties.Settings.Default.En)
                                {
                                    // The message goes into the application-wide StrDescSetting
                                    // resource, the same key ShowCantAcces writes. Settings.En
                                    // picks the English text, otherwise pr_message is used.
                                    Application.Current.Resources["StrDescSetting"] = request.en_message;
                                }
                                else
                                {
                                    Application.Current.Resources["StrDescSetting"] = request.pr_message;
                                }
                                // The pack URI is built from the executing assembly's name, so the
                                // icon resolves to the Assets folder compiled into this assembly.
                                Application.Current.Resources["IconLogoDialogHost"] = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Icons/warning.png", System.UriKind.RelativeOrAbsolute));
                                TextBlockSubTitleStatic.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                                DialogHostWarningStatic.IsOpen = true;
                            });
                        }
                        else if (request.status.Equals("True", System.StringComparison.InvariantCultureIgnoreCase) || request.status == "2")
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                isNewPanel = false;
                                // This is a static field on ConfirmationChangePassUserUC, set
                                // before the panel is created. It stays in effect for that
                                // instance and any later one until changed.
                                ConfirmationChangePassUserUC.isChangePasswordMode = isChangePasswordMode;
                                ConfirmationChangePassUserUC confirmationChangePassUserUC = new ConfirmationChangePassUserUC
                                {
                                    username = username,
                                    id_user = request.id_user,
                                    id_account = request.id_account,
                                    toke_code = request.toke_code
                                };
                                // Clearing before adding makes the grid hold only the next step
                                // panel, replacing the current one.
                                GridUserControlStatic.Children.Clear();
                                GridUserControlStatic.Children.Add(confirmationChangePassUserUC);
                            });
                        }
                    }
                    else
                    {
                        ShowCantAcces();
                    }
                }
                else if (methoudApi == 2)
                {
                    // Mode 2 confirms the change with the SMS code plus the ids and token obtained
                    // from the mode 1 step.
                    RequestRecovery request = await JsonToClass.GetConfirmationChangePassUserAsync(Properties.Settings.Default.UrlApi, winSplash.myProxy, username, password, user_id, sms, job, id_account, toke_aacount);
                    if (request != null)
                    {
                        // Unlike the other modes, mode 2 also treats "0" as failure. An
                        // unrecognised status here falls through to ShowCantAcces instead of doing
                        // nothing.
                        if (request.status == "-1" || request.status == "0" || request.status == "-2" || request.status.Equals("False", System.StringComparison.InvariantCultureIgnoreCase))// False
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (Properties.Settings.Default.En)
                                {
                                    Application.Current.Resources["StrDescSetting"] = request.en_message;
                                }
                                else
                                {
                                    Application.Current.Resources["StrDescSetting"] = request.pr_message;
                                }
                                Application.Current.Resources["IconLogoDialogHost"] = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Icons/warning.png", System.UriKind.RelativeOrAbsolute));
                                TextBlockSubTitleStatic.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                                DialogHostWarningStatic.IsOpen = true;
                            });
                        }
                        else if (request.status.Equals("True", System.StringComparison.InvariantCultureIgnoreCase) || request.status == "2")
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // When job is "1", the new username is stored in settings. Any
                                // other job value stores the password, passed through
                                // PublicClass.ProtectPassword before saving. The message shown is
                                // chosen the same way in both cases.
                                if (job == "1")
                                {
                                    if (Properties.Settings.Default.En)
                                    {
                                        Application.Current.Resources["StrDescSetting"] = request.en_message;
                                    }
                                    else
                                    {
                                        Application.Current.Resources["StrDescSetting"] = request.pr_message;
                                    }
                                    Properties.Settings.Default.Username = username;
                                    Properties.Settings.Default.Save();
                                }
                                else
                                {
                                    if (Properties.Settings.Default.En)
                                    {
                                        Application.Current.Resources["StrDescSetting"] = request.en_message;
                                    }
                                    else
                                    {
                                        Application.Current.Resources["StrDescSetting"] = request.pr_message;
                                    }
                                    Properties.Settings.Default.Password = PublicClass.ProtectPassword(password);
                                    Properties.Settings.Default.Save();
                                }


                                Application.Current.Resources["IconLogoDialogHost"] = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Icons/checked.png", System.UriKind.RelativeOrAbsolute));
                                TextBlockSubTitleStatic.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green);
                                DialogHostWarningStatic.IsOpen = true;
                                // Set last, after the success dialog is open, so that closing the
                                // dialog runs Btnback_Click and leaves the recovery flow.
                                mostExit = true;
                            });
                        }
                        else
                        {
                            ShowCantAcces();
                        }
                    }
                    else
                    {
                        ShowCantAcces();
                    }
                }
                else if (methoudApi == 3)
                {
                    mostExit = false;
                    // Mode 3 starts account recovery by phone number alone. The returned ids and
                    // token are handed to the SMS confirmation panel.
                    RequestRecovery request = await JsonToClass.GetSendCodeRecoveryAsync(Properties.Settings.Default.UrlApi, winSplash.myProxy, phone);
                    if (request != null)
                    {
                        if (request.status == "-1" || request.status == "-2" || request.status.Equals("False", System.StringComparison.InvariantCultureIgnoreCase))// False
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (Properties.Settings.Default.En)
                                {
                                    Application.Current.Resources["StrDescSetting"] = request.en_message;
                                }
                                else
                                {
                                    Application.Current.Resources["StrDescSetting"] = request.pr_message;
                                }
                                Application.Current.Resources["IconLogoDialogHost"] = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Icons/warning.png", System.UriKind.RelativeOrAbsolute));
                                TextBlockSubTitleStatic.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                                DialogHostWarningStatic.IsOpen = true;
                            });
                        }
                        else if (request.status.Equals("True", System.StringComparison.InvariantCultureIgnoreCase) || request.status == "2")
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                isNewPanel = false;
                                ConfirmSMSRecoveryAccountUC confirmSMSRecoveryAccountUC = new ConfirmSMSRecoveryAccountUC
                                {
                                    id_user = request.id_user,
                                    toke_code = request.toke_code,
                                    id_account = request.id_account
                                };
                                GridUserControlStatic.Children.Clear();
                                GridUserControlStatic.Children.Add(confirmSMSRecoveryAccountUC);
                            });
                        }
                    }
                    else
                    {
                        ShowCantAcces();
                    }
                }
                else if(methoudApi == 4)
                {
                    // Mode 4 checks the SMS code against the ids and token from the mode 3 step.
                    // On success, all_clients holds the recovered entries.
                    ArrayConfirmationRecovery request = await JsonToClass.GetRequestRecoveryAsync(Properties.Settings.Default.UrlApi, winSplash.myProxy, sms, user_id, toke_aacount, id_account);
                    if (request != null)
                    {
                        if (request.status == "-1" || request.status == "-2" || request.status.Equals("False", System.StringComparison.InvariantCultureIgnoreCase))// False
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                if (Properties.Settings.Default.En)
                                {
                                    Application.Current.Resources["StrDescSetting"] = request.en_message;
                                }
                                else
                                {
                                    Application.Current.Resources["StrDescSetting"] = request.pr_message;
                                }
                                Application.Current.Resources["IconLogoDialogHost"] = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Icons/warning.png", System.UriKind.RelativeOrAbsolute));
                                TextBlockSubTitleStatic.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                                DialogHostWarningStatic.IsOpen = true;
                            });
                        }
                        else if (request.status.Equals("True", System.StringComparison.InvariantCultureIgnoreCase) || request.status == "2")
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {

                                // The list is put in ShowRecoveryResultUC's static field before
                                // the control is built, because its constructor binds the list box
                                // to that field.
                                ShowRecoveryResultUC.confirmationRecoveries = request.all_clients;
                                ShowRecoveryResultUC showRecoveryResultUC = new ShowRecoveryResultUC();
                                GridUserControlStatic.Children.Clear();
                                GridUserControlStatic.Children.Add(showRecoveryResultUC);
                            });
                        }
                    }
                    else
                    {
                        ShowCantAcces();
                    }
                }

                // Runs after every mode, including an unknown methoudApi, once the UI work queued
                // by Dispatcher.Invoke has completed.
                System.GC.Collect();
            });
        }
        /// <summary>
        /// Shown when the API call returned null, or for an unrecognised mode 2 status. The text
        /// comes from the StrCantAccessApi resource; the "as string" cast yields null if that
        /// resource is not a string.
        /// </summary>
        static void ShowCantAcces()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.Resources["IconLogoDialogHost"] = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component//Assets/drawable/Icons/warning.png", System.UriKind.RelativeOrAbsolute));
                TextBlockSubTitleStatic.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                Application.Current.Resources["StrDescSetting"] = Application.Current.Resources["StrCantAccessApi"] as string;
                DialogHostWarningStatic.IsOpen = true;
            });
        }

        private void BtnDialoHostDesc_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes first. If mostExit is set, the back-button handler is reused with
            // null arguments, so navigation follows backToMenu. mostExit is not cleared here, so
            // later dialog closes also navigate back until a mode 1 or 3 call resets it.
            DialoHostWarning.IsOpen = false;
            if (mostExit)
            {
                Btnback_Click(null,null);
            }
        }
    }
}
