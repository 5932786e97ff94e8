using System;
using System.Globalization;
using System.IO;
using System.Linq;
using VpnClient.Utilitis;

namespace VpnClient.Utilities
{
    /// <summary>
    /// The window geometry that winSplash, winLogin and winIndex restore at start and winIndex
    /// and winLogin save on exit. 0 means not saved: the windows keep their XAML size for a 0
    /// height or width, and place themselves only for a top or left above 1.
    /// </summary>
    public static class UserPreferences
    {
        public static string preferencesPath = PublicClass.GetCurrentDirectori() + "\\UserPreferences.Data";

        public static double _windowHeight;
        public static double _windowWidth;
        public static double _windowTop;
        public static double _windowLeft;

        /// <summary>
        /// Reads the four values, one a line in the order height, width, top, left. A missing or
        /// damaged file leaves them all 0.
        /// </summary>
        public static void Load()
        {
            _windowHeight = _windowWidth = _windowTop = _windowLeft = 0;
            if (!File.Exists(preferencesPath))
            {
                return;
            }
            try
            {
                var values = File.ReadAllLines(preferencesPath)
                    .Select(line => double.Parse(line, CultureInfo.InvariantCulture))
                    .ToArray();
                _windowHeight = values[0];
                _windowWidth = values[1];
                _windowTop = values[2];
                _windowLeft = values[3];
            }
            catch (Exception ex)
            {
                _windowHeight = _windowWidth = _windowTop = _windowLeft = 0;
                PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnInfoo.txt", "Eror: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the four values. The windows save while closing, so a failure is logged rather
        /// than thrown.
        /// </summary>
        public static void Save()
        {
            try
            {
                var values = new[] { _windowHeight, _windowWidth, _windowTop, _windowLeft };
                File.WriteAllLines(preferencesPath, values.Select(value => value.ToString("R", CultureInfo.InvariantCulture)));
            }
            catch (Exception ex)
            {
                PublicClass.Log(PublicClass.GetCurrentDirectori() + "\\logVpnInfoo.txt", "Eror: " + ex.Message);
            }
        }
    }
}
