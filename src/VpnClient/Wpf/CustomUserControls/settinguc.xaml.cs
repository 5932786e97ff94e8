/*
 * Settings page hosted inside the GridMenu panel of the static main window Vpns.winIndexStatic. On
 * construction it points every row's chevron icon one way according to the En setting, restores
 * the old-window toggle from IsOldWindow, and shows the cache directory size. Navigation buttons
 * replace GridMenu's only child with another page. Each first does nothing while the description
 * dialog is open, and several also refuse while CheckIsConnected reports a connection. Description
 * buttons copy one localized resource into the shared StrDescSetting entry and open that dialog,
 * whose close button re-enables navigation.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using VpnClient.CustomUserControls;
using VpnClient.CustomWindows;
using VpnClient.Utilities;
using VpnClient.Utilitis;
using VpnClient.Wpf.CustomWindows;

namespace VpnClient.Wpf.CustomUserControls
{
    /// <summary>
    /// Interaction logic for SettingUC.xaml
    /// </summary>
    public partial class SettingUC : UserControl
    {
        public SettingUC()
        {
            // InitializeComponent must run first because Initialize writes to named XAML elements
            // that exist only after it.
            InitializeComponent();

            Initialize(); 
        }

        private void Initialize()
        {
            // When En is true all seven chevrons point right; for any other value they all point
            // left.
            if(Properties.Settings.Default.En)
            {
                PackIconLang.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronRight;

                PackIconBypass.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronRight;

                PaclIconExceptionIp.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronRight;

                PackIconDataUsage.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronRight;

                PackIconDns.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronRight;

                PackIconKillSwitch.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronRight;

                PackIconDriverFix.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronRight;
            }
            else
            {
                PackIconLang.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronLeft;

                PackIconBypass.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronLeft;

                PaclIconExceptionIp.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronLeft;

                PackIconDataUsage.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronLeft;

                PackIconDns.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronLeft;

                PackIconKillSwitch.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronLeft;

                PackIconDriverFix.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronLeft;
            }

            // Toggle Btn Is Old Window
            if (Properties.Settings.Default.IsOldWindow == 2d)
            {
                // IsOldWindow is stored as a double. Only exactly 2 checks the toggle; 1, written
                // by the Unchecked handler, or any other value leaves the toggle in its XAML
                // state.
                ToggleBtnIsOldWindow.IsChecked = true;
            }

            // Check Cahce Directorty Size
            try
            {
                // Any exception while sizing the cache directory is logged, and the text keeps its
                // previous value instead of crashing the page.
                txtCacheStorage.Text = AutoByteSize.ToPrettySize(PublicClass.DirSize(new DirectoryInfo(NotificationListUC.PathCache)), 0);
            }
            catch (Exception e)
            {
                PublicClass.Log("LogInfo.txt", e.Message);
            }
        }

        private void Btnback_Click(object sender, RoutedEventArgs e)
        {
            // Clearing before adding keeps GridMenu at one child. This page is dropped and a fresh
            // Menu is built, so nothing here survives navigation.
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(new Menu());
        }

        private void BtnKillSwitch_Click(object sender, RoutedEventArgs e)
        {
            // Is DialogHost ShowDesc Is Open
            if (CheckDialogHostDescIsOpen())
            {
                // The description check comes before the connected check, so a click made while
                // the description is showing does nothing and never raises the connected warning.
                return;
            }

            // check is connected
            if (CheckIsConnected())
            {
                // CheckIsConnected has already opened the warning dialog before returning true, so
                // nothing more is needed here.
                return;
            }

            Vpns.winIndexStatic.GridMenu.Children.Clear();
            // A new KillSwitchListUC is built on each visit, so the page always starts from its
            // constructor state.
            Vpns.winIndexStatic.GridMenu.Children.Add(new KillSwitchListUC());
        }

        private void BtnExceptionIp_Click(object sender, RoutedEventArgs e)
        {
            // Is DialogHost ShowDesc Is Open
            if (CheckDialogHostDescIsOpen())
            {
                return;
            }

            // check is connected
            if (CheckIsConnected())
            {
                return;
            }

            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(new ExeptionListUC());
        }

        private void BtnByPass_Click(object sender, RoutedEventArgs e)
        {
            // Is DialogHost ShowDesc Is Open
            if (CheckDialogHostDescIsOpen())
            {
                return;
            }

            // Bypass skips the connected check and opens a separate window rather than swapping
            // GridMenu. Setting Owner keeps it tied to the main window.
            winBypassFilter WinbyPassFilter = new winBypassFilter()
            {
                Owner = Vpns.winIndexStatic
            };

            // ShowDialog blocks this handler until the bypass window closes.
            WinbyPassFilter.ShowDialog();
        }

        private void BtnClearCache_Click(object sender, RoutedEventArgs e)
        {
            // Only top-level files are listed. A missing cache directory is logged, as in
            // Initialize.
            try
            {
                string[] filePaths = Directory.GetFiles(NotificationListUC.PathCache);
                foreach (string item in filePaths)
                {
                    try
                    {
                        // A file that cannot be deleted, for example one still in use, is skipped
                        // silently so the remaining files are still tried.
                        File.Delete(item);
                    }
                    catch (Exception) { }
                }

                // The size is recomputed after deleting, so the label shows whatever could not be
                // removed rather than assuming zero.
                txtCacheStorage.Text = AutoByteSize.ToPrettySize(PublicClass.DirSize(new DirectoryInfo(NotificationListUC.PathCache)), 0);
            }
            catch (Exception ex)
            {
                // Reached if the cache directory cannot be listed or sized; nothing is deleted in
                // the listing case.
                PublicClass.Log("LogInfo.txt", ex.Message);
            }
        }

        private void BtnLanguage_Click(object sender, RoutedEventArgs e)
        {
            // Is DialogHost ShowDesc Is Open
            if (CheckDialogHostDescIsOpen())
            {
                return;
            }

            // Language and Data Usage check only the description dialog, so they stay reachable
            // while connected.
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(new LanguageUC());
        }

        private void BtnDataUsage_Click(object sender, RoutedEventArgs e)
        {
            // Is DialogHost ShowDesc Is Open
            if (CheckDialogHostDescIsOpen())
            {
                return;
            }

            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(new DataUasgeUC());
        }

        private void BtnDns_Click(object sender, RoutedEventArgs e)
        {
            // Is DialogHost ShowDesc Is Open
            if (CheckDialogHostDescIsOpen())
            {
                return;
            }

            // check is connected
            if (CheckIsConnected())
            {
                return;
            }

            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(new DnsUC());
        }

        private void BtnDriverFix_Click(object sender, RoutedEventArgs e)
        {
            // Is DialogHost ShowDesc Is Open
            if (CheckDialogHostDescIsOpen())
            {
                return;
            }

            // check is connected
            if (CheckIsConnected())
            {
                return;
            }

            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(new DriverFixUC());
        }

        private void BtnDialoHostConnecedWarning_Click(object sender, RoutedEventArgs e)
        {
            // Closing the warning only hides it; the user must click the navigation button again.
            DialoHostConnecedWarning.IsOpen = false;
        }

        private bool CheckIsConnected()
        {
            // "as string" yields null when the resource is missing or not a string, so the
            // comparison fails and navigation is allowed. Only the exact value "n" blocks it and
            // opens the warning.
            if (Application.Current.Resources["StrThreadMustBeClose"] as string == "n")
            {
                DialoHostConnecedWarning.IsOpen = true;
                return true;
            }

            return false;
        }

        private bool CheckDialogHostDescIsOpen()
        {
            // The open description dialog acts as a lock: every navigation handler returns early
            // while it is open.
            return DialoHostDesc.IsOpen;
        }

        private void ToggleBtnIsOldWindow_Unchecked(object sender, RoutedEventArgs e)
        {
            // Save persists the choice right away, so Initialize restores it the next time this
            // page is built.
            Properties.Settings.Default.IsOldWindow = 1d;

            Properties.Settings.Default.Save();
        }

        private void ToggleBtnIsOldWindow_Checked(object sender, RoutedEventArgs e)
        {
            // Writing 2 is the value Initialize tests for when it checks the toggle.
            Properties.Settings.Default.IsOldWindow = 2d;

            Properties.Settings.Default.Save();
        }

        private void BtnShowDescOldWin_Click(object sender, RoutedEventArgs e)
        {
            // StrDescSetting is a single shared entry, so each ShowDesc handler overwrites the
            // previous text before opening the dialog. A missing source key stores null.
            Application.Current.Resources["StrDescSetting"] = Application.Current.Resources["StrOldWindowsDesc"];
            DialoHostDesc.IsOpen = true;
        }

        private void BtnShowDescDriverFix_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Resources["StrDescSetting"] = Application.Current.Resources["StrDriverFixDesc"];
            DialoHostDesc.IsOpen = true;
        }

        private void BtnShowDescDns_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Resources["StrDescSetting"] = Application.Current.Resources["StrDnsDesc"];
            DialoHostDesc.IsOpen = true;
        }

        private void BtnShowDescDataUsage_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Resources["StrDescSetting"] = Application.Current.Resources["StrDataUsageDesc"];
            DialoHostDesc.IsOpen = true;
        }

        private void BtnShowDescByPass_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Resources["StrDescSetting"] = Application.Current.Resources["StrByPassDesc"];
            DialoHostDesc.IsOpen = true;
        }

        private void BtnShowDescExeptionIP_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Resources["StrDescSetting"] = Application.Current.Resources["StrExeptionDesc"];
            DialoHostDesc.IsOpen = true;
        }

        private void BtnShowDescKillSwitch_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Resources["StrDescSetting"] = Application.Current.Resources["StrKillSwitchDesc"];
            DialoHostDesc.IsOpen = true;
        }

        private void BtnShowDescLanguage_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Resources["StrDescSetting"] = Application.Current.Resources["StrLanguageDesc"];
            DialoHostDesc.IsOpen = true;
        }

        private void BtnDialoHostDesc_Click(object sender, RoutedEventArgs e)
        {
            // Closing the description dialog clears the lock checked by CheckDialogHostDescIsOpen,
            // letting navigation buttons work again.
            DialoHostDesc.IsOpen = false;
        }
    }
}
