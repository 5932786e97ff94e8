/*
 * Shows a list of notification rows and, when a row is clicked, fetches that notification and
 * swaps a detail view into the main window. As each row loads, it blanks the fields of the
 * language not selected in Settings, and it shows its new badge if its id is among the splash
 * window's unseen notifications. A flag lets only one fetch run at a time. The fetch runs on the
 * dispatcher, builds a NotificationMoreUC from the first returned notification, writes its
 * description to an HTML file in the Cache folder, and puts the view into GridMenu only when
 * ContainUC allows it. Window size and panel visibility are changed directly on the shared
 * Vpns.winIndexStatic window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VpnClient.Properties;
using VpnClient.Utilitis;
using VpnClient.Utilities;
using VpnClient.ViewModel;
using VpnClient.Wpf;

namespace VpnClient.Wpf.CustomUserControls
{
    /// <summary>
    /// Interaction logic for NotificationListUC.xaml
    /// </summary>
    public partial class NotificationListUC : UserControl
    {

        public VpnClient.CustomUserControls.NotificationMoreUC DetailView { get; set; }
        /// <summary>
        /// Computed once, when the type is first used, from the current directory.
        /// CreateHtmlAndReturnPath creates this folder before writing, but it builds the file path
        /// itself with forward slashes.
        /// </summary>
        public static string PathCache = PublicClass.GetCurrentDirectori() + "\\Cache\\";



        /// <summary>
        /// Set while a clicked row is being fetched and cleared in a finally block, so clicks that
        /// arrive during a fetch are dropped rather than queued.
        /// </summary>
        bool isProccesing = false;

        public NotificationListUC()
        {
            InitializeComponent();
 
            // Resizes the shared main window as soon as the list is constructed, before the list
            // is placed in any panel.
            Vpns.winIndexStatic.Height = 450;
            Vpns.winIndexStatic.Width = 350;
        }
        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the main view: GridFull is made visible and every child of GridMenu,
            // including this list, is removed.
            Vpns.FlushMemory();
            Vpns.winIndexStatic.GridFull.Visibility = Visibility.Visible;
            Vpns.winIndexStatic.GridMenu.Children.Clear();
            Vpns.winIndexStatic.GridFull.Visibility = Visibility.Visible;
        }

        private void NotificationRowUC_Loaded(object sender, RoutedEventArgs e)
        {
            // The direct cast requires this handler to be attached only to NotificationRowUC
            // instances; any other sender throws.
            NotificationRowUC notificationRowUC = (NotificationRowUC)sender;


            // Only one language stays on the row: with English on, the Persian fields are emptied,
            // otherwise the English ones are.
            if (Settings.Default.En)
            {

                notificationRowUC.FaTime = "";
                notificationRowUC.FaTitle = "";
                notificationRowUC.FaNote = "";
                notificationRowUC.FaImportantNote = "";




            }
            else
            {

                notificationRowUC.EngTitle = "";

                notificationRowUC.EnTime = "";

                notificationRowUC.EnNote = "";
                notificationRowUC.EnImportantNote = "";



            }


            // Id must be a decimal integer string, since int.Parse throws on null or other text.
            // The row gets its new badge only when that id is found in the unseen list.
            if (IsNotifUnSeen(int.Parse(notificationRowUC.Id)))
            {
                notificationRowUC.ImgNew.Visibility = Visibility.Visible;
            }



        }
        private async void NotificationRowUC_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse events arrive on the UI thread, and the check and set happen before the first
            // await, so a second click cannot slip in between them.
            if (isProccesing) return;

            isProccesing = true;

            try
            {
                await LoadNotificationId(sender);
            }
            finally
            {
                isProccesing = false;
            }


        }
        private async Task LoadNotificationId(object sender)
        {
            // Task.Run hands the work straight back to the UI thread through Dispatcher.Invoke, so
            // every UI access in the lambda runs there. Invoke returns the lambda's Task, which is
            // awaited, so the caller's finally clears the flag only after fetching and view setup
            // are done.
            await Task.Run(async () => await Application.Current.Dispatcher.Invoke(async () =>
            {
                NotificationRowUC notificationRowUC = (NotificationRowUC)sender;



                // Codes sent to the API: English with the dark theme gives Eng and Dark, and
                // Persian with the light theme gives Fa and White.
                var languageData = Settings.Default.En ? "Eng" : "Fa";

                var theme = Settings.Default.Dark ? "Dark" : "White";


                // The list's spinner stays visible for the whole request and is collapsed only on
                // paths that reach the final statement of the lambda.
                CardProgressBar.Visibility = Visibility.Visible;


           List<ArrayNotif> arrayNotifs =
               await VpnClient.Utilitis.JsonToClass.GetNitificationIdAsync(Settings.Default.UrlApi,
                notificationRowUC.Id, languageData, theme,
                CustomWindows.winSplash.myProxy);

                // A null or empty response, or a first entry with no notifications, skips all view
                // building and only hides the spinner.
                if (arrayNotifs != null)
                {
                    // گرفتن فقط اولین نوتیف چونکه توی بکند فقط یک نتیف داریم ایددی مشخص شده 
                    if (arrayNotifs.Count > 0)
                    {
                        // Both language variants are copied into the new view first; the branch
                        // below then blanks the unselected ones, the same way the rows do.
                        if (arrayNotifs[0].Notifications != null)
                            if (arrayNotifs[0].Notifications.Count > 0)
                            {

                                // ست کردن آیدی فعحال
                                VpnClient.CustomUserControls.NotificationMoreUC.Id = arrayNotifs[0].Notifications[0].id;
                                //ست انملت 
                                VpnClient.CustomUserControls.NotificationMoreUC notificationMoreUC =
                                new VpnClient.CustomUserControls.NotificationMoreUC()
                                {

                              
                                    EnTime = arrayNotifs[0].Notifications[0].create_at, 
                                    FaTime = arrayNotifs[0].Notifications[0].iran_time,
             
                                    EnTitle = arrayNotifs[0].Notifications[0].eng_title,
                                    FaTitle = arrayNotifs[0].Notifications[0].per_title,


                                    EnNoteImportant = arrayNotifs[0].Notifications[0].eng_important,
                                    FaNoteImportant = arrayNotifs[0].Notifications[0].per_important,

                                    UriImageSlider = notificationRowUC.uriImageRow.OriginalString,
                                    ViewCount = arrayNotifs[0].Notifications[0].View_notification,
                                

                                };



                                // The media element receives the id as a string and the row's
                                // thumbnail as its source. AbsoluteUri throws for a relative Uri,
                                // so uriImageRow must be absolute.
                                notificationMoreUC.MediaElement.idNotifMore = arrayNotifs[0].Notifications[0].id.ToString();
                                notificationMoreUC.MediaElement.MediaSource = notificationRowUC.uriImageRow.AbsoluteUri;
                                // The description comes from the selected language, and that
                                // language's counterpart time, title and important note are
                                // cleared.
                                if (Settings.Default.En)
                                {
                                    notificationMoreUC.RichTextBoxDescription.Text = arrayNotifs[0].Notifications[0].eng_description;

                                    notificationMoreUC.FaTime = "";
                                    notificationMoreUC.FaTitle = "";
                                    notificationMoreUC.FaNoteImportant = "";




                                }
                                else
                                {
                                    notificationMoreUC.RichTextBoxDescription.Text = arrayNotifs[0].Notifications[0].per_description;

                                    notificationMoreUC.EnNoteImportant = "";



                                    notificationMoreUC.EnTime = "";

                                    notificationMoreUC.EnTitle = "";



                                }
                                // Slider order is the row thumbnail first, then each image URI,
                                // then each video URI. For example, one thumbnail, two images and
                                // one video give four entries, with the thumbnail at index 0 and
                                // the video last.
                                List<string> tempImageSliderArray = new List<string>();




                                // نوشتن کد ادد کردن تصویر اسلایدر 
                                tempImageSliderArray.Add(notificationRowUC.uriImageRow.AbsoluteUri);//  نوشتن اسلایدر در اینجا اضافه شده است 
                                PublicClass.Log("logVpnWelvitro.txt", " Notification==>Default Image Looks Good ");
                                // Null slider lists are skipped, so a notification with neither
                                // list still has the single thumbnail entry.
                                if (arrayNotifs[0].Notifications[0].Image_slider != null)
                                {
                                    foreach (Uri item in arrayNotifs[0].Notifications[0].Image_slider)
                                    {
                                        tempImageSliderArray.Add(item.AbsoluteUri);
                                    }
                                }
                                if (arrayNotifs[0].Notifications[0].Video_slider != null)
                                {
                                    foreach (Uri item in arrayNotifs[0].Notifications[0].Video_slider)
                                    {
                                        tempImageSliderArray.Add(item.AbsoluteUri);
                                    }
                                }





                                // اد کردن لیست به انملت 
                                notificationMoreUC.list = tempImageSliderArray;
                                PublicClass.Log("logVpnWelvitro.txt", " Notification==>Default Image Looks Good 2");
                                // The description HTML is written to disk here. The returned path
                                // is assigned even when that write failed.
                                notificationMoreUC.htmlPath = CreateHtmlAndReturnPath(
                                                    arrayNotifs[0].Notifications[0]);

                                    // ارسال اینستنس کلاس برای هندیل کردن دکمه ها 
                                    notificationMoreUC.MediaElement.NotificationMoreUC = notificationMoreUC;

                                // Download and playback start before ContainUC is checked, so they
                                // begin even when the view is never placed in GridMenu.
                                notificationMoreUC.MediaElement.DownloadAndPlay();


                                // The view is added only when ContainUC returns false, which
                                // happens when GridMenu holds a NotificationListUC and no
                                // NotificationMoreUC.
                                if (ContainUC() == false)
                                {

                                    Vpns.winIndexStatic.ChangeSizeModeToCanResize();
                                    // GridMenu is cleared first, so this list is replaced by the
                                    // detail view instead of being stacked under it.
                                    Vpns.winIndexStatic.GridMenu.Children.Clear();
                                    Vpns.winIndexStatic.GridMenu.Children.Add(notificationMoreUC);

                                    // به لیست متغیر دلخواه اضفاه میگردد 
                                    Vpns.notificationMoreUCs.Add(notificationMoreUC);
                                    // پاک کردن پروسس 
                                    PublicClass.Log("logVpnWelvitro.txt", " Notification==>Default Image Looks Good 3");
                                    notificationMoreUC.CardProgressBar.Visibility = Visibility.Collapsed;
                                    notificationMoreUC = null;
                                    tempImageSliderArray = null;
                                }
                                else
                                {
                                    // This exits the dispatcher lambda before its last statement,
                                    // so this list's spinner is left visible.
                                    return;
                                }

                            }
                    }

                
                }
                CardProgressBar.Visibility = Visibility.Collapsed;

            }));
        }
   
        /// <summary>
        /// Returns true when GridMenu is empty or any child is a NotificationMoreUC. Otherwise it
        /// returns false if any child is a NotificationListUC, and true when neither type is
        /// present. Types are compared exactly, so subclasses do not count. Example:
        /// [NotificationListUC] gives false, while [NotificationListUC, NotificationMoreUC] gives
        /// true because the detail check returns inside the loop.
        /// </summary>
        private bool ContainUC()
        {
            bool inThisPath = true;
            int count = 0;
            //ابتدا چک می کند که در مکان دلخواه آیا کاربر وارد شده است یا خیر
            if (Vpns.winIndexStatic.GridMenu.Children.Count == 0)
            {
                return true;
            }
            else
            {
                foreach (var item in Vpns.winIndexStatic.GridMenu.Children)
                {
                    if (item.GetType() == typeof(VpnClient.CustomUserControls.NotificationMoreUC))
                    {
                        return true;
                    }
                    if (item.GetType() == typeof(NotificationListUC))
                    {
                        count++;
                    }
                }
                if (count > 0)
                {
                    inThisPath = false;
                }
                return inThisPath;
            }
        }






        /// <summary>
        /// A linear search of the splash window's UnSeenNotifs by id; any matching entry makes the
        /// result true.
        /// </summary>
        public static bool IsNotifUnSeen(int idNotfication)
        {
            var unseenNotification = CustomWindows.winSplash.UnSeenNotifs.FirstOrDefault

                (n => n.id == idNotfication);

            // فقط چک میشود که نال ورودی هست یا خیر
            return unseenNotification != null;
        }

        /// <summary>
        /// Wraps the selected language's description in a minimal HTML page and writes it to the
        /// Cache folder, one file per id. Text colour follows the theme, #fff for dark and #111
        /// otherwise, on a transparent background. The description is appended as-is, so any markup
        /// inside it is rendered as HTML.
        /// </summary>
        public static string CreateHtmlAndReturnPath(Notification notification)
        {

            PublicClass.Log("logVpnWelvitro.txt", " CreateHtmlAndReturnPath Good 1");

            int idNotification = notification.id;

            string colorMode = "";
            if (Settings.Default.Dark)
            {
                colorMode = "color:#fff;";
            }
            else
            {
                colorMode = "color:#111;";
            }

            StringBuilder strMyDiv = new StringBuilder();
            // The body is left-to-right for English and right-to-left for Persian.
            strMyDiv.Append("<!DOCTYPE html> \r\n" +
                "<html>\r\n" +
                "<head>\r\n" +
                "<meta charset = \"UTF-8\">\r\n" +
                "<style type=\"text/css\">\r\n" +
                "body{background-color:transparent;" + colorMode + "\r\n" +
                "direction: " + (Settings.Default.En ? "ltr" : "rtl") + ";\r\nfont-family:  B Nazanin,Tahoma, Geneva, Verdana, sans-serif;\r\n}");
            strMyDiv.Append("\r\n</style>\r\n" +
                "</head>\r\n" +
                "<body>\r\n\r\n");
            PublicClass.Log("logVpnWelvitro.txt", " CreateHtmlAndReturnPath Good 2");
            if (Settings.Default.En)
            {
                strMyDiv.Append((notification.eng_description));

            }
            else
            {
                strMyDiv.Append((notification.per_description));
            }


            strMyDiv.Append("</body> \r\n" +
                "</html>\r\n");
            PublicClass.Log("logVpnWelvitro.txt", " CreateHtmlAndReturnPath Good 3");

            // The file name is the id followed by Html.html. For example, id 42 gives <current
            // directory>/Cache/42Html.html, so fetching the same notification again rewrites the
            // same file.
            String filePath = PublicClass.GetCurrentDirectori() + "/Cache/" + idNotification.ToString() + @"Html.html";

            PublicClass.Log("logVpnWelvitro.txt",filePath);

            // Any write failure, such as a locked file, is swallowed, and the path is still
            // returned.
            try
            {
                // Creating a folder that already exists does nothing. StreamWriter opened with
                // only a path replaces any existing file instead of appending.
                Directory.CreateDirectory(PathCache);
                using (StreamWriter outputFile = new StreamWriter(filePath))
                {
                    outputFile.WriteLine(strMyDiv);
                }
            }
            catch (Exception)
            {

              
            }




            PublicClass.Log("logVpnWelvitro.txt", " CreateHtmlAndReturnPath Good 4");
            return filePath;


        }








    }
}
