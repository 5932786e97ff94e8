using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VpnClient.Wpf
{
    /// <summary>
    /// The traffic of the current session as text, for ConnectedUC's TxtUpload and txtDownload.
    /// Vpns writes both on its timer; each change is raised so the bound text follows.
    /// </summary>
    public class StatisticsBytes : INotifyPropertyChanged
    {
        private string upload;
        private string download;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Upload
        {
            get => upload;
            set
            {
                upload = value;
                OnPropertyChanged();
            }
        }

        public string Download
        {
            get => download;
            set
            {
                download = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
