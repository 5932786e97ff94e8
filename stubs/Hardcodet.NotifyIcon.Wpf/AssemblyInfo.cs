// Stand-in for the Hardcodet.NotifyIcon.Wpf package (WPF tray icon), written for this project.
// Maps the XAML namespace that winIndex.xaml uses to the stand-in's types.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]
[assembly: XmlnsPrefix("http://www.hardcodet.net/taskbar", "tb")]
