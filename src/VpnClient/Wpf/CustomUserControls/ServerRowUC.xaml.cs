using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using VpnClient.Utilitis;

namespace VpnClient.Wpf.CustomUserControls
{
    /// <summary>
    ///     Interaction logic for ServerRowUC.xaml
    /// </summary>
    public partial class ServerRowUC : UserControl
    {
        /// <summary>
        /// Every dependency property below is registered without metadata, so an unset value falls
        /// back to its type default. That is null for the Uri, string and Brush properties, false
        /// for SelectRow, 0 for borderThikness and Visibility.Visible for isChbChecked. None has a
        /// change callback, so setting one only stores the value and notifies whatever binds to it.
        /// </summary>
        public static readonly DependencyProperty ImgRowProperty =
            DependencyProperty.Register("ImgRow", typeof(Uri), typeof(ServerRowUC));

        public static readonly DependencyProperty TxtRowProperty =
            DependencyProperty.Register("TxtRow", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty SelectRowProperty =
            DependencyProperty.Register("SelectRow", typeof(bool), typeof(ServerRowUC));

        public static readonly DependencyProperty AddressServerProperty =
            DependencyProperty.Register("AddressServer", typeof(string), typeof(ServerRowUC));

        /// <summary>
        /// The field is named PreSjaredKeyProperty, but the registered name is "PreSharedKey". That
        /// registered name matches the PreSharedKey wrapper below and is what XAML bindings
        /// resolve, while code must use the field name to reach the identifier.
        /// </summary>
        public static readonly DependencyProperty PreSjaredKeyProperty =
            DependencyProperty.Register("PreSharedKey", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty ConfigOpenVpnUdpProperty =
            DependencyProperty.Register("ConfigOpenVpnUdp", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty ConfigOpenVpnTcpProperty =
            DependencyProperty.Register("ConfigOpenVpnTcp", typeof(string), typeof(ServerRowUC));

        /// <summary>
        /// This holds a Visibility rather than a bool, so a binding can feed it straight into an
        /// element's Visibility without a converter.
        /// </summary>
        public static readonly DependencyProperty isChbCheckedProperty =
            DependencyProperty.Register("isChbChecked", typeof(Visibility), typeof(ServerRowUC));

        public static readonly DependencyProperty borderThiknessProperty =
            DependencyProperty.Register("borderThikness", typeof(int), typeof(ServerRowUC));

        public static readonly DependencyProperty bgColorProperty =
            DependencyProperty.Register("bgColor", typeof(Brush), typeof(ServerRowUC));

        public static readonly DependencyProperty TxtRow2Property =
            DependencyProperty.Register("TxtRow2", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty TxtHiddenEnProperty =
            DependencyProperty.Register("TxtHiddenEn", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty TxtHiddenFaProperty =
            DependencyProperty.Register("TxtHiddenFa", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty ProtocolNameBProperty =
            DependencyProperty.Register("ProtocolNameB", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty NameServerEnBProperty =
            DependencyProperty.Register("NameServerEnB", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty NameServerFaBProperty =
            DependencyProperty.Register("NameServerFaB", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty IpServerBProperty =
            DependencyProperty.Register("IpServerB", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty ImgRowBProperty =
            DependencyProperty.Register("ImgRowB", typeof(Uri), typeof(ServerRowUC));

        public static readonly DependencyProperty SSRPortProperty =
            DependencyProperty.Register("SSRPort", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty SSrOBFSProperty =
            DependencyProperty.Register("SSrOBFS", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty SSRLinkProperty =
            DependencyProperty.Register("SSRLink", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty SSREncriptionProperty =
            DependencyProperty.Register("SSREncription", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty SSRPasswordProperty =
            DependencyProperty.Register("SSRPassword", typeof(string), typeof(ServerRowUC));

        public static readonly DependencyProperty TxtPingProperty =
            DependencyProperty.Register("TxtPing", typeof(string), typeof(ServerRowUC));

        private Border element = null;


        /// <summary>
        /// Each new row runs InitializeComponent first and only then bumps the shared delay. Any
        /// resource lookup made while the XAML loads therefore sees the value from before this
        /// row's increment.
        /// </summary>
        public ServerRowUC()
        {
            InitializeComponent();
            IncreaseDelayAnimation();
        }

        private void IncreaseDelayAnimation()
        {
            // PublicClass.Log gets a path built from GetCurrentDirectori plus a fixed file name,
            // and a message stamped with DateTime.Now in the current culture's format. Every
            // constructed row produces one such call.
            PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnWelvitro.txt", "Runed ServerRowUC Time:" + DateTime.Now.ToString());
            double delay = 0;
            // The application resource "Delay" must exist and hold a boxed double. Unboxing throws
            // InvalidCastException if it holds, for example, an int, and NullReferenceException if
            // the key is absent. Application.Current must also be non-null, so the control cannot
            // be constructed outside a running WPF application.
            delay = (double)Application.Current.Resources["Delay"];
            // The increment is written back to the application-wide resource, so rows share and
            // accumulate it in creation order. Starting from 0, the first row leaves 150 and the
            // second leaves 300. Nothing here resets it, so creating rows again continues from the
            // last value.
            Application.Current.Resources["Delay"] = delay + 150;
        }
        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. XAML bindings and styles write
        /// through the dependency property directly and bypass these setters, so logic added to a
        /// setter would not run in those cases.
        /// </summary>
        public Uri ImgRow
        {
            get => (Uri)GetValue(ImgRowProperty);
            set => SetValue(ImgRowProperty, value);
        }

        public string TxtRow
        {
            get => (string)GetValue(TxtRowProperty);
            set => SetValue(TxtRowProperty, value);
        }

        public bool SelectRow
        {
            get => (bool)GetValue(SelectRowProperty);
            set => SetValue(SelectRowProperty, value);
        }

        public string AddressServer
        {
            get => (string)GetValue(AddressServerProperty);

            set => SetValue(AddressServerProperty, value);
        }

        /// <summary>
        /// The getter and setter go through PreSjaredKeyProperty, whose registered name is
        /// "PreSharedKey", so both routes reach the same stored value.
        /// </summary>
        public string PreSharedKey
        {
            get => (string)GetValue(PreSjaredKeyProperty);

            set => SetValue(PreSjaredKeyProperty, value);
        }

        public string ConfigOpenVpnUdp
        {
            get => (string)GetValue(ConfigOpenVpnUdpProperty);

            set => SetValue(ConfigOpenVpnUdpProperty, value);
        }

        public string ConfigOpenVpnTcp
        {
            get => (string)GetValue(ConfigOpenVpnTcpProperty);

            set => SetValue(ConfigOpenVpnTcpProperty, value);
        }

        public Visibility isChbChecked
        {
            get => (Visibility)GetValue(isChbCheckedProperty);

            set => SetValue(isChbCheckedProperty, value);
        }

        /// <summary>
        /// This is an int, so fractional widths cannot be stored. An unset value reads as 0.
        /// </summary>
        public int borderThikness
        {
            get => (int)GetValue(borderThiknessProperty);

            set => SetValue(borderThiknessProperty, value);
        }

        public Brush bgColor
        {
            get => (Brush)GetValue(bgColorProperty);

            set => SetValue(bgColorProperty, value);
        }

        public string TxtRow2
        {
            get => (string)GetValue(TxtRow2Property);

            set => SetValue(TxtRow2Property, value);
        }

        public string TxtHiddenEn
        {
            get => (string)GetValue(TxtHiddenEnProperty);

            set => SetValue(TxtHiddenEnProperty, value);
        }

        public string TxtHiddenFa
        {
            get => (string)GetValue(TxtHiddenFaProperty);

            set => SetValue(TxtHiddenFaProperty, value);
        }

        public string ProtocolNameB
        {
            get => (string)GetValue(ProtocolNameBProperty);

            set => SetValue(ProtocolNameBProperty, value);
        }

        public string NameServerEnB
        {
            get => (string)GetValue(NameServerEnBProperty);

            set => SetValue(NameServerEnBProperty, value);
        }

        public string NameServerFaB
        {
            get => (string)GetValue(NameServerFaBProperty);

            set => SetValue(NameServerFaBProperty, value);
        }

        public string IpServerB
        {
            get => (string)GetValue(IpServerBProperty);

            set => SetValue(IpServerBProperty, value);
        }

        public Uri ImgRowB
        {
            get => (Uri)GetValue(ImgRowBProperty);

            set => SetValue(ImgRowBProperty, value);
        }

        public string TxtPing
        {
            get => (string)GetValue(TxtPingProperty);
            set => SetValue(TxtPingProperty, value);
        }

        public string SSRPort
        {
            get => (string)GetValue(SSRPortProperty);
            set => SetValue(SSRPortProperty, value);
        }

        public string SSrOBFS
        {
            get => (string)GetValue(SSrOBFSProperty);
            set => SetValue(SSrOBFSProperty, value);
        }

        public string SSRLink
        {
            get => (string)GetValue(SSRLinkProperty);
            set => SetValue(SSRLinkProperty, value);
        }

        public string SSREncription
        {
            get => (string)GetValue(SSREncriptionProperty);
            set => SetValue(SSREncriptionProperty, value);
        }

        public string SSRPassword
        {
            get => (string)GetValue(SSRPasswordProperty);
            set => SetValue(SSRPasswordProperty, value);
        }

        /// <summary>
        /// This is a preview (tunnelling) event, so it runs before bubbling MouseLeftButtonDown
        /// handlers on the clicked element or its children.
        /// </summary>
        private void Chart_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Hidden, unlike Collapsed, keeps the space both elements occupy, so the row's layout
            // does not shift when the ping text and chart disappear.
            TextBlockPing.Visibility = Visibility.Hidden;
            Chart.Visibility = Visibility.Hidden;
            // IsClickOnPing is set on the ServerCountryUc type, not on this instance. One flag is
            // therefore shared by every row, and nothing in this class sets it back to false.
            ServerCountryUc.IsClickOnPing = true;
        }

        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {

            Cursor = Cursors.Hand;
            // A fresh effect object is built on every mouse enter, with its colour read from the
            // "PrimaryColorForeground1" resource. That resource must be a SolidColorBrush, or the
            // cast throws. MouseLeave drops the effect again.
            Chart.Effect = new DropShadowEffect
            {
                Color = ((SolidColorBrush)Application.Current.Resources["PrimaryColorForeground1"]).Color,
                Direction = 280,
                ShadowDepth = 5,
                Opacity = 0.5
            };
            // The text gets the same shadow as the chart but at opacity 0.3 instead of 0.5, so its
            // shadow is fainter.
            TextBlockPing.Effect = new DropShadowEffect
            {
                Color = ((SolidColorBrush)Application.Current.Resources["PrimaryColorForeground1"]).Color,
                Direction = 280,
                ShadowDepth = 5,
                Opacity = 0.3
            };
        }

        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            // This sets a local Cursor of Arrow rather than clearing the value, so any cursor
            // inherited from a parent or style stays overridden after the first hover. Both
            // effects are set to null, undoing exactly what TextBlock_MouseEnter added.
            Cursor = Cursors.Arrow;
            Chart.Effect = null;
            TextBlockPing.Effect = null;
        }
    }
}
