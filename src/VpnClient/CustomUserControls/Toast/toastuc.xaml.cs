/*
 * Holds a brush and a message string as dependency properties, so the control's XAML and its
 * callers can set or bind them; the CLR properties only read and write the registered values.
 */
namespace VpnClient.CustomUserControls.Toast
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for ToastUC.xaml
    /// </summary>
    public partial class ToastUC : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the brush reads as null until something sets it.
        /// </summary>
        public static readonly DependencyProperty SolidColorBrushProperty =
                 DependencyProperty.Register("SolidColorBrush", typeof(SolidColorBrush), typeof(ToastUC));

        /// <summary>
        /// Also registered without a default, so an unset message reads back as null.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
          DependencyProperty.Register("Message", typeof(string), typeof(ToastUC));

        public ToastUC()
        {
            this.InitializeComponent();
        }

        public SolidColorBrush SolidColorBrush
        {
            get { return (SolidColorBrush)this.GetValue(SolidColorBrushProperty); }
            set { this.SetValue(SolidColorBrushProperty, value); }
        }

        public string Message
        {
            get { return (string)this.GetValue(MessageProperty); }
            set { this.SetValue(MessageProperty, value); }
        }
    }
}
