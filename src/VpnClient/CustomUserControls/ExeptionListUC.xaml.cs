/*
 * Shows the saved exception IPs from ExeptionIpMethods.GetIps in a list, with an empty-state grid
 * when there are none. Its add and exit-dialog commands are created on first use and hold a
 * reference to this control. The static This field points to the last instance built.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VpnClient.Commands;
using VpnClient.Utilities;
using VpnClient.ViewModel;

namespace VpnClient.CustomUserControls
{
    public partial class ExeptionListUC
    {
        public List<ExeptionIp> ExeptionIps;
        public static ExeptionListUC This;
        public ExeptionListUC()
        {
            InitializeComponent();
            Refresh();
            // Set only after Refresh, so This is still the previous instance, or null, while the
            // first load runs.
            This = this;
        }

        private System.Windows.Input.ICommand addExeptionIpCommand;
        public System.Windows.Input.ICommand AddExeptionIpCommand => addExeptionIpCommand ?? (addExeptionIpCommand = new AddExeptionIpCommand(this));

        private System.Windows.Input.ICommand exitDialogExeptionIpCommand;
        public System.Windows.Input.ICommand ExitDialogExeptionIpCommand => exitDialogExeptionIpCommand ?? (exitDialogExeptionIpCommand = new ExitDialogExeptionIpCommand(this));

        private void Refresh()
        {
            ExeptionIps = ExeptionIpMethods.GetIps();
            ListBoxExeptionIp.ItemsSource = ExeptionIps;
            // An empty list shows the animation grid, and a non-empty one hides it. Hidden still
            // reserves the grid's layout space.
            if (ExeptionIps.Count == 0)
            {
                GridAnim.Visibility = Visibility.Visible;

            }
            else
            {
                GridAnim.Visibility = Visibility.Hidden;

            }
        }

        private void Btnback_Click(object sender, RoutedEventArgs e)
        {
            Wpf.Vpns.winIndexStatic.GridMenu.Children.Clear();
            Wpf.Vpns.winIndexStatic.GridMenu.Children.Add(new Wpf.CustomUserControls.SettingUC());
        }

        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Collapsed, unlike Hidden, frees the grid's space while the add dialog is open.
            GridAnim.Visibility = Visibility.Collapsed;
            DialogHostDetail.IsOpen = true;
        }

      

       
    }
}
