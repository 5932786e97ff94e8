/*
 * WPF user control whose layout is defined in its paired XAML markup.
 */
namespace VpnClient.CustomUserControls.Logs
{
    using VpnClient.ViewModel;
    using System.Windows.Controls;
    using System.Windows;

    public partial class LogsUC : UserControl
    {
        public LogsUC()
        {
            // Named XAML elements stay null until this call builds them.
            this.InitializeComponent();
        }

        private void LogsItemUC_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
