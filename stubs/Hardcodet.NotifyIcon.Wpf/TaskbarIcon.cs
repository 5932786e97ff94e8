// Stand-in for the Hardcodet.NotifyIcon.Wpf package (WPF tray icon), written for this project
// from the way winIndex.xaml and winIndex.xaml.cs use it. The tray icon itself is handed on to
// System.Windows.Forms.NotifyIcon: it is shown while the element's Visibility is Visible, a left
// double click raises TrayMouseDoubleClick, a right click opens the element's WPF ContextMenu at
// the mouse, and balloon tips are the NotifyIcon's.
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Hardcodet.Wpf.TaskbarNotification.Interop;
using Forms = System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// A tray icon placed in XAML. It takes no room in the layout; its Visibility shows and hides
    /// the icon in the notification area.
    /// </summary>
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        /// <summary>
        /// The most characters the framework's NotifyIcon accepts as its tooltip text.
        /// </summary>
        private const int MaxToolTipLength = 63;

        /// <summary>
        /// How long a balloon asks to stay, in milliseconds (newer Windows use their own setting).
        /// </summary>
        private const int BalloonTimeout = 10000;

        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register(nameof(ToolTipText), typeof(string), typeof(TaskbarIcon),
                new FrameworkPropertyMetadata(string.Empty, OnToolTipTextChanged));

        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register(nameof(IconSource), typeof(ImageSource), typeof(TaskbarIcon),
                new FrameworkPropertyMetadata(null, OnIconSourceChanged));

        public static readonly RoutedEvent TrayMouseDoubleClickEvent =
            EventManager.RegisterRoutedEvent(nameof(TrayMouseDoubleClick), RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(TaskbarIcon));

        private readonly Forms.NotifyIcon notifyIcon;

        /// <summary>
        /// The icon made from IconSource; null while there is none.
        /// </summary>
        private System.Drawing.Icon icon;

        /// <summary>
        /// The icon used when IconSource is not set: the window's icon, else the system's
        /// application icon, so that a shown tray icon can always be found and clicked.
        /// </summary>
        private System.Drawing.Icon fallbackIcon;

        private bool disposed;

        /// <summary>
        /// A balloon asked for while the icon was hidden; it is shown when the icon appears.
        /// </summary>
        private bool hasPendingBalloon;
        private string pendingTitle;
        private string pendingText;
        private BalloonIcon pendingIcon;

        public TaskbarIcon()
        {
            this.notifyIcon = new Forms.NotifyIcon();
            this.notifyIcon.MouseDoubleClick += this.NotifyIcon_MouseDoubleClick;
            this.notifyIcon.MouseUp += this.NotifyIcon_MouseUp;
            this.Dispatcher.ShutdownStarted += this.Dispatcher_ShutdownStarted;
        }

        /// <summary>
        /// Raised on a left double click on the tray icon.
        /// </summary>
        public event RoutedEventHandler TrayMouseDoubleClick
        {
            add { this.AddHandler(TrayMouseDoubleClickEvent, value); }
            remove { this.RemoveHandler(TrayMouseDoubleClickEvent, value); }
        }

        /// <summary>
        /// The text shown when the mouse rests on the tray icon (cut to 63 characters).
        /// </summary>
        public string ToolTipText
        {
            get { return (string)this.GetValue(ToolTipTextProperty); }
            set { this.SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// The image of the tray icon: an .ico by its URI, or any other image.
        /// </summary>
        public ImageSource IconSource
        {
            get { return (ImageSource)this.GetValue(IconSourceProperty); }
            set { this.SetValue(IconSourceProperty, value); }
        }

        /// <summary>
        /// Shows a balloon tip at the tray icon. While the icon is hidden the balloon waits and is
        /// shown when the icon appears. A balloon with neither title nor text is not shown (the
        /// framework refuses an empty text).
        /// </summary>
        public void ShowBalloonTip(string title, string text, BalloonIcon symbol)
        {
            if (this.disposed)
            {
                return;
            }

            if (this.notifyIcon.Visible)
            {
                this.ShowBalloonNow(title, text, symbol);
            }
            else
            {
                this.hasPendingBalloon = true;
                this.pendingTitle = title;
                this.pendingText = text;
                this.pendingIcon = symbol;
            }
        }

        /// <summary>
        /// Closes a balloon that is showing and drops one that is waiting.
        /// </summary>
        public void CloseBalloon()
        {
            if (this.disposed)
            {
                return;
            }

            this.hasPendingBalloon = false;
            if (this.notifyIcon.Visible)
            {
                // The framework's NotifyIcon has no call to close a balloon; taking the icon away
                // and putting it back closes it.
                this.notifyIcon.Visible = false;
                this.notifyIcon.Visible = true;
            }
        }

        /// <summary>
        /// Removes the tray icon for good. Also done when the dispatcher shuts down, so that no
        /// dead icon stays in the notification area.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;
            this.hasPendingBalloon = false;
            this.Dispatcher.ShutdownStarted -= this.Dispatcher_ShutdownStarted;
            this.notifyIcon.Visible = false;
            this.notifyIcon.Dispose();
            if (this.icon != null)
            {
                this.icon.Dispose();
                this.icon = null;
            }

            if (this.fallbackIcon != null)
            {
                this.fallbackIcon.Dispose();
                this.fallbackIcon = null;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this.UpdateIcon();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
            {
                this.UpdateIcon();
            }
        }

        private static void OnToolTipTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TaskbarIcon owner = (TaskbarIcon)d;
            if (!owner.disposed)
            {
                owner.notifyIcon.Text = ToNotifyIconText(e.NewValue as string);
            }
        }

        private static void OnIconSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TaskbarIcon owner = (TaskbarIcon)d;
            if (owner.disposed)
            {
                return;
            }

            System.Drawing.Icon old = owner.icon;
            owner.icon = ToIcon(e.NewValue as ImageSource);
            owner.UpdateIcon();
            if (old != null)
            {
                old.Dispose();
            }
        }

        private static string ToNotifyIconText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            return text.Length > MaxToolTipLength ? text.Substring(0, MaxToolTipLength) : text;
        }

        /// <summary>
        /// Shows the tray icon while the element is Visible and hides it otherwise. Nothing is
        /// shown before the element is initialized, so the XAML's own Visibility counts first.
        /// </summary>
        private void UpdateIcon()
        {
            if (this.disposed || !this.IsInitialized)
            {
                return;
            }

            bool show = this.Visibility == Visibility.Visible;
            if (show)
            {
                this.notifyIcon.Icon = this.icon ?? this.GetFallbackIcon();
                this.notifyIcon.Text = ToNotifyIconText(this.ToolTipText);
            }

            this.notifyIcon.Visible = show;
            if (show && this.hasPendingBalloon)
            {
                this.hasPendingBalloon = false;
                this.ShowBalloonNow(this.pendingTitle, this.pendingText, this.pendingIcon);
            }
        }

        private System.Drawing.Icon GetFallbackIcon()
        {
            if (this.fallbackIcon == null)
            {
                Window window = Window.GetWindow(this);
                this.fallbackIcon = window != null ? ToIcon(window.Icon) : null;
                if (this.fallbackIcon == null)
                {
                    this.fallbackIcon = (System.Drawing.Icon)System.Drawing.SystemIcons.Application.Clone();
                }
            }

            return this.fallbackIcon;
        }

        private void ShowBalloonNow(string title, string text, BalloonIcon symbol)
        {
            if (string.IsNullOrEmpty(text))
            {
                text = title;
                title = string.Empty;
            }

            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            this.notifyIcon.ShowBalloonTip(BalloonTimeout, title ?? string.Empty, text, ToToolTipIcon(symbol));
        }

        private static Forms.ToolTipIcon ToToolTipIcon(BalloonIcon symbol)
        {
            switch (symbol)
            {
                case BalloonIcon.Info:
                    return Forms.ToolTipIcon.Info;
                case BalloonIcon.Warning:
                    return Forms.ToolTipIcon.Warning;
                case BalloonIcon.Error:
                    return Forms.ToolTipIcon.Error;
                default:
                    return Forms.ToolTipIcon.None;
            }
        }

        private void NotifyIcon_MouseDoubleClick(object sender, Forms.MouseEventArgs e)
        {
            if (e.Button == Forms.MouseButtons.Left)
            {
                this.RaiseEvent(new RoutedEventArgs(TrayMouseDoubleClickEvent, this));
            }
        }

        private void NotifyIcon_MouseUp(object sender, Forms.MouseEventArgs e)
        {
            if (e.Button != Forms.MouseButtons.Right)
            {
                return;
            }

            ContextMenu menu = this.ContextMenu;
            if (menu == null)
            {
                return;
            }

            menu.Placement = PlacementMode.MousePoint;
            menu.IsOpen = true;

            // The menu's own window must be in front, or it does not close on a click elsewhere.
            HwndSource source = PresentationSource.FromVisual(menu) as HwndSource;
            if (source != null)
            {
                NativeMethods.SetForegroundWindow(source.Handle);
            }
        }

        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {
            this.Dispose();
        }

        /// <summary>
        /// Turns an ImageSource into a tray icon: an .ico named by a pack or file URI is read as it
        /// is; any other image is drawn into a bitmap, saved as PNG and made into an icon. Returns
        /// null when the image cannot be read.
        /// </summary>
        private static System.Drawing.Icon ToIcon(ImageSource source)
        {
            if (source == null)
            {
                return null;
            }

            try
            {
                System.Drawing.Icon fromIco = FromIcoUri(source.ToString());
                if (fromIco != null)
                {
                    return fromIco;
                }

                BitmapSource bitmap = source as BitmapSource ?? Render(source);
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    stream.Position = 0;
                    using (System.Drawing.Bitmap drawing = new System.Drawing.Bitmap(stream))
                    {
                        IntPtr handle = drawing.GetHicon();
                        try
                        {
                            using (System.Drawing.Icon borrowed = System.Drawing.Icon.FromHandle(handle))
                            {
                                // The clone owns a copy of the handle; the original is freed below.
                                return (System.Drawing.Icon)borrowed.Clone();
                            }
                        }
                        finally
                        {
                            NativeMethods.DestroyIcon(handle);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static System.Drawing.Icon FromIcoUri(string text)
        {
            if (string.IsNullOrEmpty(text) || !text.EndsWith(".ico", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            Uri uri;
            if (!Uri.TryCreate(text, UriKind.RelativeOrAbsolute, out uri))
            {
                return null;
            }

            Stream stream = null;
            try
            {
                if (uri.IsAbsoluteUri && uri.IsFile)
                {
                    stream = File.OpenRead(uri.LocalPath);
                }
                else
                {
                    // Pack URIs and paths relative to the application's resources.
                    System.Windows.Resources.StreamResourceInfo info = Application.GetResourceStream(uri);
                    stream = info != null ? info.Stream : null;
                }

                return stream != null ? new System.Drawing.Icon(stream, Forms.SystemInformation.SmallIconSize) : null;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        private static BitmapSource Render(ImageSource source)
        {
            const int size = 32;
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawImage(source, new Rect(0, 0, size, size));
            }

            RenderTargetBitmap target = new RenderTargetBitmap(size, size, 96, 96, PixelFormats.Pbgra32);
            target.Render(visual);
            return target;
        }
    }
}
