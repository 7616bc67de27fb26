using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace Play
{
    public partial class LaunchWindow : Window
    {
        private int GameID;
        private GameDownloader Updater;
        private bool Stopped;

        public LaunchWindow(int gameId, bool requestFilesFromAPI)
        {
            InitializeComponent();
            GameID = gameId;
            Closed += (s, e) =>
            {
                quameLia.LaunchW = null;
                // Closing always returns the state to READY.
                quameLia.State = quameLia.States.READY;
                // Set so an Ended that arrives after closing does not start the game.
                Stopped = true;
            };
            // Begins once shown, so the window can close itself.
            Loaded += (s, e) => Begin(requestFilesFromAPI);
        }

        public void ToForeground()
        {
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            Show();
            Activate();
        }

        private void Begin(bool requestFilesFromAPI)
        {
            if (requestFilesFromAPI)
            {
                // Bring the game up to date first; Ended fires last in every case.
                Updater = new GameDownloader(GameID);
                Updater.AddOverallProgress(OnProgress);
                Updater.AddAborted(OnStopped);
                Updater.AddPaused(OnStopped);
                Updater.AddEnded(OnUpdateEnded);
                statusText.Text = Localization.Translate("Updating", null);
                // When StartUpdate returns false, the game starts at once.
                if (Updater.StartUpdate())
                    return;
            }
            Start();
        }

        private void OnProgress(object Source, float Progress)
        {
            progressBar.Value = Progress;
        }

        private void OnStopped(object Source, string Text)
        {
            // Abort and pause both come here; either one keeps the game from starting.
            Stopped = true;
        }

        private void OnUpdateEnded(object Source)
        {
            // Aborted, paused, or the window was closed meanwhile: the game is not started.
            if (!Stopped)
                Start();
            else if (IsVisible)
                Close();
        }

        // Writes the game's options and ping, starts its play file and closes.
        private void Start()
        {
            statusText.Text = Localization.Translate("Starting", null);
            // Standard options are written before the game starts.
            Games.SetStandardOptionsIfNone(GameID);
            new Network(GameID).Probe((Dictionary<string, object> Results) =>
            {
                // The ping is stored before the process starts.
                Games.SetPing(GameID, GameStart.Ping(Results));
                try
                {
                    // A failed start is shown, and the window closes either way.
                    Process.Start(GameStart.For(GameID));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                Close();
            });
        }
    }

    /// <summary>The game's start, apart from the window.</summary>
    internal static class GameStart
    {
        public static ProcessStartInfo For(int id)
        {
            // The play file is relative to the install folder, and the game runs from the play
            // file's own folder.
            string file = Path.Combine(Games.GetInstallFolderByID(id), Games.GetPlayFileByID(id));
            return new ProcessStartInfo
            {
                FileName = file,
                Arguments = Games.GetPlayArgumentsByID(id),
                WorkingDirectory = Path.GetDirectoryName(file),
                UseShellExecute = false
            };
        }

        // The best datacenter's ping from Network.Probe, 0 when none answered.
        public static int Ping(Dictionary<string, object> Results)
        {
            if (Results != null && Results.ContainsKey(StringTable.Get(1857399110)))
                return Convert.ToInt32(Results[StringTable.Get(1857399110)]);
            return 0;
        }
    }
}
