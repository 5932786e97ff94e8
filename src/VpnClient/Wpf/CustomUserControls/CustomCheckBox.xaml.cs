/*
 * Declares a user control whose checked look, border thickness and background are exposed as
 * dependency properties for markup to set or bind. The code-behind holds no logic beyond loading
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VpnClient.Wpf.CustomUserControls
{
    /// <summary>
    /// Interaction logic for CustomCheckBox.xaml
    /// </summary>
    public partial class CustomCheckBox : UserControl
    {
        /// <summary>
        /// Checked state is carried as a Visibility rather than a bool. With no metadata, its
        /// default is Visible, the enum's zero value.
        /// </summary>
        public static readonly DependencyProperty isChbCheckedProperty =
           DependencyProperty.Register("isChbChecked", typeof(Visibility), typeof(CustomCheckBox));

        public Visibility isChbChecked
        {
            get { return (Visibility)GetValue(isChbCheckedProperty); }
            set { SetValue(isChbCheckedProperty, value); }
        }

        public static readonly DependencyProperty borderThiknessProperty =
         DependencyProperty.Register("borderThikness", typeof(int), typeof(CustomCheckBox));

        /// <summary>
        /// Unset, this reads 0. Because the registered type is int, SetValue rejects values of any
        /// other type.
        /// </summary>
        public int borderThikness
        {
            get { return (int)GetValue(borderThiknessProperty); }
            set { SetValue(borderThiknessProperty, value); }
        }


        public static readonly DependencyProperty bgColorProperty =
         DependencyProperty.Register("bgColor", typeof(Brush), typeof(CustomCheckBox));

        public Brush bgColor
        {
            get { return (Brush)GetValue(bgColorProperty); }
            set { SetValue(bgColorProperty, value); }
        }

        public CustomCheckBox()
        {
            InitializeComponent();
        }
    }
}
