/*
 * Holds the launcher's global state in static fields and drives its startup, update check, game
 * installation and window lifetime. Initialize reads the command line and then runs a chain of
 * checks before any window opens: root folder, required binaries, write and registry access, temp
 * folder, and a checksummed 36-byte extra-data block. CheckForUpdateAndOrLaunchAfter then queries
 * the API and either passes the response to OnUpdateReponse or opens the login window. Each window
 * is tracked through one static reference, whose non-null value both marks it open and blocks a
 * second instance. Installs run through one GameDownloader kept in Sync, with the game id saved in
 * Config so ResumeInstallationIfAny can restart it.
 */
#region

using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows;
using App;

#endregion

namespace Play {
public static partial class quameLia {
    #region Fields

    /// <summary>
    /// The downloader of the most recent Install call. Each accepted Install replaces it, and
    /// Cancel/Pause act on whatever instance is stored here.
    /// </summary>
    private static GameDownloader Sync;

    /// <summary>
    /// Per-user values filled once by OnAuthResponse. IsLogged treats the presence of one key here
    /// as being logged in, and Logout clears it.
    /// </summary>
    public static Dictionary<string, object> MyData = new Dictionary<string, object>();

    /// <summary>
    /// The whole last auth response that carried a game list. OnAuthResponse replaces it wholesale
    /// rather than merging into it.
    /// </summary>
    public static Dictionary<string, dynamic> Data = new Dictionary<string, dynamic>();

    /// <summary>
    /// Game ids taken from the launch argument by ReadArguments. 0 means none was given; RunGame
    /// &gt; 0 also decides whether the login window opens hidden.
    /// </summary>
    public static int StartingGame = 0;
    public static int RunGame = 0;
    public static string APIData = string.Empty;
    public static Hub Main;
    public static FriendList FriendList;
    public static LoginWindow LoginW;
    public static LaunchWindow LaunchW;
    public static Auth AuthW;

    public static string HWID = string.Empty;

    /// <summary>
    /// Default is 700 * 1024 = 716800. Initialize overrides it only with a stored value whose
    /// timestamp is recent enough.
    /// </summary>
    public static float TopSpeed = 700 * 1024f;

    /// <summary>
    /// Taken from group 1 of a regex match on a cache path argument; 0 means none. A value above 0
    /// forces the update request and is sent along with it.
    /// </summary>
    public static double AutoLogin_InternalID = 0;

    private static int _State = States.LOGIN;
    public static bool WinXPMode = false;

    /// <summary>
    /// -1 means no install is running. It is mirrored into Config by SetInstalling so the id
    /// survives a restart.
    /// </summary>
    private static int installing_id = -1;

    #endregion

    #region Methods

    public static bool IsDebug() {
        return false;
    }

    public static int State {
        get { return _State; }
        set { _State = value; }
    }

    /// <summary>
    /// A non-negative id is ignored while another install is running, so a second call cannot
    /// overwrite the active id. Passing -1 removes the saved Config entry and clears the in-memory
    /// id, which also stops ResumeInstallationIfAny from picking it up later.
    /// </summary>
    public static void SetInstalling(int id) {
        if (id > -1 && IsInstalling()) {
            return;
        }
        if (id > -1) {
            Config.Set(StringTable.Get(1857335527), Convert.ToString(id));
        }
        else {
            Config.Unset(StringTable.Get(1857335527));
        }
        installing_id = id;
    }

    public static int GetInstalling() {
        return installing_id;
    }

    public static bool IsInstalling() {
        if (installing_id > -1) return true;
        return false;
    }

    public static GameDownloader GetSync() {
        return Sync;
    }

