/*
 * Shows the question list from winSplash.Questions. Each item is stripped of the texts that do not
 * match the En setting as it loads. The back button restores the main menu in every open winIndex
 * window, and wheel input is forwarded to the outer scroll area.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VpnClient.Wpf.CustomUserControls;
using VpnClient.Wpf.CustomWindows;

namespace VpnClient.CustomUserControls
{
    public partial class QuestionsUC
    {
        public QuestionsUC()
        {
            InitializeComponent();
            ListBox.ItemsSource = winSplash.Questions.Questions;
        }

        /// <summary>
        /// Read from settings on each access, so items loaded after a change use the new value.
        /// </summary>
        public bool En { get { return Properties.Settings.Default.En; } }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // Acts on every open winIndex window: it puts a new Menu in GridMenu and collapses
            // GridFull.
            foreach (Window window in Application.Current.Windows)
            {
                if (window.GetType() == typeof(winIndex))
                {
                    (window as winIndex).GridMenu.Children.Clear();
                    (window as winIndex).GridMenu.Children.Add(new Wpf.CustomUserControls.Menu());
                    (window as winIndex).GridFull.Visibility = Visibility.Collapsed;


                }
            }
        }

        private void myScroll_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The original event is marked handled and a copy is raised on myScroll itself, so
            // myScroll and its ancestors receive the wheel motion instead of the inner control
            // that caught it.
            e.Handled = true;
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = UIElement.MouseWheelEvent,
                Source = e.Source
            };
            myScroll.RaiseEvent(eventArg);
        }

        private void QuestionsItemUC_Loaded(object sender, RoutedEventArgs e)
        {
            var row = (QuestionsItemUC)sender;
            // With En true the Fa header and detail are set to empty strings; otherwise the En
            // pair is.
            if (En)
            {
                
                row.FaDetail = "";
                row.FaHeader = "";
            }
            else
            {
                row.EnHeader = "";
                row.EnDetail = "";
            }
        }
    }
}
