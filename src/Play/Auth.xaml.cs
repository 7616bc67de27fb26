/*
 * Shows a login window for one game ID and drives its loading-state controls and background steps.
 * The constructor fills the minigame link placeholders, builds the XAML, sets the initial visual
 * state and wires a BackgroundWorker to CancelThread, ShutDownApp and MatchAccount without
 * starting it. RunWorkerRed waits and checks the internet server, then cancels CheckInternetThread
 * on the UI thread. RunWorkerCompleted waits 5 seconds, resets the UI, saves Config, waits for the
 * hub and restarts quameLia, then closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Interop;
using System.ComponentModel;

namespace Play
{
    public partial class Auth : System.Windows.Window
    {
        // Thread
        private BackgroundWorker Thread;

        /// <summary>
        /// Set once from the constructor argument and returned by GameID().
        /// </summary>
        private int _GameID;
        private Dictionary<string, string> MinigameLinks = new Dictionary<string, string>();
        private Dictionary<string, object> ResponseArray = new Dictionary<string, object>();

        private BackgroundWorker CheckInternetThread;
        private string _FirstName;
        private string _LastName;
        private bool _Password;
        private bool _Retrieve;
        private string[] _Questions;
        private bool _Closing;
        public MediaPlayer mplayer = new MediaPlayer();
        private bool _TwoFactorExpanded;
        private int iPreviousTBHeight = 40;
        private int iPreviousGLabelMargin = 0;
        private int iPreviousGSubLabelMargin = 8;
        private int iPreviousGBtnMargin = 0;

        string URL = "http://auth.example/WebAuth/login.aspx";

        public Auth(int id)
        {
            // Setup
            MinigameLinkInit();

            // MinigameLinkInit works only on the dictionary, so it can run before any controls
            // exist.
            InitializeComponent();

            _GameID = id;

            TransitionIn();
            LoginStatus(true);
            LoginBtnEnable(true);
            LoginLoadZone(true);

            RegainWindow();
            // This field named Thread hides System.Threading.Thread inside the class, which is why
            // the sleeps below spell out the full type name.
            Thread = new BackgroundWorker();
            Thread.DoWork += new DoWorkEventHandler(CancelThread);
            Thread.WorkerReportsProgress = true;
            Thread.WorkerSupportsCancellation = true;
            Thread.ProgressChanged += new ProgressChangedEventHandler(ShutDownApp);
            // MatchAccount runs its account step only when the worker finished without an error.
            Thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MatchAccount);
        }

        // Focuses the window after login
        private void Focus(object sender, RoutedEventArgs e)
        {
            this.Activate();
            LoginTextFocus();
        }

        public int GameID()
        {
            return this._GameID;
        }

        // Shows account is logging in by hiding and showing essential controls
        public void ShowAccountLoading(int nOpac)
        {
            // Only the value 1 changes anything; every other value does nothing.
            if (nOpac == 1)
            {
                SpecialLoadZone(false);
                LoginBtnEnable(false);
                LoginOverallEnable(false);
                LoginLoadZone(true);
                RegisterBtnEnable(false);
            }
        }

        // Ensures window visible
        public void Foreground()
        {
            // A minimized window is restored to Normal; otherwise it is shown and activated. In
            // both cases the login text box then gets focus.
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
                this.BringIntoView();
            }
            else
            {
                this.Show();
                this.Activate();
            }

            LoginTextFocus();
        }

        private void RunWorkerRed(object s, DoWorkEventArgs e)
        {
            // Runs on the worker thread, so this delay does not block the UI.
            System.Threading.Thread.Sleep(Config.ConnTimeoutMs(2));

            CheckInternetServer((r) =>
            {
                // Only a true result triggers the 1.5-second pause and the cancellation, which is
                // marshalled to the UI thread because the worker is owned there.
                if (r == true)
                {
                    System.Threading.Thread.Sleep(1500);
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate()
                    {
                        CheckInternetThread.CancelAsync();
                    });
                }
            }, true);
        }

        private void RunWorkerCompleted(object s, RunWorkerCompletedEventArgs e)
        {
            // This blocks the thread raising the completion event for 5 seconds before any UI work
            // is dispatched.
            System.Threading.Thread.Sleep(5000);
            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate()
            {
                SpecialLoadZone(false);
                LoginStatus(true);
                FadePopUp(false, 1);
                Config.Save();

                if (!quameLia.Updating)
                {
                    // Wait for Hub to initialize
                    for (int i = 0; i < 128; ++i)
                    {
                        if (quameLia.HubInitialized)
                            break;

                        System.Threading.Thread.Sleep(75);
                    }

                    quameLia.Restart();
                }

                // The window is closed before the worker's cancellation is requested.
                Close();
                Thread.CancelAsync();
            });

            // Cancellation of the connectivity check is requested only when the window is
            // minimized and that worker is still busy.
            if (this.WindowState == WindowState.Minimized && CheckInternetThread.IsBusy)
            {
                CheckInternetThread.CancelAsync();
            }
        }

        // Closes some thread processes
        private void MatchAccount(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                MatchAccount();
                ResetAccRstr();
            }
        }

        #region MinigameLinkLogin_init (Minigame link setup)
        /// <summary>
        /// Minigame link dictionary stores the key and value at start up.
        /// KEY: %PlayerID%, %PlayerPHPID%, %CharacterID%, %CharacterName%, %SID%, %ENSAMBLED%
        /// </summary>
        private void MinigameLinkInit()
        {
            // Each key is added only when missing, so repeated calls never hit Dictionary.Add's
            // duplicate-key exception. Every value starts empty.
            if (!MinigameLinks.ContainsKey("%PlayerID%"))
                MinigameLinks.Add("%PlayerID%", String.Empty);
            if (!MinigameLinks.ContainsKey("%PlayerPHPID%"))
                MinigameLinks.Add("%PlayerPHPID%", String.Empty);
            if (!MinigameLinks.ContainsKey("%CharacterID%"))
                MinigameLinks.Add("%CharacterID%", String.Empty);
            if (!MinigameLinks.ContainsKey("%CharacterName%"))
                MinigameLinks.Add("%CharacterName%", String.Empty);
            if (!MinigameLinks.ContainsKey("%SID%"))
                MinigameLinks.Add("%SID%", String.Empty);
            if (!MinigameLinks.ContainsKey("%ENSAMBLED%"))
                MinigameLinks.Add("%ENSAMBLED%", String.Empty);
        }
        #endregion
    }
}
