/*
 * Declares a user control with two Color dependency properties, Color1 and Color2, that callers or
 * XAML can set or bind, and logs a fixed message each time an instance is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VpnClient.Wpf.CustomUserControls
{
    public partial class AnimationUc : UserControl
    {
        /// <summary>
        /// Registered with no metadata, so each color defaults to default(Color) until set and has
        /// no change callback.
        /// </summary>
        public static readonly DependencyProperty Color1Property = DependencyProperty.Register("Color1", typeof(Color), typeof(AnimationUc));
        public static readonly DependencyProperty Color2Property = DependencyProperty.Register("Color2", typeof(Color), typeof(AnimationUc));

        public AnimationUc()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, once per instance, through the shared
            // PublicClass.Log helper.
            Utilitis.PublicClass.Log("logVpnWelvitro.txt", " Opening & Closing AnimationUC Methoud ");
        }

        public Color Color1 { get { return (Color)GetValue(Color1Property); } set { SetValue(Color1Property, value); } }
        public Color Color2 { get { return (Color)GetValue(Color2Property); } set { SetValue(Color2Property, value); } }
    }
}
