using System.Windows;
using System.Windows.Controls;
using VpnClient.CustomWindows;
using VpnClient.Wpf.CustomWindows;

namespace VpnClient.CustomUserControls
{
    public partial class ChangeDomainUC
    {
        public static string NewUrl;
        public ChangeDomainUC()
        {
            InitializeComponent();
            Initilize();
        }

        private void Initilize()
        {
            // The field stays empty while the default address is in use; only a custom address is
            // shown.
            if (Properties.Settings.Default.UrlApi != winSplash.DefaultAiUrl)
            {
                TextBox.Text = Properties.Settings.Default.UrlApi;
            }
            // ProxyListUC sets this flag to true; where both pages are built together
            // (DomainFilterUC), the tab selected sets it afterwards.
            winBypassFilter.IsProxy = false;
            // NewUrl starts as the saved address, so it holds a value even if the text is never
            // edited.
            NewUrl = Properties.Settings.Default.UrlApi;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            NewUrl = TextBox.Text;
        }
    }
}
