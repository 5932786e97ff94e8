/*
 * Exposes a link and a title as WPF dependency properties on a small user control, so that XAML
 * can set or bind each item's values. Each CLR property only forwards to GetValue and SetValue on
 * its registered property, so bindings, styles and code all read the same stored value.
 */
namespace VpnClient.CustomUserControls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using static VpnClient.Wpf.Vpns;

    /// <summary>
    /// Description for DriverFixItem.
    /// </summary>
    public partial class DriverFixItem : UserControl
    {

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty LinkDriverProperty =
                    DependencyProperty.Register("LinkDriver", typeof(string), typeof(DriverFixItem));

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty TitleDriverProperty =
                    DependencyProperty.Register("TitleDriver", typeof(string), typeof(DriverFixItem));

        /// <summary>
        /// Initializes a new instance of the DriverFixItem class.
        /// </summary>
        public DriverFixItem()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns null until a value is set, because the property was registered without metadata
        /// and the default for a string is null.
        /// </summary>
        public string LinkDriver
        {
            get
            {
                return (string)GetValue(LinkDriverProperty);
            }

            set
            {
                SetValue(LinkDriverProperty, value);
            }
        }

        public string TitleDriver
        {
            get
            {
                return (string)GetValue(TitleDriverProperty);
            }

            set
            {
                SetValue(TitleDriverProperty, value);
            }
        }
    }
}
