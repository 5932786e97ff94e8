/*
 * Declares a user control that exposes four brush-valued dependency properties, so hosting markup
 * can set or bind its colors. The constructor only loads the compiled XAML, and no code here
 * reacts when a brush changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VpnClient.Wpf.CustomUserControls
{
    /// <summary>
    /// Interaction logic for ChartUC.xaml
    /// </summary>
    public partial class ChartUC : UserControl
    {
        /// <summary>
        /// Registered with no property metadata, so the default is null and no change callback
        /// runs. The string name must stay equal to the CLR property name for XAML and bindings to
        /// find it.
        /// </summary>
        public static readonly DependencyProperty ColorBrushProperty =
                 DependencyProperty.Register("ColorBrush", typeof(SolidColorBrush), typeof(ChartUC));
        public SolidColorBrush ColorBrush
        {
            // The cast passes null through when no brush has been set, because SolidColorBrush is
            // a reference type.
            get { return (SolidColorBrush)GetValue(ColorBrushProperty); }
            set { SetValue(ColorBrushProperty, value); }
        }


        public static readonly DependencyProperty ColorBrush2Property =
          DependencyProperty.Register("ColorBrush2", typeof(SolidColorBrush), typeof(ChartUC));
        public SolidColorBrush ColorBrush2
        {
            get { return (SolidColorBrush)GetValue(ColorBrush2Property); }
            set { SetValue(ColorBrush2Property, value); }
        }


        public static readonly DependencyProperty ColorBrush3Property =
        DependencyProperty.Register("ColorBrush3", typeof(SolidColorBrush), typeof(ChartUC));
        public SolidColorBrush ColorBrush3
        {
            get { return (SolidColorBrush)GetValue(ColorBrush3Property); }
            set { SetValue(ColorBrush3Property, value); }
        }


        public static readonly DependencyProperty ColorBrush4Property =
        DependencyProperty.Register("ColorBrush4", typeof(SolidColorBrush), typeof(ChartUC));
        public SolidColorBrush ColorBrush4
        {
            get { return (SolidColorBrush)GetValue(ColorBrush4Property); }
            set { SetValue(ColorBrush4Property, value); }
        }


        public ChartUC()
        {
            InitializeComponent();
        }
    }
}
