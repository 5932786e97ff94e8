/*
 * WPF control for one kill-switch list entry: XAML binds the two string properties, and clicking
 * the delete image passes the image's Tag path to KillSwitch.RunKillSwitchAllow, then reloads the
 * shared list control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VpnClient.Utilitis;

namespace VpnClient.CustomUserControls
{
    /// <summary>
    /// Interaction logic for KillSwitchItemUC.xaml
    /// </summary>
    public partial class KillSwitchItemUC : UserControl
    {
        public KillSwitchItemUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so the value is null until XAML sets or binds it.
        /// </summary>
        public static readonly DependencyProperty MySafeNameProperty = DependencyProperty.Register("MySafeName", typeof(string), typeof(KillSwitchItemUC));

        public string MySafeName
        {
            get => (string)GetValue(MySafeNameProperty);
            set => SetValue(MySafeNameProperty, value);
        }

        public static readonly DependencyProperty TagItemProperty = DependencyProperty.Register("TagItem", typeof(string), typeof(KillSwitchItemUC));

        public string TagItem
        {
            get => (string)GetValue(TagItemProperty);
            set => SetValue(TagItemProperty, value);
        }

        private async void ImgDel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image img = (Image)sender;
            
            // For a Tag of C:\Apps\app.exe this passes app.exe and the full path.
            await KillSwitch.RunKillSwitchAllow(System.IO.Path.GetFileName((img.Tag.ToString())),
                img.Tag.ToString());
            // Runs only after the awaited call completes, so the refreshed list reflects its
            // result.
            KillSwitchListUC.KillSwitchListUCStatic.Refresh();
        }
    }
}
