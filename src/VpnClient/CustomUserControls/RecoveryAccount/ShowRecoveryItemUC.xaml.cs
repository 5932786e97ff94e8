using System.Windows.Controls;

namespace VpnClient.CustomUserControls.RecoveryAccount
{
    /// <summary>
    /// One row of ShowRecoveryResultUC: shows the ConfirmationRecovery it is given as DataContext.
    /// </summary>
    public partial class ShowRecoveryItemUC : UserControl
    {
        public ShowRecoveryItemUC()
        {
            InitializeComponent();
        }
    }
}
