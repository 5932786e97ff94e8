// Stand-in for the Hardcodet.NotifyIcon.Wpf package (WPF tray icon), written for this project.
namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// The icon shown in a balloon tip of the tray icon.
    /// </summary>
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }
}
