/*
 * Shows upload and download figures by binding two text blocks to a StatisticsBytes object that is
 * stored in a static property, where other code can reach it without this control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace VpnClient.Wpf.CustomUserControls
{
    public partial class ConnectedUC : UserControl
    {
        public static StatisticsBytes Bytes { get; set; }
        public static long DownladBytes;
        public static long UploadBytes;
        public ConnectedUC()
        {
            InitializeComponent();
            // Each new instance replaces the shared Bytes object, so text blocks of an earlier
            // instance stay bound to the object they were given.
            Bytes = new StatisticsBytes();
            TxtUpload.DataContext = Bytes;
            txtDownload.DataContext = Bytes;
        }
    }
}
