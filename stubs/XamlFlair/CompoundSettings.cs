// Stand-in for the XamlFlair.WPF package (XAML animations), written for this project from the
// way winSplash.xaml.cs uses it: App.xaml holds one as the resource "RotateNotification".
namespace XamlFlair
{
    /// <summary>
    /// The settings of an animation, made in XAML as a resource, for example
    /// <c>&lt;xf:CompoundSettings x:Key="RotateNotification" Rotation="20" Duration="800" /&gt;</c>
    /// with <c>xmlns:xf="clr-namespace:XamlFlair;assembly=XamlFlair.WPF"</c>.
    /// A non-zero Rotation makes the element swing about its centre: from 0 to +Rotation,
    /// to -Rotation and back to 0 degrees in Duration milliseconds.
    /// </summary>
    public class CompoundSettings
    {
        /// <summary>
        /// How far the element swings each way, in degrees; 0 means no rotation.
        /// </summary>
        public double Rotation { get; set; }

        /// <summary>
        /// How long one swing takes, in milliseconds.
        /// </summary>
        public double Duration { get; set; } = 1000;
    }
}
