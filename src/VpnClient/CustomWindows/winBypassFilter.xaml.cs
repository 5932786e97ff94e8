using System.Windows;
using System.Windows.Input;
using VpnClient.Commands;

namespace VpnClient.CustomWindows
{
    /// <summary>
    /// The bypass-filter window: the domain and proxy tabs of DomainFilterUC and a "save and
    /// return" button. The splash also clears GridFull to host DnsUC in it.
    /// </summary>
    public partial class winBypassFilter : Window
    {
        /// <summary>
        /// True while the proxy tab is shown (DomainFilterUC sets it when a tab is selected):
        /// SetCurrentProxyCommand then saves the chosen proxy, otherwise the new API domain.
        /// </summary>
        public static bool IsProxy;

        public winBypassFilter()
        {
            InitializeComponent();
            // The page's Back button leads to winIndex's menu, which this window does not show.
            DomainFilter.BtnBack.Visibility = Visibility.Collapsed;
        }

        private ICommand setCurrentProxyCommand;
        /// <summary>
        /// Saves what the shown tab holds, then closes this window.
        /// </summary>
        public ICommand SetCurrentProxyCommand => setCurrentProxyCommand ?? (setCurrentProxyCommand = new SetCurrentProxyCommand(this));
    }
}
