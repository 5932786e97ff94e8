namespace VpnClient.CustomUserControls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using VpnClient.Wpf.CustomWindows;
    using static VpnClient.Wpf.Vpns;
    using VpnClient.Utilitis;

    /// <summary>
    /// Description for DomainFilterUC.
    /// </summary>
    public partial class DomainFilterUC : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DomainFilterUC class.
        /// </summary>
        public DomainFilterUC()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Replaces the menu of every open winIndex window with a new SettingUC and hides its
        /// full-screen grid. If no winIndex window is open, nothing changes.
        /// </summary>
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window.GetType()==typeof(VpnClient.Wpf.CustomWindows.winIndex))
                {
                    winIndex index = (winIndex)window;
                    index.GridMenu.Children.Clear();
                    index.GridMenu.Children.Add(new VpnClient.Wpf.CustomUserControls.SettingUC());
                    index.GridFull.Visibility = Visibility.Collapsed;
                }

            }
        }

        private void TabItemChangeURL_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void TabItemProxy_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Both pages are built with this control, so their constructors cannot tell which tab is
        /// shown; the selection does. Selection changes of the lists inside bubble up here too,
        /// which only sets the same value again.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VpnClient.CustomWindows.winBypassFilter.IsProxy = ((TabControl)sender).SelectedItem == TabItemProxy;
        }
    }
}
