/*
 * Pair of file name strings, SafeFileName and FileName. Its only constructor takes both, so no
 * instance can be created without arguments.
 */
namespace VpnClient.ViewModel
{
    public class KillSwitchItem
    {
        public string SafeFileName { get; set; }
        public string FileName { get; set; }

        public KillSwitchItem(string safeFileName, string filename)
        {
            this.SafeFileName = safeFileName;
            this.FileName = filename;
        }
    }
}
