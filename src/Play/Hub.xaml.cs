using System.Windows;

namespace Play
{
    public partial class Hub : Window
    {
        public int CurrentGame;
        public Hub(int gameId, int autoInstall, bool autoCreateAccountPossible) { throw new System.NotImplementedException(); }
        public void SwitchGame(int id) { throw new System.NotImplementedException(); }
        public void ProcessMainButton(object sender, RoutedEventArgs e) { throw new System.NotImplementedException(); }
        public void UpdateMainButtonUI(int id, bool installing) { throw new System.NotImplementedException(); }
        public void ToForeground() { throw new System.NotImplementedException(); }
        public void ShowProgress(float percent, string text) { }
    }
}
