/*
 * Side menu for the main window: each button swaps what the main window's GridMenu panel shows,
 * reaching it through the static Vpns.winIndexStatic, and hides or shows its GridFull panel. The
 * share, terms and chat buttons read the first entry of winSplash.AppShares. On construction the
 * menu copies expiry and first-login dates from winSplash.Users into application resources.
 * Properties.Settings.Default.En picks between the English and Persian field sets throughout.
 * Logout goes ahead only when a resource flag allows it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using VpnClient;
using VpnClient.Wpf.CustomWindows;
using VpnClient.Wpf.Pages;
using VpnClient.CustomUserControls;
using VpnClient.CustomUserControls.Chats;
using VpnClient.Utilities;
using MaterialDesignThemes.Wpf;

namespace VpnClient.Wpf.CustomUserControls
{
    /// <summary>
    /// Interaction logic for Menu.xaml
    /// </summary>
    public partial class Menu : UserControl
    {
        public bool IsClickDesc { get; set; } = false;

        /// <summary>
        /// Set by the action that BackgroundWorker_DoWork posts to the dispatcher and read by
        /// BackgroundWorker_RunWorkerCompleted; it stays null until that posted action has run.
        /// </summary>
        QuestionsUC questionUC;

        /// <summary>
        /// Points at the CardProgressBar of the most recently constructed Menu, so other code can
        /// reach the card without a Menu reference; each new Menu overwrites it.
        /// </summary>
        public static Card CardProgressBarStatic { get; set; }

        public Menu()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since CardProgressBar is only created there and
            // would otherwise be copied as null.
            Initialize();
        }

        private void Initialize()
        {
            CardProgressBarStatic = CardProgressBar;
            // Indexing Users[0].userList[0] throws when a list is null or empty; the catch lets
            // the control still load, and the date resources keep whatever values they had before.
            try
            {
                // En true takes the dates from userList[0]; false takes the iran_ fields that sit
                // directly on Users[0].
                if (Properties.Settings.Default.En)
                {
                    App.Current.Resources["StrExpireDateAns"] = winSplash.Users[0].userList[0].expdate;
                    App.Current.Resources["StrFirstLoginAns"] = winSplash.Users[0].userList[0].flogin_date;
                }
                else
                {
                    App.Current.Resources["StrExpireDateAns"] = winSplash.Users[0].iran_expdate;
                    App.Current.Resources["StrFirstLoginAns"] = winSplash.Users[0].iran_flogin_date;
                }
            }
            catch (Exception e)
            {

            }
        }
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the main view by emptying GridMenu and making GridFull visible again.
            Vpns.FlushMemory();
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridFull.Visibility = Visibility.Visible;
        }
        private void BtnSetting_Click(object sender, RoutedEventArgs e)
        {
            // Clearing before adding keeps exactly one child in GridMenu; the same clear-then-add
            // order is used by every handler that swaps views.
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(new SettingUC());
            Vpns.winIndexStatic.GridFull.Visibility = Visibility.Collapsed;
        }

        private void BtnAppShare_Click(object sender, RoutedEventArgs e)
        {
            // The share, terms and chat handlers all read only AppShares[0].Array[0], so each
            // checks for at least one AppShares entry first.
            if (winSplash.AppShares != null && winSplash.AppShares.Count > 0)
            {
                if (winSplash.AppShares[0].Array != null)
                {
                    if(winSplash.AppShares[0].Array.Count > 0)
                    {
                        // Copies the app_windows text to the clipboard, then shows the dialog with
                        // the StrCopied resource text.
                        Clipboard.SetText(winSplash.AppShares[0].Array[0].app_windows);
                        TxtDialogHostAppShare.Text = App.Current.Resources["StrCopied"] as string;
                        DialogHostAppShare.IsOpen = true;

                        // A new timer is made for each click and stops itself on its first tick,
                        // so it fires once. Clicking twice one second apart gives two timers: the
                        // dialog closes 3 s after the first click, and the second tick at 4 s sets
                        // IsOpen false again.
                        var timer = new DispatcherTimer();
                        timer.Interval = TimeSpan.FromSeconds(3);
                        timer.Tick += new EventHandler(DispatcherTimer_Tick);
                        timer.Start();
                    }
                }
            }
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            ((DispatcherTimer) sender).Stop();

            // A DispatcherTimer ticks on the dispatcher it was created on, here the UI thread, so
            // this Invoke runs the close at once on that same thread.
            App.Current.Dispatcher.Invoke((Action) delegate
            {
                DialogHostAppShare.IsOpen = false;
            });
        }

        private QuestionsUC GetQuestionUi()
        {
            return new QuestionsUC();
        }
        private async void GenerateControl()
        {
            Vpns.winIndexStatic.GridMenu.Children.Clear();
        }
        private void BtnQuestion_Click(object sender, RoutedEventArgs e)
        {
                // Posting at ContextIdle lets the click handler return and higher-priority
                // dispatcher work finish before the questions control is built. GridFull is set to
                // Hidden, which keeps its layout space, whereas the settings handler uses
                // Collapsed.
                Vpns.winIndexStatic.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Vpns.winIndexStatic.GridFull.Visibility = Visibility.Hidden;
                    Vpns.winIndexStatic.GridMenu.Children.Clear();
                    QuestionsUC ucMenu = new QuestionsUC();
                    Vpns.winIndexStatic.GridMenu.Children.Add(ucMenu);
                }), DispatcherPriority.ContextIdle);
        }

        private void BackgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Swaps views only once questionUC has been assigned by the dispatched action in
            // BackgroundWorker_DoWork, then hides the progress card that action showed.
            if (questionUC != null)
            {
                Vpns.winIndexStatic.GridMenu.Children.Clear();
                Vpns.winIndexStatic.GridMenu.Children.Add(questionUC);
                Vpns.winIndexStatic.CardProgressBar.Visibility = Visibility.Hidden;
                Vpns.winIndexStatic.GridFull.Visibility = Visibility.Collapsed;
            }
        }
        private void BackgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The body is posted to the UI thread, because WPF controls and the window's card must
            // be created and changed on the dispatcher thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Vpns.winIndexStatic.CardProgressBar.Visibility = Visibility.Visible;
                QuestionsUC ucMenu = new QuestionsUC();
                questionUC = ucMenu;
            }));
        }

        private void BtnTerms_Click(object sender, RoutedEventArgs e)
        {
            // Stays null unless the share data holds at least one entry. In that case no view swap
            // happens and the current view is left as it is.
            TermsUc termsUc = null;

            if (Properties.Settings.Default.En)
            {
                if (winSplash.AppShares != null && winSplash.AppShares.Count > 0)
                {
                    if (winSplash.AppShares[0].Array != null)
                    {
                        if (winSplash.AppShares[0].Array.Count > 0)
                        {
                            termsUc = new TermsUc();
                            // English mode shows eng_rules; the Persian branch below shows
                            // per_rules. Centering is applied after Text is set, so it reaches the
                            // blocks produced from that text.
                            termsUc.RichTextBoxHtml.Text = winSplash.AppShares[0].Array[0].eng_rules;

                            foreach (var block in termsUc.RichTextBoxHtml.Document.Blocks)
                            {
                                block.TextAlignment = TextAlignment.Center;
                            }
                        }
                    }
                }
            }
            else
            {
                if (winSplash.AppShares != null && winSplash.AppShares.Count > 0)
                {
                    if (winSplash.AppShares[0].Array != null)
                    {
                        if (winSplash.AppShares[0].Array.Count > 0)
                        {
                            termsUc = new TermsUc();
                            termsUc.RichTextBoxHtml.Text = winSplash.AppShares[0].Array[0].per_rules;
                            foreach (var block in termsUc.RichTextBoxHtml.Document.Blocks)
                            {
                                block.TextAlignment = TextAlignment.Center;
                            }
                        }
                    }
                }

            }

            if (termsUc != null)
            {
                Vpns.winIndexStatic.GridMenu.Children.Clear();
                Vpns.winIndexStatic.GridMenu.Children.Add(termsUc);
            }
        }

        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            // Logout proceeds only when this resource is exactly "y". Any other value, including
            // null when the resource is missing, shows the disconnect prompt instead.
            string stopSign = App.Current.Resources["StrThreadMustBeClose"] as string;
            if (stopSign == "y")
            {
                // Blanking and saving the stored credentials means the login window opens empty.
                // It is shown before the main window is closed through winSplash.CloseApp.
                Properties.Settings.Default.Username = "";
                Properties.Settings.Default.Password = "";
                Properties.Settings.Default.Save();
                new winLogin().Show();
                winSplash.CloseApp(Vpns.winIndexStatic);
            }
            else
            {
                if (Properties.Settings.Default.En)
                {
                    // Writes the prompt into the StrNoneSelectingConfig resource in the current
                    // language, then activates the main window's snackbar.
                    App.Current.Resources["StrNoneSelectingConfig"] = "Please Disconnect First";
                    Vpns.winIndexStatic.SnackBarStart.IsActive = true;
                }
                else
                {
                    App.Current.Resources["StrNoneSelectingConfig"] = "ابتدا وی پی ان را متوقف کنید";
                    Vpns.winIndexStatic.SnackBarStart.IsActive = true;
                }
            }
        }

        private void BtnProfire_Click(object sender, RoutedEventArgs e)
        {
            Vpns.winIndexStatic.GridFull.Visibility = Visibility.Hidden;
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(new ProfileUC());
        }

        private bool CheckDialogHostDescIsOpen()
        {
            // Read by the chat handler to refuse opening the chat while the description dialog is
            // showing.
            return DialoHostDesc.IsOpen;
        }

        /// <summary>
        /// Does nothing while the description dialog is open, so the chat cannot open behind it.
        /// Like the share and terms handlers, it does nothing when the share data is missing.
        /// </summary>
        private void BtnExit_Click_1(object sender, RoutedEventArgs e) // StartChat
        {

            if (CheckDialogHostDescIsOpen())
            {
                return;
            }
            // When IsOldWindow is 2, code_chat is handed to Process.Start, which lets the shell
            // open it. Any other value hosts it inside a ChatUC placed in GridMenu.
            if (Properties.Settings.Default.IsOldWindow == 2)
            {

                if (winSplash.AppShares != null && winSplash.AppShares.Count > 0)
                {
                    if (winSplash.AppShares[0].Array != null && winSplash.AppShares[0].Array.Count > 0)
                    {
                        if (winSplash.AppShares[0].Array[0].code_chat != null)
                        {
                            System.Diagnostics.Process.Start(winSplash.AppShares[0].Array[0].code_chat);
                        }
                    }
                }
            }
            else
            {
                if (winSplash.AppShares != null && winSplash.AppShares.Count > 0)
                {
                    if (winSplash.AppShares[0].Array != null && winSplash.AppShares[0].Array.Count > 0)
                    {
                        if (winSplash.AppShares[0].Array[0].code_chat != null)
                        {
                            ChatUC chatUc = new ChatUC();
                            chatUc.PathHtml = winSplash.AppShares[0].Array[0].code_chat;
                            Vpns.winIndexStatic.GridMenu.Children.Clear();
                            Vpns.winIndexStatic.GridMenu.Children.Add(chatUc);
                        }
                    }
                }
            }
        }

        private void BtnDialogHostAppShare_Click(object sender, RoutedEventArgs e)
        {
            // Closes the share dialog early. The pending timer will still set IsOpen false again
            // when it ticks.
            DialogHostAppShare.IsOpen = false;
        }

        private void BtnShowDescChat_Click_1(object sender, RoutedEventArgs e)
        {
            // Copies the chat description text into StrDescSetting before opening the dialog, so
            // anything bound to that resource shows the chat description.
            App.Current.Resources["StrDescSetting"] = App.Current.Resources["StrDescOnlineChat"];
            DialoHostDesc.IsOpen = true;
        }

        private void BtnDialoHostDesc_Click(object sender, RoutedEventArgs e)
        {
            DialoHostDesc.IsOpen = false;
        }
    }
}
