using System.Windows.Controls;

namespace VpnClient.Wpf.CustomUserControls
{
    /// <summary>
    /// Interaction logic for RowKillSwitchUC.xaml
    /// </summary>
    public partial class RowKillSwitchUC : UserControl
    {
        public RowKillSwitchUC()
        {
            // Loads the row's markup; without this call the control renders empty.
            InitializeComponent();
        }
    }
}
