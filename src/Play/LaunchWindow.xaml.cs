using System.Windows;

namespace Play
{
    public partial class LaunchWindow : Window
    {
        public LaunchWindow(int gameId, bool requestFilesFromAPI) { throw new System.NotImplementedException(); }
        public void ToForeground() { throw new System.NotImplementedException(); }
    }
}
