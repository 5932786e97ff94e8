/*
 * Shows a web view at the page in PathHtml, and on Back returns to the main menu by replacing the
 * contents of the shared window's menu grid.
 */
using System.Windows;
using System.Windows.Controls;
using VpnClient.Wpf;

namespace VpnClient.CustomUserControls.Chats
{       
        public partial class ChatUC : UserControl
        {
        public string PathHtml { get; set; }

        public ChatUC()
        {

            InitializeComponent();            
            Initialize();
        }

        private void Initialize()
        {
            
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridMenu.Children.Add(new VpnClient.Wpf.CustomUserControls.Menu());
        }

        private void webView_Loaded(object sender, RoutedEventArgs e)
        {
            // PathHtml must be set before the web view loads and must hold an absolute path or
            // URI, or the Uri constructor throws.
            webView.Source = new System.Uri(PathHtml);
        }
    }

}
