/*
 * Lists the programs stored in the kill-switch file and mirrors the KillSwitch setting in a
 * toggle. Turning the toggle on or off calls the firewall start or stop method, saves the setting
 * and enables or disables the add button. Adding a program passes the chosen file to
 * RunKillSwitchBlock and then rereads the file. The static killSwitchItems list and
 * KillSwitchListUCStatic are shared and overwritten by each new instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using VpnClient.Utilitis;
using Forms = System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using VpnClient.ViewModel;

namespace VpnClient.CustomUserControls
{
    public partial class KillSwitchListUC
    {
        public static List<KillSwitchItem> killSwitchItems;
        public KillSwitchListUC()
        {
            InitializeComponent();
            Refresh();
            // Setting IsChecked raises the toggle's Checked or Unchecked event whenever it changes
            // the value, which can run the firewall call and save the setting again during
            // construction.
            if (Properties.Settings.Default.KillSwitch)
            {
                ToggleBtnKilSwitch.IsChecked = true;
            }
            else
            {
                ToggleBtnKilSwitch.IsChecked = false;
                BtnAddGridSwitch.IsEnabled = false;
            }
            KillSwitchListUCStatic = this;
        }

        public static KillSwitchListUC KillSwitchListUCStatic { get; set; }

        /// <summary>
        /// Each entry is "name+++path". Lines without "+++" are skipped, and fields after the
        /// second are ignored. A missing file gives an empty list. The KillSwitchItem constructor
        /// takes name first, then path.
        /// </summary>
        public static List<KillSwitchItem> ReadkillSwitchApps()
        {
            List<KillSwitchItem> killApp = new List<KillSwitchItem>();
            if (File.Exists(Utilitis.KillSwitch.KillSwitchAppsPath))
            {
                var text = File.ReadAllText(Utilitis.KillSwitch.KillSwitchAppsPath);

                // Only CRLF separates entries. With bare LF the whole text is one line, so
                // "a+++b\nc+++d" gives a single item named "a" with path "b\nc".
                var lines = text.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);
                for (int i = 0; i < lines.Length; i++)
                {
                    var fields = lines[i].Split(new string[] { "+++" }, System.StringSplitOptions.None);
                    if (fields.Length > 1)
                    {
                        var path = fields[1];
                        var name = fields[0];
                        killApp.Add(new KillSwitchItem(name, path));
                    }
                }
            }
            return killApp;
        }

        public void Refresh()
        {
            // The list is reloaded only when the StrThreadMustBeClose resource is exactly the
            // string "y". Otherwise the list and the empty-state grid keep their previous state.
            if (Application.Current.Resources["StrThreadMustBeClose"] as string == "y")
            {
                killSwitchItems = ReadkillSwitchApps();
                // The null check allows Refresh to run before the list box exists.
                if (ListBoxKillSwitch != null)
                {
                    ListBoxKillSwitch.ItemsSource = killSwitchItems;
                }


                if (killSwitchItems.Count == 0)
                {
                    GridAnim.Visibility = Visibility.Visible;
                }
                else
                {
                    GridAnim.Visibility = Visibility.Hidden;
                }
            }

        }
        private async void BtnAddGridSwitch_Click(object sender, RoutedEventArgs e)
        {
            Forms.OpenFileDialog op = new Forms.OpenFileDialog();
            op.Filter = "Excutable files (*.exe, *.EXE) | *.exe; *.EXE;";
            if (op.ShowDialog() == Forms.DialogResult.OK)
            {
                // SafeFileName is the bare name and FileName is the full path; for "C:\Apps\x.exe"
                // they are "x.exe" and "C:\Apps\x.exe". Refresh then rereads the file to show what
                // the call left there.
                await Utilitis.KillSwitch.RunKillSwitchBlock(op.SafeFileName,op.FileName);
                Refresh();
            }
        }

        private void Btnback_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the main window's menu area with a newly built settings page rather than
            // reusing an earlier one.
            Wpf.Vpns.winIndexStatic.GridMenu.Children.Clear();
            Wpf.Vpns.winIndexStatic.GridMenu.Children.Add(new Wpf.CustomUserControls.SettingUC());
        }

        private void ToggleBtnKilSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            Utilitis.KillSwitch.OffFireWall();
            Properties.Settings.Default.KillSwitch = false;
            Properties.Settings.Default.Save();
            BtnAddGridSwitch.IsEnabled = false;

        }

        private void ToggleBtnKilSwitch_Checked(object sender, RoutedEventArgs e)
        {
            Utilitis.KillSwitch.StartFireWall();
            Properties.Settings.Default.KillSwitch = true;
            Properties.Settings.Default.Save();
            BtnAddGridSwitch.IsEnabled = true;
        }
    }
}
