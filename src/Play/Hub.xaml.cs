using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Play
{
    public partial class Hub : Window
    {
        public int CurrentGame;

        public Hub(int gameId, int autoInstall, bool autoCreateAccountPossible)
        {
            InitializeComponent();
            // Cleared so a new hub can be created later.
            Closed += (s, e) =>
            {
                quameLia.Main = null;
                quameLia.HubInitialized = false;
            };
            Loaded += (s, e) =>
            {
                // The tray icon exists only from here; until then Tray does nothing.
                Tray.RegisterTrayIcon();
                quameLia.ResumeInstallationIfAny();
            };

            foreach (KeyValuePair<int, string[]> game in Games._games)
                gameList.Items.Add(new ListBoxItem { Content = Games.GetGameNameByID(game.Key), Tag = game.Key });

            // An unknown game ID falls back to nFirstGame.
            SwitchGame(Games.IsGameByID(gameId) ? gameId : Games.nFirstGame);
            // Acts like a click, so it pauses or plays instead when the game's state calls for
            // that.
            if (autoInstall > 0)
                ProcessMainButton(null, null);

            // Set last, after the first game is shown.
            quameLia.HubInitialized = true;
        }

        public void SwitchGame(int id)
        {
            if (!Games.IsGameByID(id))
                return;
            CurrentGame = id;
            foreach (ListBoxItem item in gameList.Items)
                if ((int)item.Tag == id)
                    gameList.SelectedItem = item;
            gameTitle.Text = Games.GetGameNameByID(id);
            UpdateMainButtonUI(id, quameLia.GetInstalling() == id);
        }

        private void GameList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem item = gameList.SelectedItem as ListBoxItem;
            // SwitchGame sets SelectedItem itself, so without the ID check selecting would call
            // SwitchGame again.
            if (item != null && (int)item.Tag != CurrentGame)
                SwitchGame((int)item.Tag);
        }

        public void ProcessMainButton(object sender, RoutedEventArgs e)
        {
            switch (MainButton.ActionFor(CurrentGame))
            {
                case MainButton.Install:
                    quameLia.Install(CurrentGame, MainButton.InstallFolder(CurrentGame));
                    break;
                case MainButton.Pause:
                    quameLia.PauseInstallation();
                    break;
                case MainButton.Play:
                    Games.Play(CurrentGame);
                    break;
            }
            // The action changed the state, so the button is refreshed.
            UpdateMainButtonUI(CurrentGame, quameLia.GetInstalling() == CurrentGame);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            quameLia.CancelInstallation();
        }

        private void LogoutButton_Click(object sender, RoutedEventArgs e)
        {
            quameLia.Logout();
        }

        public void UpdateMainButtonUI(int id, bool installing)
        {
            // Updates for any game other than the one shown are ignored.
            if (id != CurrentGame)
                return;
            cancelButton.IsEnabled = installing;
            // Pause takes precedence over Play, and Play over Install.
            mainButton.Content = Localization.Translate(installing ? "Pause" : Games.IsInstalledByID(id) ? "Play" : "Install", null);
        }

        // The hub's one progress display, fed by the install handlers on the UI thread.
        public void ShowProgress(float percent, string text)
        {
            progressBar.Value = percent;
            progressText.Text = text;
        }

        public void ToForeground()
        {
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            Show();
            Activate();
        }
    }

    /// <summary>What the hub's main button does for a game, apart from the window.</summary>
    internal static class MainButton
    {
        public const int None = 0, Install = 1, Pause = 2, Play = 3;

        public static int ActionFor(int id)
        {
            if (!Games.IsGameByID(id))
                return None;
            if (quameLia.GetInstalling() == id)
                return Pause;
            if (Games.IsInstalledByID(id))
                return quameLia.CanLaunchGames() ? Play : None;
            // One install at a time.
            return quameLia.IsInstalling() ? None : Install;
        }

        // Where Games.SearchGame looks for a game.
        public static string InstallFolder(int id)
        {
            // The folder is root\PlayNCTW\ followed by the game's folder.
            return Path.Combine(Utility.GetRootDirectory(), "PlayNCTW", Games.GetGameFolderByID(id));
        }
    }
}
