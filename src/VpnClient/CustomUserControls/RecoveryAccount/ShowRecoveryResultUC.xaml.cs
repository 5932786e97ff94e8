/*
 * Lists recovered account entries. RecoveryUC.SendRequest (mode 4) fills the static
 * confirmationRecoveries before creating this control, and the constructor binds the list box to
 * it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VpnClient.ViewModel;

namespace VpnClient.CustomUserControls.RecoveryAccount
{
    /// <summary>
    /// Interaction logic for ShowRecoveryResultUC.xaml
    /// </summary>
    public partial class ShowRecoveryResultUC : UserControl
    {
        public ShowRecoveryResultUC()
        {
            InitializeComponent();
            // The list box keeps the list reference it gets here. Assigning a new list to the
            // static field later does not update this instance.
            ListBoxRecoveryResult.ItemsSource = confirmationRecoveries;
        }
        public static List<ConfirmationRecovery> confirmationRecoveries;

        private void ItemRow_Loaded(object sender, RoutedEventArgs e)
        {
            ShowRecoveryItemUC showRecoveryUC = ((ShowRecoveryItemUC)sender);
        }

        private void LogsItemUC_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
