/*
 * Shows one notification row in the list. Its texts, times, view count, ShowImportance value,
 * thumbnail Uri and id are dependency properties, so bindings or code can set them. Each property
 * is registered without metadata, so its default is null and a change triggers no callback.
 * NotificationListUC blanks the unselected language's fields when the row loads, and it reads Id
 * and uriImageRow when the row is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VpnClient.Properties;

namespace VpnClient.Wpf.CustomUserControls
{
    /// <summary>
    /// Interaction logic for NotificationRowUC.xaml
    /// </summary>
    public partial class NotificationRowUC : UserControl
    {



        /// <summary>
        /// English title. NotificationListUC empties it when Persian is selected, and it empties
        /// FaTitle below when English is selected.
        /// </summary>
        public static readonly DependencyProperty EngTitleProperty =
         DependencyProperty.Register("EngTitle", typeof(string),
             typeof(NotificationRowUC));
        public static readonly DependencyProperty FaTitleProperty =
       DependencyProperty.Register("FaTitle", typeof(string),
           typeof(NotificationRowUC));

        /// <summary>
        /// The time, note and important-note pairs follow the same pattern: the list clears the
        /// member of each pair for the language that is not selected.
        /// </summary>
        public static readonly DependencyProperty EnTimeProperty =
         DependencyProperty.Register("EnTime", typeof(string),
             typeof(NotificationRowUC));
        public static readonly DependencyProperty FaTimeProperty =
       DependencyProperty.Register("FaTime", typeof(string),
           typeof(NotificationRowUC));
        public static readonly DependencyProperty EnNoteProperty =
         DependencyProperty.Register("EnNote", typeof(string),
             typeof(NotificationRowUC));

        public static readonly DependencyProperty FaNoteProperty =
         DependencyProperty.Register("FaNote", typeof(string),
             typeof(NotificationRowUC));
        public static readonly DependencyProperty EnImportantNoteProperty =
         DependencyProperty.Register("EnImportantNote", typeof(string),
             typeof(NotificationRowUC));

        public static readonly DependencyProperty FaImportantNoteProperty =
         DependencyProperty.Register("FaImportantNote", typeof(string),
             typeof(NotificationRowUC));
        /// <summary>
        /// Held as a string; nothing in this control converts or formats it.
        /// </summary>
        public static readonly DependencyProperty ViewCountProperty =
        DependencyProperty.Register("ViewCount", typeof(string),
            typeof(NotificationRowUC));
        public static readonly DependencyProperty ShowImportanceProperty =
        DependencyProperty.Register("ShowImportance", typeof(string),
            typeof(NotificationRowUC));
        /// <summary>
        /// Thumbnail address. The list reads both OriginalString and AbsoluteUri from it, so it
        /// must hold an absolute Uri by the time the row is clicked.
        /// </summary>
        public static readonly DependencyProperty uriImageRowProperty =
       DependencyProperty.Register("uriImageRow", typeof(Uri),
           typeof(NotificationRowUC));

        /// <summary>
        /// Kept as a string, although the list parses it with int.Parse for the unseen check and
        /// passes it unchanged to the API.
        /// </summary>
        public static readonly DependencyProperty IdProperty =
       DependencyProperty.Register("Id", typeof(string),
           typeof(NotificationRowUC));



        /// <summary>
        /// The wrappers only call GetValue and SetValue. WPF bindings and styles set the dependency
        /// property directly, so logic added to these accessors would not run for them.
        /// </summary>
        public string EngTitle
        {
            get { return (string)GetValue(EngTitleProperty); }
            set { SetValue(EngTitleProperty, value); }
        }
        public string FaTitle
        {
            get { return (string)GetValue(FaTitleProperty); }
            set { SetValue(FaTitleProperty, value); }
        }


        public string EnTime
        {
            get
            {
                return (string)GetValue(EnTimeProperty);
            }
            set { SetValue(EnTimeProperty, value); }
        }
        public string FaTime
        {
            get
            {
                return (string)GetValue(FaTimeProperty);
            }
            set { SetValue(FaTimeProperty, value); }
        }


        public string EnNote
        {
            get { return (string)GetValue(EnNoteProperty); }
            set { SetValue(EnNoteProperty, value); }
        }
        public string FaNote
        {
            get { return (string)GetValue(FaNoteProperty); }
            set { SetValue(FaNoteProperty, value); }
        }


        public string EnImportantNote
        {
            get { return (string)GetValue(EnImportantNoteProperty); }
            set { SetValue(EnImportantNoteProperty, value); }
        }
        public string FaImportantNote
        {
            get { return (string)GetValue(FaImportantNoteProperty); }
            set { SetValue(FaImportantNoteProperty, value); }
        }
        public string ViewCount
        {
            get { return (string)GetValue(ViewCountProperty); }
            set { SetValue(ViewCountProperty, value); }
        }
        public string ShowImportance
        {
            get { return (string)GetValue(ShowImportanceProperty); }
            set { SetValue(ShowImportanceProperty, value); }
        }

        /// <summary>
        /// Casts straight to Uri and returns null until a value has been set.
        /// </summary>
        public Uri uriImageRow
        {
            get { return (Uri)GetValue(uriImageRowProperty); }
            set { SetValue(uriImageRowProperty, value); }
        }

        public string Id
        {
            get { return (string)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }
        public NotificationRowUC()
        {
            InitializeComponent();


            // The chevron points right for English and left for Persian. The setting is read only
            // once, in the constructor, so a later language change affects only rows created
            // afterwards.
            if (Settings.Default.En)
            {
                PackIconMore.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronRight;
            }
            else
            {
                PackIconMore.Kind = MaterialDesignThemes.Wpf.PackIconKind.ChevronLeft;
            }
        }

        private void RichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The as cast is used without a null check, so this handler must be attached only to a
            // RichTextBox; it removes the box's border once the box has loaded.
            System.Windows.Controls.RichTextBox rTB = sender as System.Windows.Controls.RichTextBox;


            rTB.BorderThickness = new Thickness(0);
        }
    }
}
