// Stand-in for the MaterialDesignThemes.Wpf library, written for this project: PackIcon and
// the icon kinds the program names in XAML and code. There is no icon art here, so an icon
// takes its place in the layout and renders blank.
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        ArrowBack,
        ArrowBackBold,
        ArrowLeft,
        Chat,
        Check,
        ChevronLeft,
        ChevronRight,
        Close,
        Cog,
        Eye,
        EyeOff,
        FileDocument,
        HelpCircle,
        Information,
        InformationOutline,
        Logout,
        Pause,
        Play,
        QuestionMarkCircle,
        QuestionMarkCircleOutline,
        Refresh,
        Settings,
        SettingsOutline,
        ShareVariant,
        ToggleSwitch,
        ToggleSwitchOff,
        WindowMinimize
    }

    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(PackIconKind), typeof(PackIcon), new PropertyMetadata(default(PackIconKind)));

        static PackIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PackIcon), new FrameworkPropertyMetadata(typeof(PackIcon)));
        }

        public PackIconKind Kind
        {
            get { return (PackIconKind)GetValue(KindProperty); }
            set { SetValue(KindProperty, value); }
        }
    }
}
