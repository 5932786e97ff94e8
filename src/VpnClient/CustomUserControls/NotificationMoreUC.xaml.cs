/*
 * Shows one notification in full. The constructor first acts on the notification selected by the
 * static Id and refreshes the unread badge on the main window. It then picks one of two views.
 * When the IsOldWindow setting is 2, it uses the rich-text description. Otherwise it starts
 * WebView2, which navigates to htmlPath once initialization completes. The arrow buttons cycle a
 * media list that wraps at both ends. Back puts a fresh notification list in the menu grid and
 * stops media playback.
 */
#region

using Microsoft.Windows.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Hardcodet.Wpf.TaskbarNotification.Interop;
using VpnClient.Wpf.CustomWindows;
using VpnClient.Wpf.CustomUserControls;
using System.Windows.Markup;
using MaterialDesignThemes.Wpf;
using System.Windows.Media;
using static VpnClient.Wpf.Vpns;

#endregion
namespace VpnClient.CustomUserControls
{
    /// <summary>
    /// Interaction logic for NotificationMoreUC.xaml
    /// </summary>
    public partial class NotificationMoreUC : UserControl
    {
       
        /// <summary>
        /// Static and read by Initialize during the constructor, so it must be assigned before the
        /// control is created. Every instance shares this one value.
        /// </summary>
        public static int Id;
    
        /// <summary>
        /// Each text value is a string dependency property so that elements inside the XAML can
        /// bind to it. The En/Fa pairs hold matching texts that the markup can choose between.
        /// </summary>
        public static readonly DependencyProperty ViewCountProperty = DependencyProperty.Register("ViewCount", typeof(string), typeof(NotificationMoreUC));
        public static readonly DependencyProperty UriImageSliderProperty = DependencyProperty.Register("UriImageSlider", typeof(string), typeof(NotificationMoreUC));
        public static readonly DependencyProperty EnNoteImportantProperty = DependencyProperty.Register("EnNoteImportant", typeof(string), typeof(NotificationMoreUC));
        public static readonly DependencyProperty FaNoteImportantProperty = DependencyProperty.Register("FaNoteImportant", typeof(string), typeof(NotificationMoreUC));

      
        public static readonly DependencyProperty EnTitleProperty = DependencyProperty.Register("EnTitle", typeof(string), typeof(NotificationMoreUC));
        public static readonly DependencyProperty FaTitleProperty = DependencyProperty.Register("FaTitle", typeof(string), typeof(NotificationMoreUC));
        public static readonly DependencyProperty EnTimeProperty = DependencyProperty.Register("EnTime", typeof(string), typeof(NotificationMoreUC));
        public static readonly DependencyProperty FaTimeProperty = DependencyProperty.Register("FaTime", typeof(string), typeof(NotificationMoreUC));
        public static readonly DependencyProperty ShowImportanceProperty = DependencyProperty.Register("ShowImportance", typeof(string), typeof(NotificationMoreUC));
      
        /// <summary>
        /// Adds an attached Html property to a WebBrowser. Setting it loads that markup string as
        /// the page instead of navigating to a URL.
        /// </summary>
        public class BrowserBehavior
        {
            public static readonly DependencyProperty HtmlProperty =
                DependencyProperty.RegisterAttached("Html", typeof(string), typeof(BrowserBehavior), new FrameworkPropertyMetadata(OnHtmlChanged));

            [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
            public static string GetHtml(WebBrowser d)
            {
                return (string)d.GetValue(HtmlProperty);
            }

            public static void SetHtml(WebBrowser d, string value)
            {
                d.SetValue(HtmlProperty, value);
            }

            static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
            {
                if (dependencyObject is WebBrowser webBrowser)
                    webBrowser.NavigateToString(e.NewValue as string ?? "&nbsp;");
            }
        }
        public string htmlPath { get; set; }
        public NotificationMoreUC()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it changes the visibility of the named
            // RichTextBoxDescription and webView elements.
            Initialize();
            // Lets the web view's bindings resolve against this control's properties.
            webView.DataContext = this;
            // Subscribing before EnsureCoreWebView2Async means the completion event cannot be
            // missed. In the IsOldWindow == 2 branch initialization never starts, so this handler
            // never runs and htmlPath goes unused.
            webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
            if (Properties.Settings.Default.IsOldWindow != 2)
                webView.EnsureCoreWebView2Async();
          
        }


        private void WebView_CoreWebView2InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            // A failed initialization leaves CoreWebView2 null, so there is nothing to navigate.
            if (!e.IsSuccess)
            {
                return;
            }
            webView.CoreWebView2.Navigate(new System.Uri(htmlPath).AbsoluteUri);
            // Transparent background lets the control's own background show through the page.
            webView.DefaultBackgroundColor = System.Drawing.Color.Transparent;

        }

