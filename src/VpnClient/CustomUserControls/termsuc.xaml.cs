/*
 * Handles a back button and a rich text box. The back handler puts a new Menu into the GridMenu of
 * every open winIndex window, and the load handler centres the text and removes its borders.
 */
namespace VpnClient.CustomUserControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TermsUc.xaml
    /// </summary>
    public partial class TermsUc : UserControl
    {
        public TermsUc()
        {
            this.InitializeComponent();
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // The match uses the exact runtime type, so a subclass of winIndex is not matched; if
            // no such window is open, nothing changes.
            foreach (Window window in Application.Current.Windows)
            {
                if (window.GetType() == typeof(VpnClient.Wpf.CustomWindows.winIndex))
                {
                    // Each matching window gets its own Menu instance. Clearing the grid first
                    // leaves that Menu as its only child.
                    VpnClient.Wpf.CustomUserControls.Menu winMenu = new VpnClient.Wpf.CustomUserControls.Menu();
                    ((VpnClient.Wpf.CustomWindows.winIndex)window).GridMenu.Children.Clear();
                    ((VpnClient.Wpf.CustomWindows.winIndex)window).GridMenu.Children.Add(winMenu);
                }
            }
        }

        private void RichTextBoxHtml_Loaded(object sender, RoutedEventArgs e)
        {
            var rtb = sender as RichTextBox;
            foreach (var block in rtb.Document.Blocks)
            {
                block.TextAlignment = TextAlignment.Center;
                block.BorderBrush = null;
                block.BorderThickness = new Thickness(0);
            }

            rtb.BorderThickness = new Thickness(0);
            rtb.BorderBrush = null;
        }
    }
}
