using System.Windows;

namespace Play
{
    public partial class LoginWindow : Window
    {
        public LoginWindow(bool hidden) { throw new System.NotImplementedException(); }
        public void ToForeground() { throw new System.NotImplementedException(); }
    }

    public partial class Hub : Window
    {
        public int CurrentGame;
        public Hub(int gameId, int autoInstall, bool autoCreateAccountPossible) { throw new System.NotImplementedException(); }
        public void SwitchGame(int id) { throw new System.NotImplementedException(); }
        public void ProcessMainButton(object sender, RoutedEventArgs e) { throw new System.NotImplementedException(); }
        public void UpdateMainButtonUI(int id, bool installing) { throw new System.NotImplementedException(); }
        public void ToForeground() { throw new System.NotImplementedException(); }
    }

    public partial class LaunchWindow : Window
    {
        public LaunchWindow(int gameId, bool requestFilesFromAPI) { throw new System.NotImplementedException(); }
        public void ToForeground() { throw new System.NotImplementedException(); }
    }

    public partial class FriendList : Window
    {
        public bool bDockWindows;
        public bool bHubDockLeft;
        public bool bHubDockRight;
        public FriendList() { throw new System.NotImplementedException(); }
        public void ToForeground() { throw new System.NotImplementedException(); }
    }

    public partial class PopupWindow : Window
    {
        public PopupWindow(string url, string file, object text) { throw new System.NotImplementedException(); }
    }
}