    /// <summary>
    /// Refuses unknown game ids and refuses while an install is active. Every handler is attached
    /// before SetInstalling and StartInstall, so events raised as soon as the install starts
    /// already reach this class.
    /// </summary>
    public static bool Install(int id, string wPath) {
        if (Games.IsGameByID(id) &&
            (!IsInstalling())) {
            Sync = new GameDownloader(id);
            Sync.AddInstallStarted(
                new GameDownloader.GameEventHandler(OnInstallStarted));
            Sync.AddInitialized(
                new GameDownloader.GameEventHandler(OnInitialized));
            Sync.AddErrored(
                new GameDownloader.GameEventHandler(OnErrored));
            Sync.AddDownloadResumed(
                new GameDownloader.GameEventHandler(OnDownloadResumed));
            Sync.AddDownloadStep(
                new GameDownloader.PercentEventHandler(OnDownloadStep));
            Sync.AddDownloadProgress(
                new GameDownloader.PercentEventHandler(OnDownloadProgress));
            Sync.AddDownloadCompleted(
                new GameDownloader.GameEventHandler(OnDownloadCompleted));
            Sync.AddOverallProgress(
                new GameDownloader.PercentEventHandler(OnOverallProgress));
            Sync.AddExtractProgress(
                new GameDownloader.PercentEventHandler(OnExtractProgress));
            Sync.AddRetryRequested(
                new GameDownloader.TextEventHandler(OnRetryRequested));
            Sync.AddCompleted(
                new GameDownloader.GameEventHandler(OnCompleted));
            Sync.AddAborting(
                new GameDownloader.TextEventHandler(OnAborting));
            Sync.AddSpeedChanged(
                new GameDownloader.SpeedEventHandler(OnSpeedChanged));
            Sync.AddEnded(
                new GameDownloader.GameEventHandler(OnEnded));

            // Marks the id as installing before starting, so IsInstalling is already true while
            // StartInstall runs and a re-entrant Install call is rejected.
            SetInstalling(id);
            Sync.StartInstall(wPath);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cancel and Pause make the same Abort call with the same message and differ only in the
    /// boolean passed. Both return false when nothing is installing.
    /// </summary>
    public static bool CancelInstallation() {
        if (IsInstalling()) {
            Sync.Abort(StringTable.Get(1857390167), true);
            return true;
        }
        return false;
    }

    public static bool PauseInstallation() {
        if (IsInstalling()) {
            Sync.Abort(StringTable.Get(1857390167), false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// A saved id that is no longer a known game is removed from Config. A known game whose install
    /// folder comes back empty keeps its entry and is not resumed. Install can still refuse if
    /// another install is already active.
    /// </summary>
    public static bool ResumeInstallationIfAny() {
        if (Config.IsSet(StringTable.Get(1857335527))) {
            int resume_id = Utility.Intval(Config.Get(StringTable.Get(1857335527)));
            if (Games.IsGameByID(resume_id)) {
                string path = Games.GetInstallFolderByID(resume_id);
                if (path.Length > 0) {
                    if (Install(resume_id, path)) return true;
                }
            }
            else {
                Config.Unset(StringTable.Get(1857335527));
            }
        }
        return false;
    }

    /// <summary>
    /// The checks run in a fixed order and stop at the first failure after showing its message, so
    /// a missing root folder is reported before missing binaries, and so on. Returns true only when
    /// every check passed and HWID has been set.
    /// </summary>
    public static bool Initialize() {
        ReadArguments(Environment.GetCommandLineArgs());

        if (!VerifyPaths()) {
            MessageBox.Show(
                Localization.Translate(StringTable.Get(1857394809), null),
                Localization.Translate(StringTable.Get(1857395685), null),
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation
            );
            return false;
        }
        if (!VerifyBin()) {
            MessageBox.Show(
                Localization.Translate(StringTable.Get(1857395542), null),
                Localization.Translate(StringTable.Get(1857395428), null),
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation
            );
            return false;
        }
        if (!VerifyPermission()) {
            MessageBox.Show(
                Localization.Translate(StringTable.Get(1857414450), null),
                Localization.Translate(StringTable.Get(1857414346), null),
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation
            );
            return false;
        }
        if (!Utility.IsOrCreateDirectory(Utility.GetTempDirectory())) {
            MessageBox.Show(
                Localization.Translate(StringTable.Get(1857395238), null),
                Localization.Translate(StringTable.Get(1857414640), null),
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation
            );
            return false;
        }
        // IsDebug returns a constant false, so the extra-data branch is the one that runs.
        if (!IsDebug()) {
            try {
                // Reads 36 bytes of extra data. The header yields an id string and a uint, and
                // that uint must equal ComputeAdler32 over the first 32 bytes; otherwise startup
                // stops. Any exception while reading also aborts startup, with the exception
                // message shown.
                byte[] buf = new byte[36];
                ExtraDataReader.GetExtraData(buf, buf.Length);
                uint iLen;
                string sHWID;
                ExtraDataReader.TryParseHeader(
                    buf,
                    out sHWID,
                    out iLen
                );
                if (ExtraDataReader.ComputeAdler32(buf, 32) == iLen) {
                    HWID = sHWID;
                }
                else {
                    MessageBox.Show(StringTable.Get(1857335336));
                    return false;
                }
            }
            catch (Exception ex) {
                MessageBox.Show(
                    StringTable.Get(1857336130) + ex.Message +
                    StringTable.Get(1857335943)
                );
                return false;
            }
        }
        else {
            HWID = StringTable.Get(1857335828);
        }
        if (Utility.IsWinXPKernel()) {
            WinXPMode = true;
        }
        // A stored speed is used only when both the speed key and its timestamp key exist and the
        // timestamp is less than 604800 behind Utility.DateNow(). Otherwise TopSpeed stays at its
        // default.
        if (Config.IsSet(StringTable.Get(1857333412)) &&
            Config.IsSet(StringTable.Get(1857333456)) &&
            (Utility.DateNow() - Utility.Intval(
                 Config.Get(StringTable.Get(1857333456))
             ) < 604800)) {
            TopSpeed = Utility.Intval(
                Config.Get(StringTable.Get(1857333412))
            );
        }
        return true;
    }

    // The launch argument this process was started with (args[1]); no WPF here, so it can be tested.
    internal static void ReadArguments(string[] args) {
        try {
            if (args.Length > 1) {
                string sArg = args[1];
                // Only args[1] is examined, and the first matching prefix wins. The first branch
                // cuts a fixed 8 characters rather than the prefix's own length.
                if (sArg.StartsWith(StringTable.Get(1857400470))) {
                    int iStartingGame = Utility.Intval(
                        args[1].Substring(8).Replace(StringTable.Get(1857399862), "")
                    );
                    // Values of 0 or below, which includes what Intval gives for unparsable input,
                    // are ignored. So is exactly int.MaxValue, leaving StartingGame/RunGame at 0.
                    if ((iStartingGame > 0) &&
                        (iStartingGame < int.MaxValue)) {
                        StartingGame = iStartingGame;
                    }
                }
                else if (sArg.StartsWith(StringTable.Get(1857400455))) {
                    int iStartingGame = Utility.Intval(
                        sArg.Replace(StringTable.Get(1857400455), "").Trim()
                    );
                    if ((iStartingGame > 0) &&
                        (iStartingGame < int.MaxValue)) {
                        StartingGame = iStartingGame;
                    }
                }
                else if (sArg.StartsWith(StringTable.Get(1857400458))) {
                    int iRunGame = Utility.Intval(
                        sArg.Replace(StringTable.Get(1857400458), "").Trim()
                    );
                    if ((iRunGame > 0) &&
                        (iRunGame < int.MaxValue)) {
                        RunGame = iRunGame;
                    }
                }
                else if (sArg.StartsWith(StringTable.Get(1857335327))) {
                    string ClientVer = sArg.Replace(
                        StringTable.Get(1857335327),
                        ""
                    ).Trim();
                    // Only warns about a version mismatch and keeps running. The file named in the
                    // next argument is then deleted if it exists.
                    if (ClientVer != Config.ClientVersion) {
                        ShowVersionWarning(ClientVer);
                    }
                    if (args[2] != null) {
                        if (File.Exists(args[2])) {
                            File.Delete(args[2]);
                        }
                    }
                }
                else if (sArg.StartsWith(StringTable.Get(1857335311))) {
                    string cachePath = sArg.Replace(
                        StringTable.Get(1857335311),
                        ""
                    ).Trim();
                    try {
                        if (File.Exists(cachePath)) {
                            try {
                                // The regex pattern comes from the string table; its first capture
                                // group is read as the internal id. With no match, group 1 is
                                // empty and the id comes from whatever Intval returns for an empty
                                // string.
                                Regex reInternalID = new Regex(StringTable.Get(1857335359));
                                AutoLogin_InternalID = Utility.Intval(
                                    reInternalID.Match(
                                        cachePath
                                    ).Groups[1].ToString()
                                );
                            }
                            catch (Exception) {
                            }
                            ;
                        }
                    }
                    catch (Exception) {
                    }
                    ;
                }
            }
        }
        catch (Exception) {
        }
    }

    /// <summary>
    /// Fills the localized message with the running version first and the version passed on the
    /// command line second.
    /// </summary>
    private static void ShowVersionWarning(string ClientVer) {
        MessageBox.Show(
            Localization.Translate(
                StringTable.Get(1857414268),
                new string[] { Config.ClientVersion, ClientVer }
            ),
            Localization.Translate(StringTable.Get(1857414204), null),
            MessageBoxButton.OK,
            MessageBoxImage.Exclamation
        );
    }

    /// <summary>
    /// By default checks a single file, the same root-relative path that Bridge later starts. With
    /// bFileUpdateBin set, it instead checks seven files under one shared top folder. Each path is
    /// joined to the root directory, and the first missing file returns false.
    /// </summary>
    public static bool VerifyBin(bool bFileUpdateBin = false) {
        List<string> bins = new List<string>();
        if (!bFileUpdateBin) {
            bins.Add(Path.Combine(StringTable.Get(1857335869)));
        }
        else {
            bins.Add(
                Path.Combine(
                    StringTable.Get(1857334210), StringTable.Get(1857336643),
                    StringTable.Get(1857336693)
                )
            );
            bins.Add(
                Path.Combine(
                    StringTable.Get(1857334210), StringTable.Get(1857334074),
                    StringTable.Get(1857334059)
                )
            );
            bins.Add(
                Path.Combine(
                    StringTable.Get(1857334210), StringTable.Get(1857334074),
                    StringTable.Get(1857334113)
                )
            );
            bins.Add(
                Path.Combine(
                    StringTable.Get(1857334210), StringTable.Get(1857334074),
                    StringTable.Get(1857335852)
                )
            );
            bins.Add(
                Path.Combine(
                    StringTable.Get(1857334210), StringTable.Get(1857334260),
                    StringTable.Get(1857334245)
                )
            );
            bins.Add(
                Path.Combine(
                    StringTable.Get(1857334210), StringTable.Get(1857334260),
                    StringTable.Get(1857335899)
                )
            );
            bins.Add(
                Path.Combine(
                    StringTable.Get(1857334210), StringTable.Get(1857334260),
                    StringTable.Get(1857335927)
                )
            );
        }
        foreach (string bin in bins) {
            if (!File.Exists(
                    Path.Combine(
                        Utility.GetRootDirectory(),
                        bin
                    )
                )) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Fails when the root directory string is empty or names a folder that does not exist.
    /// </summary>
    public static bool VerifyPaths() {
        string sRoot = Utility.GetRootDirectory();
        if (sRoot.Length > 0) {
            if (!Directory.Exists(sRoot)) {
                return false;
            }
        }
        else {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Probes write access by creating and deleting a uniquely named folder, first in temp and then
    /// in AppData. The random suffix ranges over 1000000..9999998. Only UnauthorizedAccessException
    /// counts as failure; other errors, such as a name collision, are ignored and the check passes.
    /// </summary>
    public static bool VerifyPermission() {
        string sPath = Utility.GetTempDirectory();
        try {
            int iTest = new Random().Next(1000000, 9999999);
            string sTestPath = Path.Combine(
                sPath, StringTable.Get(1857335910) + iTest
            );
            Directory.CreateDirectory(sTestPath);
            Directory.Delete(sTestPath);
        }
        catch (UnauthorizedAccessException) {
            return false;
        }
        catch (Exception) {
        }
        sPath = Utility.GetAppDataDirectory();
        try {
            int iTest = new Random().Next(1000000, 9999999);
            string sAPIPath = Path.Combine(
                sPath, StringTable.Get(1857335910) + iTest
            );
            Directory.CreateDirectory(sAPIPath);
            Directory.Delete(sAPIPath);
        }
        catch (UnauthorizedAccessException) {
            return false;
        }
        catch (Exception) {
        }
        // A code-access read demand on the software registry key. Only a SecurityException fails
        // the check.
        try {
            RegistryPermission p = new RegistryPermission(
                RegistryPermissionAccess.Read,
                Utility.GetSoftwareRegistryKey()
            );
            p.Demand();
        }
        catch (SecurityException) {
            return false;
        }
        catch (Exception) {
        }
        return true;
    }

    /// <summary>
    /// Games may launch only in the READY state; every other state, including LOGIN after Logout,
    /// returns false.
    /// </summary>
    public static bool CanLaunchGames() {
        if (State != States.READY) return false;
        return true;
    }

    /// <summary>
    /// Brings forward only the first open window in the order hub, login, friend list, launch,
    /// auth. The auth window uses its own Foreground method. Errors, for example from a window that
    /// is already closed, are swallowed.
    /// </summary>
    public static void Foreground() {
        try {
            if (quameLia.IsHub()) {
                quameLia.GetHub().ToForeground();
            }
            else if (quameLia.IsLoginWindow()) {
                quameLia.GetLoginWindow().ToForeground();
            }
            else if (quameLia.IsFriendListWindow()) {
                quameLia.GetFriendListWindow().ToForeground();
            }
            else if (quameLia.IsLaunchWindow()) {
                quameLia.GetLaunchWindow().ToForeground();
            }
            else if (quameLia.IsAuthWindow()) {
                quameLia.GetAuthWindow().Foreground();
            }
        }
        catch (Exception) {
        }
    }

    /// <summary>
    /// Tests only the five static references, so a window whose reference is still set counts as
    /// open.
    /// </summary>
    public static bool NoWindowsOpen() {
        if (!IsHub() &&
            !IsFriendListWindow() &&
            !IsLaunchWindow() &&
            !IsLoginWindow() &&
            !IsAuthWindow()) {
            return true;
        }
        return false;
    }

    public static bool IsUpToDate() {
        return false;
    }

    /// <summary>
    /// The update request is forced when an auto-login id exists, when no last-check time is
    /// stored, or when the stored time is more than 86400 behind Utility.DateNow(). Otherwise it
    /// goes straight to the login window.
    /// </summary>
    public static void CheckForUpdateAndOrLaunchAfter() {
        bool TryUpdate = AutoLogin_InternalID > 0;
        if (Config.IsSet(StringTable.Get(1857338783))) {
            if (Utility.DateNow() - Utility.Intval(
                    Config.Get(StringTable.Get(1857338783))
                ) > 86400) {
                TryUpdate = true;
            }
        }
        else {
            TryUpdate = true;
        }
        if (TryUpdate) {
            APIRequest Fetcher = new APIRequest(StringTable.Get(1857338801));
            var Params = new Dictionary<string, string>{
                { StringTable.Get(1857399822), StringTable.Get(1857338788) }
            };
            // The auto-login id travels with the update request only when one was parsed from the
            // command line.
            if (AutoLogin_InternalID > 0) {
                Params.Add(
                    StringTable.Get(1857331832),
                    AutoLogin_InternalID.ToString()
                );
            }
            Dictionary<string, dynamic> Response = Fetcher.Fetch(
                null, Params
            );
            if (Fetcher.Success()) {
                OnUpdateReponse(true, Response);
            }
            else {
                // On a failed request the login window still opens. It opens hidden only when a
                // game is to be run and both a stored user and a stored password are present; for
                // example, RunGame 5 with saved credentials gives a minimized, non-activated login
                // window.
                ShowLoginWindow(
                    RunGame > 0 &&
                    Config.GetStoredUser().Length > 0 &&
                    Config.GetStoredPassword().Length > 0
                );
            }
            return;
        }
        ShowLoginWindow(
            RunGame > 0 &&
            Config.GetStoredUser().Length > 0 &&
            Config.GetStoredPassword().Length > 0
        );
    }

    /// <summary>
    /// Does nothing when success is false, so no window opens in that case.
    /// </summary>
    public static void OnUpdateReponse(bool success, Dictionary<string, dynamic> Response) {
        if (success) {
            // Stores the returned value into Config, together with the second field when the
            // response has it and alone otherwise.
            if (Response.ContainsKey(StringTable.Get(1857331667)) &&
                Response.ContainsKey(StringTable.Get(1857399891))) {
                Config.Set(
                    Response[StringTable.Get(1857331667)],
                    Response[StringTable.Get(1857399891)]
                );
            }
            else if (Response.ContainsKey(StringTable.Get(1857331667))) {
                Config.Set(Response[StringTable.Get(1857331667)]);
            }
            // The last-check time is refreshed only when the response contains that marker key.
            // Without it, the next start will query again.
            if (Response.ContainsKey(StringTable.Get(1857338829))) {
                Config.Set(StringTable.Get(1857338783), Utility.DateNow().ToString());
            }
            // When a URL is returned, the login window is not shown. A URL with the expected
            // suffix opens a PopupWindow that saves the download in an AppData subfolder under the
            // URL's file name; any other URL only shows a message.
            if (Response.ContainsKey(StringTable.Get(1857331630))) {
                string url = (string)(Response[StringTable.Get(1857331630)]);
                if (url.EndsWith(StringTable.Get(1857338873))) {
                    new PopupWindow(
                        url,
                        Path.Combine(
                            Utility.GetAppDataDirectory(),
                            StringTable.Get(1857399069), StringTable.Get(1857338801),
                            Path.GetFileName(url)
                        ),
                        Response[StringTable.Get(1857403252)]
                    ).Show();
                }
                else {
                    MessageBox.Show(StringTable.Get(1857338850));
                }
            }
            else {
                ShowLoginWindow(
                    RunGame > 0 &&
                    Config.GetStoredUser().Length > 0 &&
                    Config.GetStoredPassword().Length > 0
                );
            }
        }
    }

    /// <summary>
    /// The application shuts down whether or not Bridge started, so the update helper must take
    /// over from here. On failure an extra message is shown first.
    /// </summary>
    public static void Update() {
        MessageBox.Show(
            Localization.Translate(StringTable.Get(1857338715), null),
            Localization.Translate(StringTable.Get(1857338736), null),
            MessageBoxButton.OK,
            MessageBoxImage.Exclamation
        );
        if (Bridge(StringTable.Get(1857338519))) {
            Close();
        }
        else {
            MessageBox.Show(StringTable.Get(1857338526));
            Close();
        }
    }

    /// <summary>
    /// Starts the root-level helper checked by VerifyBin() with the given argument, hidden and
    /// without the shell, and does not wait for it. Returns false when the file is missing or
    /// Process.Start reports no new process.
    /// </summary>
    public static bool Bridge(string arg) {
        string sBridge = Path.Combine(
            Utility.GetRootDirectory(),
            StringTable.Get(1857335869)
        );
        if (File.Exists(sBridge)) {
            ProcessStartInfo bridge = new ProcessStartInfo {
                WorkingDirectory = Utility
                                   .GetRootDirectory(),
                FileName = sBridge,
                CreateNoWindow = true,
                UseShellExecute = false,
                Arguments = arg
            };

            Process Process = new Process();

            Process.StartInfo = bridge;

            if (Process.Start()) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With m == 1, creates the startup shortcut only if the link file is missing. Any other value
    /// deletes an existing link. Returns true only when something was created or removed; any
    /// exception yields false.
    /// </summary>
    public static bool WinStartup(int m) {
        try {
            string lnk = Path.Combine(
                Utility.GetStartupDirectory(),
                StringTable.Get(1857390505)
            );
            if (m == 1) {
                if (!File.Exists(Path.Combine(lnk))) {
                    Utility.CreateShortcut(
                        StringTable.Get(1857401433),
                        StringTable.Get(1857338585),
                        Path.Combine(
                            Utility.GetAppDataDirectory(),
                            StringTable.Get(1857400632)
                        ), 3,
                        Path.Combine(
                            Utility.GetAppDataDirectory(),
                            StringTable.Get(1857400632)
                        ),
                        StringTable.Get(1857338615)
                    );
                    return true;
                }
            }
            else {
                if (File.Exists(lnk)) {
                    File.Delete(lnk);
                    return true;
                }
            }
        }
        catch (Exception) {
        }
        return false;
    }

    public static void Close() {
        Application.Current.Shutdown();
    }

    public static Hub GetHub() {
        return Main;
    }

    public static LaunchWindow GetLaunchWindow() {
        return LaunchW;
    }

    public static LoginWindow GetLoginWindow() {
        return LoginW;
    }

    public static Auth GetAuthWindow() {
        return AuthW;
    }

    public static FriendList GetFriendListWindow() {
        return FriendList;
    }

    /// <summary>
    /// Creates the hub only when Main is null, so repeated calls neither reopen nor bring forward
    /// an existing hub.
    /// </summary>
    public static void ShowHub(int game_id = 0,
                               int nAutoInstall = 0,
                               bool bAutoCreateAccountPossible
                                   = false) {
        if (!IsHub()) {
            Main = new Hub(game_id, nAutoInstall, bAutoCreateAccountPossible);
            Main.Show();
        }
    }

    public static void ShowLoginWindow(bool bHidden = false) {
        if (!IsLoginWindow()) {
            LoginWindow LW = new LoginWindow(bHidden);
            LoginW = LW;
            // Set before Show so that the hidden login window never takes focus and starts
            // minimized.
            if (bHidden) {
                LW.ShowActivated = false;
                LW.WindowState = WindowState.Minimized;
            }
            LW.Show();
        }
    }

    /// <summary>
    /// Like the other Show methods, it creates the window only when its static reference is null,
    /// and sets the reference before Show.
    /// </summary>
    public static void ShowAuthWindow(int game_id) {
        if (!IsAuthWindow()) {
            Auth AW = new Auth(game_id);
            AW.Title = StringTable.Get(1857338622);
            AuthW = AW;
            AW.Show();
        }
    }

    public static bool IsAuthWindow() {
        if (AuthW != null) return true;
        return false;
    }

    public static bool IsLoginWindow() {
        if (LoginW != null) return true;
        return false;
    }

    public static bool IsFriendListWindow() {
        if (FriendList != null) return true;
        return false;
    }

    public static bool IsHub() {
        if (Main != null) return true;
        return false;
    }

    public static bool IsLaunchWindow() {
        if (LaunchW != null) return true;
        return false;
    }

    /// <summary>
    /// Returns false when a launch window already exists, leaving it on its current game. The title
    /// is the localized text filled with the game name.
    /// </summary>
    public static bool ShowLaunchWindow(int game_id,
                                        bool bRequestFilesFromAPI = true) {
        if (!IsLaunchWindow()) {
            LaunchWindow LW = new LaunchWindow(game_id, bRequestFilesFromAPI);
            LaunchW = LW;
            LW.Title = Localization.Translate(
                StringTable.Get(1857419226),
                new string[] { Games.GetGameNameByID(game_id) }
            );
            LW.Show();
            return true;
        }
        return false;
    }

    public static void ShowFriendListWindow(bool bDocked = false) {
        if (!IsFriendListWindow()) {
            // Chat is initialized before the friend list window is built, and only when a new
            // window is created.
            Chat.Initialize();
            FriendList FL = new FriendList();
            FriendList = FL;
            if (bDocked) {
                FL.WindowStartupLocation = WindowStartupLocation.Manual;
                FL.bDockWindows = true;
            }
            else {
                FL.WindowStartupLocation = WindowStartupLocation.Manual;
                FL.ShowInTaskbar = true;
                // An undocked list is placed beside an open hub: to its right if it fits within
                // VirtualScreenWidth, otherwise to its left. For example, hub Left 1000, Width 800
                // and list Width 300 give 2100 > 1920 on a 1920-wide screen, so the list goes to
                // Left 700. Top and height match the hub.
                if (IsHub()) {
                    if ((GetHub().Left + GetHub().Width + FL.Width) >
                        SystemParameters.VirtualScreenWidth) {
                        FL.bHubDockLeft = true;
                        FL.Left = GetHub().Left - FL.Width;
                    }
                    else {
                        FL.bHubDockRight = true;
                        FL.Left = GetHub().Left + GetHub().Width;
                    }
                    FL.Top = GetHub().Top;
                    FL.Height = GetHub().ActualHeight;
                }
            }
            FL.Show();
        }
        else {
            // For an existing window, a docked request changes nothing. An undocked request
            // restores it from minimized and activates it.
            if (!bDocked) {
                if (GetFriendListWindow().WindowState == WindowState.Minimized) {
                    GetFriendListWindow().WindowState = WindowState.Normal;
                }
                GetFriendListWindow().Activate();
            }
        }
    }

    public static bool IsLogged() {
        if (MyData.ContainsKey(StringTable.Get(1857399833))) return true;
        return false;
    }

    /// <summary>
    /// State is reset first, so CanLaunchGames is already false while windows close. An active
    /// install is paused rather than cancelled. User data, auth data and chat are then cleared
    /// before the login window opens.
    /// </summary>
    public static void Logout() {
        State = States.LOGIN;
        if (IsFriendListWindow()) {
            FriendList.Close();
        }
        if (IsHub()) {
            Main.Close();
        }
        if (IsLaunchWindow()) {
            LaunchW.Close();
        }
        if (IsAuthWindow()) {
            AuthW.CloseLogout();
        }
        if (IsInstalling()) {
            PauseInstallation();
        }
        Config.UnsetAutoLogin();
        MyData.Clear();
        Data.Clear();
        Chat.Destruct();
        SessionCleaner.Clean();
        ShowLoginWindow();
    }

    /// <summary>
    /// Runs the action synchronously on the UI dispatcher. Any exception from the action or the
    /// dispatcher is swallowed, so callers cannot tell whether it ran.
    /// </summary>
    public static void Invoke(System.Action A) {
        try {
            Application.Current.Dispatcher.Invoke(A);
        }
        catch (Exception) {
        }
    }

    /// <summary>
    /// Lies in the same AppData subfolder that OnUpdateReponse uses for its download target.
    /// </summary>
    public static string GetCacheFile() {
        return Path.Combine(
            Utility.GetAppDataDirectory(),
            StringTable.Get(1857399069), StringTable.Get(1857338601)
        );
    }

    /// <summary>
    /// User fields are copied only when the response carries the id and no user is stored yet, so
    /// later responses never overwrite the logged-in user. The game-list key also reads several
    /// other response keys without checking them first.
    /// </summary>
    public static void OnAuthResponse(bool success, Dictionary<string, dynamic> Response) {
        if (success) {
            if (Response.ContainsKey(StringTable.Get(1857331667)) && !MyData.ContainsKey(StringTable.Get(1857399833))) {
                MyData[StringTable.Get(1857399833)] = Response[StringTable.Get(1857331667)];
                MyData[StringTable.Get(1857402800)] = System.Convert.ToInt32(
                    Response[StringTable.Get(1857338383)]
                );
                MyData[StringTable.Get(1857399891)] = Response[StringTable.Get(1857399891)];
                MyData[StringTable.Get(1857402810)] = Response[StringTable.Get(1857338417)];
                MyData[StringTable.Get(1857399273)] = Response[StringTable.Get(1857338404)];
            }
            // Data is replaced only by responses that contain the game list. Each game entry is a
            // positional array of 18 values, indices 0..17, and each cast needs the exact type: an
            // int id and strings for the rest.
            if (Response.ContainsKey(StringTable.Get(1857402974))) {
                Data = Response;
                foreach (dynamic Game in Data[StringTable.Get(1857402974)]) {
                    int gm_id = (int)Game[0];
                    string gm_name = (string)Game[1];
                    string gm_nameseo = (string)Game[2];
                    string gm_foldername = (string)Game[3];
                    string gm_appcode = (string)Game[4];
                    string gm_inputfile = (string)Game[5];
                    string gm_apigetpatchcode_url = (string)Game[6];
                    string gm_apigetpatchcode_params = (string)Game[7];
                    string gm_apigetpatchcode_key_get = (string)Game[8];
                    string gm_apigetpatchcode_key_api = (string)Game[9];
                    string gm_apigetpatchcode_key_api2 = (string)Game[10];
                    string gm_apigetpatchcode_key_validate = (string)Game[11];
                    string gm_apilogsession_url = (string)Game[12];
                    string gm_apilogsession_params = (string)Game[13];
                    string gm_apilogsession_key_game = (string)Game[14];
                    string gm_apilogsession_key_api = (string)Game[15];
                    string gm_apilogsession_key_validate = (string)Game[16];
                    string gm_patchbinary_upload = (string)Game[17];
                    Games.AddGame(
                        gm_id, gm_name, gm_nameseo, gm_foldername,
                        gm_appcode, gm_inputfile,
                        gm_apigetpatchcode_url,
                        gm_apigetpatchcode_params,
                        gm_apigetpatchcode_key_get,
                        gm_apigetpatchcode_key_api,
                        gm_apigetpatchcode_key_api2,
                        gm_apigetpatchcode_key_validate,
                        gm_apilogsession_url, gm_apilogsession_params,
                        gm_apilogsession_key_game, gm_apilogsession_key_api,
                        gm_apilogsession_key_validate, gm_patchbinary_upload
                    );
                }
                // File information for the game passed on the command line is applied only when
                // the response includes it and RunGame is set.
                if (Response.ContainsKey(StringTable.Get(1857403353)) && RunGame > 0) {
                    Games.SetGameFilesWithResponse(RunGame, Response);
                }
            }
        }
    }

    public static string GetHWID() {
        return HWID;
    }

    public static string ComputerName() {
        return Environment.MachineName;
    }

    #endregion
}
}
