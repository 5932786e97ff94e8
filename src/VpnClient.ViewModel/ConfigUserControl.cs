/*
 * Display item for a configuration choice: an icon Uri, a name, a Visibility in isSelcted, and a
 * Brush.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace VpnClient.ViewModel
{
    public class ConfigUserControl
    {
        public Uri Config_Icon { get; set; } = default;
        public string Name { get; set; } = default;
        public Visibility isSelcted { get; set; }
        public Brush brush { get; set; }
    }
}