        private void Initialize()
        {
            if(Properties.Settings.Default.IsOldWindow== 2)
            {
                RichTextBoxDescription.Visibility = Visibility.Visible;
                webView.Visibility = Visibility.Hidden;

            }
           
            // Id is passed here before UnSeenNotifs is counted, so the badge reflects whatever
            // this call changed.
            winSplash.DeleteSeenNotifFromFile(Id);
            int count = winSplash.UnSeenNotifs.Count;

            // With 3 unseen entries the badge shows "3". At zero the badge collapses and the
            // notification animation is switched off.
            if(count > 0)
            {
                winIndexStatic.BorderNotof.Visibility = Visibility.Visible;
                winIndexStatic.TxtNotifCount.Text = count.ToString();
            }
            else
            {
                winIndexStatic.BorderNotof.Visibility = Visibility.Collapsed;
                winIndexStatic.OffNotificaionAnim();
            }
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            winIndexStatic.ChangeSizeModeToNoResize();
            NotificationListUC ntfList = new NotificationListUC();
            // The new list is filled only from the first entry of Notifs.
            ntfList.ListBoxNtif.ItemsSource = winSplash.Notifs[0].Notifications;
            winIndexStatic.GridMenu.Children.Clear();
            winIndexStatic.GridMenu.Children.Add(ntfList);
            // Pause must come before the reference is cleared. Once mediacontrol is null there is
            // nothing left to stop.
            MediaElement.mediacontrol.Pause();
            MediaElement.mediacontrol = null;
        }

        /// <summary>
        /// Index into list, starting at 0. list must be assigned with at least one entry before
        /// either arrow button is clicked.
        /// </summary>
        int sliderIndexer = 0;
        public List<string> list = null;
        /// <summary>
        /// Steps back and wraps to the end. With 3 items, Left at index 0 jumps to 2. Every move
        /// reloads the media through DownloadAndPlay.
        /// </summary>
        private void BtnLeft_Click(object sender, RoutedEventArgs e)
        {
            if (sliderIndexer > 0)
            {
                sliderIndexer--;
                MediaElement.MediaSource = list[sliderIndexer];
                MediaElement.DownloadAndPlay();
            }
            else
            {
                sliderIndexer = list.Count - 1;
                MediaElement.MediaSource = list[sliderIndexer];
                MediaElement.DownloadAndPlay();
            }
        }

        /// <summary>
        /// Steps forward and wraps to the start. With 3 items, Right at index 2 returns to 0.
        /// </summary>
        private void BtnRight_Click(object sender, RoutedEventArgs e)
        {
            if (sliderIndexer < list.Count - 1)
            {
                sliderIndexer++;
                MediaElement.MediaSource = list[sliderIndexer];
                MediaElement.DownloadAndPlay();
            }
            else
            {
                sliderIndexer = 0;
                MediaElement.MediaSource = list[sliderIndexer];
                MediaElement.DownloadAndPlay();
            }
        }
        public string ViewCount
        {
            get { return (string)GetValue(ViewCountProperty); }
            set { SetValue(ViewCountProperty, value); }
        }
        public string UriImageSlider
        {
            get { return (string)GetValue(UriImageSliderProperty); }
            set { SetValue(UriImageSliderProperty, value); }
        }

        public string EnNoteImportant
        {
            get { return (string)GetValue(EnNoteImportantProperty); }
            set { SetValue(EnNoteImportantProperty, value); }
        }

        public string FaNoteImportant
        {
            get { return (string)GetValue(FaNoteImportantProperty); }
            set { SetValue(FaNoteImportantProperty, value); }
        }
        public string EnTitle
        {
            get { return (string)GetValue(EnTitleProperty); }
            set { SetValue(EnTitleProperty, value); }
        }

        public string FaTitle
        {
            get { return (string)GetValue(FaTitleProperty); }
            set { SetValue(FaTitleProperty, value); }
        }

        public string EnTime
        {
            get { return (string)GetValue(EnTimeProperty); }
            set { SetValue(EnTimeProperty, value); }
        }

        public string FaTime
        {
            get { return (string)GetValue(FaTimeProperty); }
            set { SetValue(FaTimeProperty, value); }
        }
        public string ShowImportance
        {
            get { return (string)GetValue(ShowImportanceProperty); }
            set { SetValue(ShowImportanceProperty, value); }
        }
        

        private void RichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.RichTextBox).BorderThickness = new Thickness(0);


        }

        /// <summary>
        /// Right-aligns every block of the title text. It clears the border on each block and on
        /// the box itself.
        /// </summary>
        private void RichTextBoxTitleEn_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RichTextBox richtext = sender as System.Windows.Controls.RichTextBox;
            foreach (var block in richtext.Document.Blocks)
            {
                block.TextAlignment = TextAlignment.Right;
                block.BorderBrush = null;
                block.BorderThickness = new Thickness(0);
            }
            richtext.BorderThickness = new Thickness(0);
            richtext.BorderBrush = null;


        }

        /// <summary>
        /// Same clean-up as the title handler, but the description blocks are centered.
        /// </summary>
        private void RichTextBoxDescription_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RichTextBox richtext = sender as System.Windows.Controls.RichTextBox;
            foreach (var block in richtext.Document.Blocks)
            {
                block.TextAlignment = TextAlignment.Center;
                block.BorderBrush = null;
                block.BorderThickness = new Thickness(0);
            }
            richtext.BorderThickness = new Thickness(0);
            richtext.BorderBrush = null;


        }

        private void webView_Loaded(object sender, RoutedEventArgs e)
        {
        
        }

        /// <summary>
        /// Marks the original wheel event handled and raises a copy on myScroll. The wheel then
        /// scrolls the outer viewer even when a child would otherwise take the event.
        /// </summary>
        private void myScroll_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            e.Handled = true;
            var eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            eventArg.Source = e.Source;
            myScroll.RaiseEvent(eventArg);
        }
    }
}
