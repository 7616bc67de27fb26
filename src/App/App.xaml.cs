/*
 * Starts the launcher as a single-instance WPF application and routes launch arguments into the
 * running client. Main does nothing when the first argument begins with "Updating=" or when
 * SingleInstance reports that this is not the first "quameLia" instance. Otherwise it creates
 * LauncherApp, whose constructor can end the process before any XAML loads: it exits when the
 * executable's file name is not play.exe and when quameLia.Initialize fails. HandleLaunchArguments
 * reads game, addon and uninstall requests from the second list entry and acts on them according
 * to quameLia.State. On exit, App_Exit removes the tray icon, kills zip processes and saves
 * Config.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using Play;

namespace App
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public sealed partial class LauncherApp : Application, ISingleInstanceApp
    {
        public LauncherApp()
        {
            // If the executable name has been modified, close the client
            // and allow the updater to handle the update.
            try
            {
                // The match ignores case under the current culture, so "Play.EXE" still counts as
                // play.exe. Any exception here, including one from reading Location, is swallowed
                // and startup continues.
                if (String.Equals(Path.GetFileName(Assembly.GetExecutingAssembly().Location), "play.exe", StringComparison.CurrentCultureIgnoreCase) == false)
                {
                    Environment.Exit(0);
                }
            }
            catch (Exception) { }

            // Initialize configuration and localization.
            Config.Initialize();
            Localization.Initialize();

            // Try to initialize Play, and if that succeeds check for update
            // and launch Play.
            if (quameLia.Initialize() == true)
            {
                // Reached only when Initialize returns true. Otherwise the process ends with exit
                // code 0 and no window is ever created.
                quameLia.CheckForUpdateAndOrLaunchAfter();
            }
            else
            {
                // Initialization failed. Exit for now.
                Environment.Exit(0);
            }
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            // The tray icon is removed first. A failure while killing zip processes is swallowed
            // so that Config.Save below still runs.
            Tray.UnregisterTrayIcon();

            try
            {
                Utility.KillZipProcesses();
            }
            catch (Exception) { }

            Config.Save();
        }

        [STAThread]
        static void Main(string[] args)
        {
            // The update process is recognised by a case-sensitive prefix on args[0], and for it
            // Main returns without building the application.
            bool UpdateProcess = false;

            // Determine whether this process is the Update process.
            try
            {
                if (args.Length > 0)
                {
                    if (args[0].StartsWith("Updating="))
                        UpdateProcess = true;
                }
            }
            catch (Exception) { }

            // Run the program only if this is the first instance.
            if (UpdateProcess == false && SingleInstance<LauncherApp>.InitializeAsFirstInstance("quameLia") == true)
            {
                // The constructor runs before InitializeComponent, so its exit checks happen
                // before any XAML is loaded. Run blocks until the application shuts down.
                LauncherApp app = new LauncherApp();
                app.InitializeComponent();
                app.Run();
            }
        }

        public bool HandleLaunchArguments(IList<string> args)
        {
            try
            {
                // Only the second entry is read. A list shorter than two entries makes the indexer
                // throw, the catch swallows it, and control falls through to bringing the window
                // to the front.
                if (args[1] != null)
                {
                    string Arg = args[1];

                    // GameID launch / update
                    if (Arg.StartsWith("PlayGame=") || Arg.StartsWith("Game="))
                    {
                        // The order of the replacements matters: "PlayGame=12/" loses "PlayGame="
                        // first and then "/", giving "12" and so 12. Removing "Game=" first would
                        // instead leave "Play12".
                        int GameID = Utility.Intval(Arg.Replace("PlayGame=", String.Empty).Replace("Game=", String.Empty).Replace("/", String.Empty));

                        // The bounds exclude zero, negative results and exactly Int32.MaxValue.
                        if (GameID > 0 && GameID < Int32.MaxValue)
                        {
                            // Client is starting up; launch GameID after Hub is opened
                            if (quameLia.State == quameLia.States.LOGIN)
                            {
                                // While in LOGIN the ID is only stored for a later launch. States
                                // other than LOGIN and READY ignore the request.
                                quameLia.StartingGame = GameID;
                            }
                            // In Hub; open or focus on Hub and launch GameID
                            else if (quameLia.State == quameLia.States.READY)
                            {
                                if (quameLia.IsHub() == false)
                                    quameLia.ShowHub(GameID);
                                else if (quameLia.IsHub() == true)
                                    quameLia.GetHub().SwitchGame(GameID);
                            }
                        }
                    }
                    // AddonID
                    else if (Arg.StartsWith("PlayAddon="))
                    {
                        int AddonID = Utility.Intval(Arg.Replace("PlayAddon=", String.Empty));
                        // Addons are handled only in READY. The hub is opened if needed, switched
                        // to the addon ID and then has its main button pressed with null sender
                        // and args.
                        if (AddonID > 0 && AddonID < Int32.MaxValue && quameLia.State == quameLia.States.READY)
                        {
                            if (quameLia.IsHub() == false)
                                quameLia.ShowHub();

                            quameLia.GetHub().SwitchGame(AddonID);
                            quameLia.GetHub().ProcessMainButton(null, null);
                        }
                    }
                    // Uninstall
                    else if (Arg.StartsWith("PlayUninstall="))
                    {
                        int GameID = Utility.Intval(Arg.Replace("PlayUninstall=", String.Empty));

                        if (GameID > 0 && GameID < Int32.MaxValue)
                        {
                            Games.Uninstall(GameID);
                            // Returns early and skips the bring-to-front step below.
                            return true;
                        }
                    }
                }
            }
            catch (Exception) { }

            // Bring application to front
            if (quameLia.NoWindowsOpen() == true)
            {
                // A window is reopened only when none is open: the login window in LOGIN, the hub
                // in READY.
                if (quameLia.State == quameLia.States.LOGIN)
                    quameLia.ShowLoginWindow(false);
                else if (quameLia.State == quameLia.States.READY)
                    quameLia.ShowHub();
            }

            quameLia.Foreground();
            // Every path through this method returns true.
            return true;
        }
    }
}
