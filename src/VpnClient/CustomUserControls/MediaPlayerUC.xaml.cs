/*
 * Plays a media file named by the MediaSource URL inside a notification view. The file is
 * downloaded once into a Cache folder under the directory from GetCurrentDirectori and played from
 * that local copy. The static winSplash.MediaPlayerListIsDownlading list is shared by all
 * instances and marks files being downloaded, so a second player doesn't start the same download.
 * A one-second DispatcherTimer mirrors the playback position into the slider and time label, while
 * MediaOpened sets the slider range. Toggling fullscreen moves the MediaElement between this
 * control's Content and its grid, resizes Vpns.winIndexStatic and changes the layout of the linked
 * NotificationMoreUC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using VpnClient.Wpf;

namespace VpnClient.CustomUserControls
{
    /// <summary>
    /// Interaction logic for MediaPlayerUC.xaml
    /// </summary>
    public partial class MediaPlayerUC : UserControl
    {
        /// <summary>
        /// Prepended to the cached file name, so the same URL used under different ids is cached as
        /// separate files.
        /// </summary>
        public string idNotifMore = "";
        
 
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern uint GetDoubleClickTime();

        /// <summary>
        /// Counts ticks in contador so that BorderMediaControls can be hidden after the third
        /// second.
        /// </summary>
        DispatcherTimer tiempo = new DispatcherTimer();

        String Faudio = "Archivos de Audio(mp3,wma,wav)|*.mp3;*.MP3;*.wma;*.wav";
        String fvideo = "Archivos de Video(MP4,MPG,AVI,WMV,DAT)|*mp4;*,*.mpg,*.MPG,*.MP4;*avi;*.wmv;*.DAT";
        String faudiovideo = "Archivos Multimedia(mp3,mp4,mpg)|*.mp3;*.MP3;*.mpg;*.MPG;*.wma;*.wav;*mp4;*.MP4;*avi;*.wmv;*.DAT";


        Boolean MediaPausa = false;

        Boolean multiselect = false;
        String tipo_Media = "";

        Boolean fullscreen = false;
        Boolean repetir = false;
        Boolean Intro = false;

        string tipo = "";
        Boolean mute = false;

        int contador = 0;

        /// <summary>
        /// Host view whose GridSlider, GridMsg and GridtTitle are laid out again by fullpantalla;
        /// it must be non-null before fullscreen is toggled.
        /// </summary>
        public NotificationMoreUC NotificationMoreUC;
        public MediaPlayerUC()
        {
            InitializeComponent();
            // Position timer: started once media opens, restarted on Loaded if a source is still
            // set, and stopped on Unloaded so it doesn't tick for a detached control.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += timer_Tick;
            isDragging = false;
            BorderMediaControls.IsEnabled = false;
            BtnPlay.Visibility = Visibility.Hidden;
            tiempo.Tick += new EventHandler(tiempo_Tick);
            tiempo.Interval = new TimeSpan(0, 0, 1);
            Loaded += (s, e) =>
            {
                if (mediacontrol != null && mediacontrol.Source != null)
                {
                    timer.Start();
                }
            };
            Unloaded += (s, e) => timer.Stop();
        }
        private void tiempo_Tick(object sender, EventArgs e)
        {
            contador++;

            // contador starts at 0, so with the one-second interval the controls hide on the third
            // tick, about three seconds after tiempo starts; the timer then stops.
            if (contador == 3)
            {
                BorderMediaControls.Visibility = Visibility.Hidden;
                tiempo.Stop();
            }
        }

 
        private DispatcherTimer timer;
        private bool isDragging;
        /// <summary>
        /// There are three outcomes. If the file is already being downloaded, no source is set. If
        /// it isn't cached yet, it is downloaded and then played from the completion handler. If it
        /// is cached, it plays at once. The cache name is idNotifMore plus GetNameUrl of the URL,
        /// e.g. id "7" and name "clip.mp4" give Cache\7clip.mp4.
        /// </summary>
        public async void DownloadAndPlay()
        {
            string theDownloadUrl = MediaSource;
            string cacheFolder = Utilitis.PublicClass.GetCurrentDirectori() + "\\Cache\\";
            System.IO.Directory.CreateDirectory(cacheFolder);
            string fileName = cacheFolder + idNotifMore+Utilitis.PublicClass.GetNameUrl(MediaSource);

            // Clearing the source first stops whatever was playing, so the old media is gone in
            // every branch.
            mediacontrol.Source = null;
            // A name that resolves outside the cache folder, for example one containing ..\, is
            // refused and nothing plays.
            if (!IsInsideFolder(cacheFolder, fileName))
            {
                return;
            }
            // Another download of this file is already running, possibly started by another
            // instance. This player stays empty, because only that download's own handler starts
            // playback.
            if (Wpf.CustomWindows.winSplash.MediaPlayerListIsDownlading.Contains(fileName))
            {
                mediacontrol.Source = null;
            }
            else if (!System.IO.File.Exists(fileName))
            {
                await Downlad(fileName, theDownloadUrl);
            }
            else
            {
                mediacontrol.Source = new System.Uri(fileName);
                mediacontrol.Play();
            }

        }
        /// <summary>
        /// Both paths are made absolute and the root gets a trailing separator. With folder
        /// C:\App\Cache, C:\App\Cache\a.mp4 passes. C:\App\Cache2\a.mp4 fails because the separator
        /// is required, and C:\App\Cache\..\a.mp4 resolves to C:\App\a.mp4 and fails. The folder
        /// itself fails the length test, and any exception from GetFullPath, such as invalid
        /// characters, returns false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                string root = System.IO.Path.GetFullPath(folder);
                if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    root += System.IO.Path.DirectorySeparatorChar;
                }
                string fullPath = System.IO.Path.GetFullPath(path);
                return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) && fullPath.Length > root.Length;
            }
            catch (Exception)
            {
                return false;
            }
        }
        string RemoveHttps(string  link)
        {
            if(link.Contains("https"))
            {
                return  link.Replace("https","http");
            }
            return link;
        }
        /// <summary>
        /// The handlers compare the WebClient's QueryString["file"] with fileName, so each reacts
        /// only to events whose file key matches; fileName is also passed as SaveUri's last
        /// argument.
        /// </summary>
        private async Task Downlad(string fileName,string theDownloadUrl)
        {
            await Task.Run(async () =>
            {
                System.ComponentModel.AsyncCompletedEventHandler completedHandler;
                System.Net.DownloadProgressChangedEventHandler progressHandler;
                completedHandler = (s, e1) =>
                {
                    var file = (s as System.Net.WebClient).QueryString["file"];
                    // The entry is removed on every completion event, before the match test, so
                    // the same file name can be downloaded again later.
                    Wpf.CustomWindows.winSplash.MediaPlayerListIsDownlading.Remove(file);
                    if (fileName == file)
                    {
                        // The handlers are created inside Task.Run, so player updates are sent
                        // through the dispatcher to the UI thread. The null test skips playback if
                        // there is no media element.
                        Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (mediacontrol != null)
                        {
                            mediacontrol.Source = new System.Uri(fileName);
                            mediacontrol.Play();
                        }
                    });
                    }
                };
                progressHandler = (s, e1) =>
                   {
                       var file = (s as System.Net.WebClient).QueryString["file"];
                       if (fileName == file)
                       {
                           Application.Current.Dispatcher.Invoke(() =>
                          {
                              // ProgressPercentage runs from 0 to 100 and is shown both as text
                              // and as the progress bar value.
                              TxtPercentProgress.Text = e1.ProgressPercentage.ToString();
                              ProgressBarDwnload.Value = e1.ProgressPercentage;
                          });
                       }
                   };
                // Registered before SaveUri starts, so a DownloadAndPlay call for the same file
                // during the download takes the already-downloading branch.
                Wpf.CustomWindows.winSplash.MediaPlayerListIsDownlading.Add(fileName);
                await Utilitis.PublicClass.SaveUri(new Uri(theDownloadUrl), fileName, completedHandler, progressHandler, fileName);
            });
        }
        /// <summary>
        /// Play and Pausa keep MediaPausa and the buttons in step: after either call exactly one of
        /// BtnPlay and BtnPause is visible.
        /// </summary>
        private void Play()
        {
            mediacontrol.Play();
            MediaPausa = false;
            BtnPlay.Visibility = Visibility.Hidden;
            BtnPause.Visibility = Visibility.Visible;

        }
        private void Pausa()
        {

            BtnPause.Visibility = Visibility.Hidden;
            BtnPlay.Visibility = Visibility.Visible;
            mediacontrol.Pause();
            MediaPausa = true;

        }


        /// <summary>
        /// Behaviour depends on the fullscreen flag. Entering detaches the control bar and grid and
        /// makes the MediaElement the whole Content. Leaving reattaches gridmedia before
        /// BorderMediaControls, so the bar comes later in the child list and is drawn above the
        /// video.
        /// </summary>
        private void fullpantalla()
        {

            if (fullscreen == false)
            {
                RootGrid.Children.Remove(BorderMediaControls);
                // The MediaElement is removed from gridmedia before being set as Content, because
                // a WPF element can have only one logical parent.
                gridmedia.Children.Remove(mediacontrol);
                RootGrid.Children.Remove(gridmedia);
                this.Content = mediacontrol;
                Vpns.winIndexStatic.WindowStyle = WindowStyle.None;
                // The window becomes 600 wide by 800 high in fullscreen and returns to 350 by 450
                // on exit. NotificationMoreUC's GridSlider spans 5 rows, then 1.
                Vpns.winIndexStatic.Height = 800;
                Vpns.winIndexStatic.Width = 600;
                Grid.SetRowSpan(NotificationMoreUC.GridSlider, 5);
                NotificationMoreUC.GridMsg.Visibility = Visibility.Hidden;
                NotificationMoreUC.GridtTitle.Visibility = Visibility.Hidden;
            }
            else
            {
                // Content is reset to RootGrid first, which detaches the MediaElement so it can go
                // back into gridmedia.
                this.Content = RootGrid;
                gridmedia.Children.Add(mediacontrol);
                RootGrid.Children.Add(gridmedia);
                RootGrid.Children.Add(BorderMediaControls);
                Vpns.winIndexStatic.Height = 450;
                Vpns.winIndexStatic.Width = 350;
                Vpns.winIndexStatic.WindowStyle = WindowStyle.None;
                Vpns.winIndexStatic.WindowState = System.Windows.WindowState.Normal;
                Grid.SetRowSpan(NotificationMoreUC.GridSlider, 1);
                NotificationMoreUC.GridMsg.Visibility = Visibility.Visible;
                NotificationMoreUC.GridtTitle.Visibility = Visibility.Visible;

            }
            fullscreen = !fullscreen;
        }

        private void subfullscreen_Click(object sender, RoutedEventArgs e)
        {
            fullpantalla();
        }



        private void mediacontrol_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            fullpantalla();
        }

        /// <summary>
        /// Updates are skipped while isDragging is set, so the slider isn't moved under the user.
        /// The label is minutes:seconds with no padding or hours: 65 s shows "1:5", and 1 h 2 min 3
        /// s shows "2:3".
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (!isDragging)
            {
                try
                {
                    if (mediacontrol == null)
                    {
                        return;
                    }
                    slideravance.Value = mediacontrol.Position.TotalSeconds;
                    lbtime.Content = (mediacontrol.Position.Minutes.ToString() + ":" + mediacontrol.Position.Seconds.ToString());
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// NaturalDuration.TimeSpan throws when the media has no known duration. The slider range
        /// is then 0, but the timer still runs so the time label keeps updating.
        /// </summary>
        private void mediacontrol_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                TimeSpan ts = mediacontrol.NaturalDuration.TimeSpan;
                slideravance.Maximum = ts.TotalSeconds;
                timer.Start();
            }
            catch (Exception)
            {
                slideravance.Maximum = 0;
                timer.Start();
            }
        }
    

        private void slideravance_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            {
                // Seeks when the mouse is released, treating the slider value as seconds, which
                // matches the range set in MediaOpened.
                mediacontrol.Position = TimeSpan.FromSeconds(slideravance.Value);

            }

        }
        public string MediaSource
        {
            get { return (string)GetValue(MediaSourceProperty); }
            set { SetValue(MediaSourceProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so MediaSource is null until set; DownloadAndPlay reads it
        /// to build both the URL and the cache name.
        /// </summary>
        public static readonly DependencyProperty MediaSourceProperty = DependencyProperty.Register(
      "MediaSource", typeof(string), typeof(MediaPlayerUC));


        private void mediacontrol_MediaEnded(object sender, RoutedEventArgs e)
        {
            // The end of media clears the source only while Intro is true, and the flag is then
            // flipped back to false; otherwise the last frame stays.
            if (Intro)
            {
                mediacontrol.Source = null;
                Intro = !Intro;
            }
        }

        private void btScreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            fullpantalla();
        }

        private void BtnPause_Click(object sender, RoutedEventArgs e)
        {
            Pausa();
        }

        private void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            Play();
        }
    }
}
