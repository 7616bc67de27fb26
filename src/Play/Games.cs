/*
 * Keeps the launcher's catalog of games and each game's file manifest, and turns them into
 * download lists for installs and updates. AddGame stores one fixed-order string array per id, and
 * the accessors read single slots by position, falling back to an empty string, -1 or 0 for ids
 * never added. Manifests sit under the "GameFiles" entry of quameLia.Data keyed by the id as a
 * string; ListFiles turns them into GameFile objects marked for download or not, and
 * GetUpdateInfoFromList totals them. Install locations live in Config under "game_path_{id}_..."
 * keys: SetInstalling writes them first, SetInstalled promotes them, and the status, launch and
 * uninstall methods read them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Diagnostics;
using Exception = System.Exception;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using web = quameLiaClient.WebSocket;

namespace Play
{
    public static class Games
    {
        /// <summary>
        /// OnUpdateCacheElapsed sets this timer's interval from the "UpdateCacheInterval" value,
        /// taken as seconds, or stops the timer when that value is 0.
        /// </summary>
        public static System.Timers.Timer UpdateCache = new System.Timers.Timer();
        /// <summary>
        /// Stays 0 until AddGame stores a game whose enabled flag is not "0"; after that, later
        /// games never overwrite it.
        /// </summary>
        public static int nFirstGame = 0;
        /// <summary>
        /// Slot layout of each array: 0 image, 1 overlay, 2 icon, 3 mp3, 4 folder, 5 short name, 6
        /// long name, 7 publisher, 8 slogan, 9 description, 10 update url, 11 max clients, 12 play
        /// file, 13 play arguments, 14 enabled, 15 enable time, 16 system message merge. AddGame
        /// and the accessors depend on this order, so a new field must go at the end.
        /// </summary>
        public static Dictionary<int, string[]> _games = new Dictionary<int, string[]>();
        public static string GamePath;
        public static Dictionary<int, int> UpdateQueue = new Dictionary<int, int>();
        public static float total = 0;
        public static float totalDownloaded = 0;
        public static int DownloadCount = 0;
        public static int ExtractProcessed = 0;
        public static int UpdateStartTime = 0;
        public static int UpdateState = 0;
        public static List<string[]> ExtractionQueue = new List<string[]>();
        public static List<string[]> FailedFiles = new List<string[]>();
        public static BackgroundWorker Downloader;
        public static BackgroundWorker Extracter;
        public static BackgroundWorker Checker;
        public static BackgroundWorker AllChecker;
        public static Dictionary<string, long> UpdateInfo = new Dictionary<string, long>();
        public static int bUpdating = -1;
        public static bool bInstalling = false;
        public static bool bPlaying = false;
        public static bool bIsNewFiles = false;
        public static float BytesExtracted = 0;
        public static int LastData = 0;
        /// <summary>
        /// Within this class, AddGame and SetInstalled set a game to 1, SetInstalling sets it to 4,
        /// and GetState reports 0 for ids with no entry.
        /// </summary>
        public static Dictionary<int, int> GameStates = new Dictionary<int, int>();
        public static Dictionary<int, object> Playing = new Dictionary<int, object>();
        public static int MaxClientMsg = 0;
        public static int RunAfter = -1;
        public static int RunAfterCheck = -1;
        public static int RunAfterUpdate = -1;
        public static bool bUpdatingAll = false;
        private static string lastMessage = string.Empty;
        public static bool bGotAPI = false;

        public static void Initialize()
        {
            // Issues only this API call; neither _games nor "GameFiles" is filled here.
            web.Globals.API(web.Method.Data);
        }

        private static void OnUpdateCacheElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A non-zero value restarts the timer at value × 1000 ms, so 300 becomes a 300000 ms
            // interval; 0 stops it, and the timer stays stopped until something starts it again.
            if ((dynamic)quameLia.Data["UpdateCacheInterval"] != 0)
            {
                UpdateCache.Stop();
                UpdateCache.Interval = (double)((dynamic)quameLia.Data["UpdateCacheInterval"] * 1000);
                UpdateCache.Start();
            }
            else if ((dynamic)quameLia.Data["UpdateCacheInterval"] == 0)
            {
                UpdateCache.Stop();
            }
        }

        public static void AddGame(int id, string image, string overlay_image, string icon_image, string mp3, string folder, string shortname, string longname, string publisher, string slogan, string description, string update_url, string max_clients, string playfile, string playarguments, string enabled, string enable_time, string systemmsg_merge)
        {
            // An enabled value of "__null" drops the game completely: no catalog entry, no state
            // and no effect on nFirstGame.
            if (enabled != "__null")
            {
                if (Games.nFirstGame == 0 && enabled != "0")
                {
                    Games.nFirstGame = id;
                }

                // Assigning by index replaces any earlier entry for the same id, so a repeated
                // AddGame overwrites rather than throws.
                Games._games[id] = new string[] { image, overlay_image, icon_image, mp3, folder, shortname, longname, publisher, slogan, description, update_url, max_clients, playfile, playarguments, enabled, enable_time, systemmsg_merge };
                Games.SetState(id, 1);
            }
        }

        public static string GetAppDataURL()
        {
            return (string)((dynamic)quameLia.Data["AppDataURL"]);
        }

        public static bool IsGameByID(int id)
        {
            if (Games._games.ContainsKey(id))
            {
                return true;
            }

            return false;
        }

        public static string GetGameImageByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][0]; }
            return string.Empty;
        }

        public static string GetGameOverlayByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][1]; }
            return string.Empty;
        }

        public static string GetGameIconByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][2]; }
            return string.Empty;
        }

        public static string GetGameMP3ByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][3]; }
            return string.Empty;
        }

        public static string GetGameFolderByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][4]; }
            return string.Empty;
        }

        public static string GetGameShortNameByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][5]; }
            return string.Empty;
        }

        public static string GetGameNameByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][6]; }
            return string.Empty;
        }

        public static string GetPublisherByID(int id, bool install = false)
        {
            if (IsGameByID(id)) { return Games._games[id][7]; }
            return string.Empty;
        }

        public static string GetSloganByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][8]; }
            return string.Empty;
        }

        public static string GetDescriptionByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][9]; }
            return string.Empty;
        }

        public static string GetUpdateURLByID(int id, bool install = false)
        {
            if (IsGameByID(id)) { return Games._games[id][10]; }
            return string.Empty;
        }

        public static int GetMaximumClients(int id)
        {
            // The max-clients slot is parsed with Utility.Intval; an unknown id yields -1 so
            // callers can tell it apart from a parsed value.
            if (IsGameByID(id)) { return Utility.Intval(Games._games[id][11]); }
            return -1;
        }

        public static string GetPlayFileByID(int id)
        {
            // Play files are stored with forward slashes and converted to the platform separator,
            // so "bin/game.exe" becomes "bin\game.exe" on Windows.
            if (IsGameByID(id)) { return Games._games[id][12].Replace("/", System.IO.Path.DirectorySeparatorChar.ToString()); }
            return string.Empty;
        }

        public static string GetPlayArgumentsByID(int id)
        {
            if (IsGameByID(id)) { return Games._games[id][13]; }
            return string.Empty;
        }

        public static bool IsGameEnabled(int id)
        {
            // Only the exact string "1" counts as enabled here, whereas AddGame treats anything
            // but "0" as enabled for nFirstGame; a flag of "2" sets nFirstGame but returns false
            // here.
            if (Games.IsGameByID(id) && Games._games[id][14] == "1")
            {
                return true;
            }

            return false;
        }

        public static int GetPlayCountdownByID(int id)
        {
            // The enable-time slot is read as the countdown; unknown ids give 0.
            if (IsGameByID(id)) { return Utility.Intval(Games._games[id][15]); }
            return 0;
        }

        public static bool IsSystemMessageMergeEnabledForGame(int id)
        {
            if (Games.IsGameByID(id) && Games._games[id][16] == "1")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Data maps game-id strings to manifests. If "GameFiles" does not exist yet, the whole
        /// Data dictionary is stored as-is on the first pass and true is returned. Otherwise only
        /// the entry whose key parses to id is converted and stored under its key, replacing any
        /// older one. An empty Data, no matching key or any exception returns false.
        /// </summary>
        public static bool SetGameFilesWithResponse(int id, Dictionary<string, object> Data)
        {
            try
            {
                foreach (KeyValuePair<string, object> item in Data)
                {
                    // Parses each key so it can be compared with the numeric id; a non-numeric key
                    // gets whatever Utility.Intval returns and simply won't match.
                    int ID = Utility.Intval(item.Key);
                    if (!quameLia.Data.ContainsKey("GameFiles"))
                    {
                        quameLia.Data.Add("GameFiles", Data);
                        return true;
                    }
                    else
                    {
                        // The matching value is dynamically converted with ToObject, so each value
                        // has to be a JSON token that converts to a string-keyed dictionary.
                        if (id == ID)
                        {
                            ((dynamic)quameLia.Data["GameFiles"])[item.Key.ToString()] = ((dynamic)item.Value).ToObject<Dictionary<string, object>>();
                            return true;
                        }
                    }
                }

            }
            catch (Exception) { }
            return false;
        }
        
        public static JArray GetInstallFilesByID(int id)
        {
            if (IsGameByID(id))
            {
                try
                {
                    // A missing "GameFiles", game entry or "install_files" key makes this dynamic
                    // lookup throw, and the catch turns that into an empty array.
                    return ((dynamic)((dynamic)quameLia.Data["GameFiles"])[System.Convert.ToString(id)])["install_files"];
                }
                catch (Exception) { }
            }
            return new JArray();
        }

        public static bool IsGameFilesByID(int id)
        {
            if (quameLia.Data.ContainsKey("GameFiles"))
            {
                // The stored "GameFiles" value is checked through a dynamic ContainsKey call, so
                // whatever is stored there has to support that call with a string key.
                if (((dynamic)quameLia.Data["GameFiles"]).ContainsKey(System.Convert.ToString(id)))
                {
                    return true;
                }
            }
            return false;
        }

        public static JArray GetUpdateFilesByID(int id)
        {
            if (IsGameByID(id) && IsGameFilesByID(id))
            {
                // The plain "files" list is returned as-is unless the setting below equals "1".
                JArray files = ((dynamic)((dynamic)quameLia.Data["GameFiles"])[System.Convert.ToString(id)])["files"];
                // When this setting is "1", fpspatch entries are merged into the list. Patch
                // entries come first, and each is keyed by its path with a fixed folder prefix
                // removed.
                if (Config.GetSetting("games.c0RxVaw030Ctpai8rKQmqg==") == "1")
                {
                    JArray files_div = new JArray();
                    JArray patchFiles = ((dynamic)((dynamic)quameLia.Data["GameFiles"])[System.Convert.ToString(id)])["fpspatch"];
                    Dictionary<string, JToken> patchesByPath = new Dictionary<string, JToken>();
                    // Two patches with the same path after the prefix is removed make
                    // Dictionary.Add throw; nothing catches that here, so it reaches the caller.
                    if (patchFiles != null) { foreach (JToken f in patchFiles) 
                    {
                        string nk = (string)f["path"];
                        nk = nk.Replace("client/GHFFH/", string.Empty);
                        patchesByPath.Add(nk, f);
                        files_div.Add(f);
                    } }
                    // Each regular file whose path matches a trimmed patch key is replaced by that
                    // patch token. For example, a patch whose path trims to "data.pak" is added
                    // first, then again in place of the regular "data.pak", so it appears twice.
                    // ListFiles keeps only the first copy of a path.
                    foreach (JToken f in files)
                    {
                        if (patchesByPath.ContainsKey((string)f["path"]))
                        {
                            files_div.Add(patchesByPath[(string)f["path"]]);
                        }
                        else
                        {
                            files_div.Add(f);
                        }
                    }
                    return files_div;
                }
                return files;
            }
            return new JArray();
        }

        public static void GetGameFilesASync(int id)
        {

        }

        /// <summary>
        /// Returns the raw fpspatch array without the prefix matching that GetUpdateFilesByID
        /// applies, and without checking IsGameFilesByID first.
        /// </summary>
        public static JArray GetFPSPatchFilesByID(int id)
        {
            if (IsGameByID(id))
            {
                return ((dynamic)((dynamic)quameLia.Data["GameFiles"])[System.Convert.ToString(id)])["fpspatch"];
            }
            return new JArray();
        }

        public static bool IsInstalledByID(int id)
        {
            // Both conditions are needed: a stored path whose folder was deleted counts as not
            // installed, even though the key stays in Config.
            if (Config.IsSet("game_path_" + id + "_installedpath") && Directory.Exists(Config.Get("game_path_" + id + "_installedpath"))) { return true; }
            return false;
        }

        public static string GetInstallFolderByID(int id)
        {
            if (IsGameByID(id))
            {
                string fpath = string.Empty;
                // Prefers the confirmed install path and falls back to the path of an install in
                // progress; with neither key it returns an empty string, which later Path.Combine
                // calls treat as the current directory.
                if (Config.Data.ContainsKey("game_path_" + id + "_installedpath"))
                {
                    fpath = Config.Data["game_path_" + id + "_installedpath"];
                }
                else if(Config.Data.ContainsKey("game_path_" + id + "_lastinstallpath"))
                {
                    fpath = Config.Data["game_path_" + id + "_lastinstallpath"];
                }
                return fpath;
            }
            return string.Empty;
        }

        public static int GetGameOpenCountByID(int game_id)
        {
            int count = 0;
            try
            {
                // Compares the full play-file path with each process's executable path, ignoring
                // case. For example, two running copies of the game return 2, and any outer
                // failure returns whatever was counted so far.
                string filePath = Path.Combine(GetInstallFolderByID(game_id), GetPlayFileByID(game_id));
                foreach (Process process in Process.GetProcesses())
                {
                    try
                    {
                        string fileNameOfRunningProcess = SessionCleaner.GetExecutablePath(process);
                        if (String.Equals(filePath, fileNameOfRunningProcess, StringComparison.OrdinalIgnoreCase))
                        {
                            count++;
                        }
                    }
                    catch (System.Exception) { /*Get exe filepath, if file only runs as system or other, this will throw to continue*/ }
                }
            }
            catch (Exception) { }
            return count;
        }

        public static Dictionary<int, string> GetInstalledGames()
        {
            Dictionary<int, string> Games = new Dictionary<int, string>();
            foreach (KeyValuePair<string, string> item in Config.Data)
            {
                // The id is recovered by stripping the key's prefix and suffix, so
                // "game_path_12_installedpath" gives 12. The dictionary holds only ids that are
                // still in the catalog and whose folder exists.
                if (item.Key.Length > 9 && item.Key.StartsWith("game_path_") && item.Key.EndsWith("_installedpath"))
                {
                    int gID = Utility.Intval(item.Key.Replace("game_path_", string.Empty).Replace("_installedpath", string.Empty));
                    if (IsGameByID(gID) && IsInstalledByID(gID))
                    {
                        Games.Add(gID, item.Value);
                    }
                }
            }
            return Games;
        }

        /// <summary>
        /// Builds a map from manifest path to GameFile, marking which files need downloading. In
        /// install mode, entries from install_files act as parents keyed by their extension. Child
        /// files with a parent other than "0" are not listed on their own; instead, any out-of-date
        /// child flags its parent for download. Any exception inside the try ends the scan early
        /// and keeps whatever was collected.
        /// </summary>
        public static Dictionary<string, GameFile> ListFiles(int id, string wPath, bool bInstall = false, object sender = null)
        {
            Dictionary<string, GameFile> _Files = new Dictionary<string, GameFile>();
            Dictionary<string, GameFile> orderderParents = new Dictionary<string, GameFile>();
            Dictionary<string, long> orderedParentSizes = new Dictionary<string, long>();
            try
            {

                JArray files = Games.GetUpdateFilesByID(id);


                GameFile _File;
                string path;
                int index;

                if (bInstall)
                {
                    JArray orderedArray = Games.GetInstallFilesByID(id);
                    foreach (JToken file in orderedArray)
                    {
                        // A parent's key is its extension without the dot, so "data/pack.001" is
                        // stored under "001"; this must match the "parent" value its children
                        // carry, and two parents with the same extension throw.
                        string order = Path.GetExtension((string)file["path"]).Replace(".", string.Empty);
                        GameFile orderedFile = new GameFile();
                        orderedFile.SetGameID(id);
                        orderedFile.SetWorkingPath(wPath);
                        orderedFile.SetHash((int)file["hash"]);
                        orderedFile.SetTime((long)file["time"]);
                        orderedFile.SetSize((long)file["size"]);
                        orderedFile.SetDownload(false);
                        orderedFile.SetPath((string)file["path"]);
                        orderderParents.Add(order, orderedFile);
                    }
                }

                foreach (JToken file in files)
                {
                    path = (string)file["path"];
                    _File = new GameFile();
                    _File.SetGameID(id);
                    _File.SetWorkingPath(wPath);
                    _File.SetHash((int)file["hash"]);
                    _File.SetTime((long)file["time"]);
                    _File.SetSize((long)file["size"]);
                    _File.SetPath((string)file["path"]);
                    _File.SetDownload(false);

                    index = -1;
                    if (sender != null)
                    {
                        // When a GameDownloader is passed as sender, it supplies a stored
                        // timestamp index for the file's formatted path; without one, IsUpToDate
                        // gets -1.
                        index = (sender as GameDownloader).GetFileTimestamp(_File.GetFormatedPath());
                    }


                    if (!_File.IsUpToDate(index))
                    {
                        if (bInstall)
                        {
                            // A parent of "0" marks a standalone file, which is listed directly;
                            // other children only add to their parent's running size.
                            if ((string)file["parent"] != "0")
                            {
                                if (!orderedParentSizes.ContainsKey((string)file["parent"]))
                                {
                                    orderedParentSizes.Add((string)file["parent"], 0);
                                }
                                // Sizes add up per parent, so children of 100 and 250 bytes under
                                // "001" give 350. Only the key's presence is used later, to flag
                                // the parent.
                                orderedParentSizes[(string)file["parent"]] += (long)file["size"];
                            }
                            else
                            {
                                // Only the first copy of a repeated path is kept, which matters
                                // when GetUpdateFilesByID returns a patch twice.
                                if (!_Files.ContainsKey(path))
                                {
                                    _File.SetDownload(true);
                                    _Files.Add(path, _File);
                                }
                            }
                        }
                        else
                        {
                            _File.SetDownload(true);
                            // In update mode too, only the first copy of a repeated path is kept.
                            if (!_Files.ContainsKey(path))
                                _Files.Add(path, _File);
                        }
                    }
                    else
                    {
                        // Up-to-date files are reported back to the downloader and still listed
                        // with download set to false, so totals cover the whole game.
                        if (sender != null)
                        {
                            (sender as GameDownloader).RecordFile(_File);
                        }
                        if (!_Files.ContainsKey(path))
                        {
                            _File.SetDownload(false);
                            _Files.Add(path, _File);
                        }
                    }
                }
            }
            catch (Exception) { }


            // Runs even after an exception above. Parents are added under their formatted path
            // and, being outside the try, a key that is already in _Files throws to the caller.
            if (bInstall)
            {
                foreach (KeyValuePair<string, GameFile> item in orderderParents)
                {
                    GameFile _File = item.Value;
                    if (orderedParentSizes.ContainsKey(item.Key))
                    {
                        _File.SetDownload(true);
                    }
                    else
                    {
                        _File.SetDownload(false);
                    }
                    _Files.Add(_File.GetFormatedPath(), _File);
                }
            }


            return _Files;
        }

        /// <summary>
        /// Adds up file counts and sizes over the list. The download_ totals cover only files
        /// marked for download, while the all_ totals cover every file. The all_bytes key gets the
        /// DownloadSize total and all_original_bytes gets the GetSize total. For example, a file to
        /// download (DownloadSize 40, GetSize 100) plus an up-to-date one (30, 80) give
        /// download_bytes 40, download_original_bytes 100, download_files 1, all_files 2, all_bytes
        /// 70 and all_original_bytes 180.
        /// </summary>
        public static Dictionary<string, long> GetUpdateInfoFromList(Dictionary<string, GameFile> _Files)
        {
            Dictionary<string, long> _Data = new Dictionary<string, long>();
            long download_bytes = 0;
            long download_original_bytes = 0;
            long all_bytes = 0;
            long download_files = 0;
            long all_files = 0;
            long all_original_bytes = 0;
            try
            {
                foreach (KeyValuePair<string, GameFile> item in _Files)
                {
                    if (item.Value.GetDownload())
                    {
                        download_files++;
                        download_bytes += item.Value.DownloadSize();
                        download_original_bytes += item.Value.GetSize();
                    }
                    all_original_bytes += item.Value.DownloadSize();
                    all_bytes += item.Value.GetSize();
                    all_files++;
                }
                
            }
            catch (Exception)
            {

            }

            _Data.Add("download_bytes", download_bytes);
            _Data.Add("download_original_bytes", download_original_bytes);
            _Data.Add("all_original_bytes", all_bytes);
            _Data.Add("download_files", download_files);
            _Data.Add("all_files", all_files);
            _Data.Add("all_bytes", all_original_bytes);

            return _Data;
        }

        /// <summary>
        /// Records the target folder as the last install path and sets state 4; SetInstalled later
        /// promotes that path when it is called without an explicit one.
        /// </summary>
        public static void SetInstalling(int id, string path)
        {
            if (IsGameByID(id))
            {
                Games.SetState(id, 4);
                Config.Set("game_path_" + id + "_lastinstallpath", path, "game_path_" + id + "_installedpath");
            }
        }

        /// <summary>
        /// Sets state 1 and then chooses the path. An explicit installPath is only used for the
        /// shortcuts and the uninstaller, and is not written to Config. Without one, the last
        /// install path is copied to the installed path. If neither exists, only the state changes.
        /// </summary>
        public static void SetInstalled(int id, long disk_size = 0, string installPath = "")
        {
            if (IsGameByID(id))
            {
                Games.SetState(id, 1);
                string fPath = string.Empty;
                if (installPath.Length > 0)
                {
                    fPath = installPath;
                }
                else if (Config.IsSet("game_path_" + id + "_lastinstallpath"))
                {
                    fPath = Config.Get("game_path_" + id + "_lastinstallpath");
                    Config.Set("game_path_" + id + "_installedpath", fPath, "game_path_" + id + "_lastinstallpath");
                }

                if (fPath.Length > 0)//Path Assigned
                {
                    // The game's long name, with characters illegal in file names removed, names
                    // both shortcuts. Both point to the play file and pass "rungameid/{id}".
                    string DesktopShortcut = Utility.RemoveIllegalWin32Characters(Games.GetGameNameByID(id));
                    string DesktopShortcutPath = Path.Combine(Utility.GetAppDataDirectory(), @"Start Menu\Programs");

                    string Exec = Path.Combine(fPath, Games.GetPlayFileByID(id));

                    // Called twice with modes 1 and 2, so two shortcuts are created from the same
                    // name and target.
                    Utility.CreateShortcut(DesktopShortcut, Localization.Translate("{0}", new string[] { DesktopShortcut }), DesktopShortcutPath, 1, Exec, @"rungameid/" + id);
                    Utility.CreateShortcut(DesktopShortcut, Localization.Translate("{0}", new string[] { DesktopShortcut }), DesktopShortcutPath, 2, Exec, @"rungameid/" + id);

                    //Uninstaller for control panel
                    if (disk_size > 0)
                    {
                        // A positive disk_size is passed on to the uninstaller entry; 0 uses the
                        // overload without a size.
                        Utility.CreateUninstaller(id, fPath, disk_size);
                    }
                    else
                    {
                        Utility.CreateUninstaller(id, fPath);
                    }
                    
                }
            }
        }

        public static void SetState(int id, int state)
        {
            if (GameStates.ContainsKey(id))
            {
                GameStates[id] = state;
            }
            else
            {
                GameStates.Add(id, state);
            }
        }

        public static int GetState(int id)
        {
            if (GameStates.ContainsKey(id))
            {
                return GameStates[id];
            }

            return 0;
        }

        /// <summary>
        /// Only checks that the play file exists under the install folder before handing off to
        /// Launch; it returns true whenever the file is there. When it is missing, it shows a
        /// warning and returns false.
        /// </summary>
        public static bool Play(int id, bool force = false, string un = "", string pw = "")
        {
            string fPath = Games.GetInstallFolderByID(id);
            string fName = Games.GetPlayFileByID(id);
            if (File.Exists(Path.Combine(fPath, fName.Replace(@"/", Path.DirectorySeparatorChar.ToString()))))
            {
                Games.Launch(id);
                return true;                
            }

            System.Windows.MessageBox.Show(Games.GetGameShortNameByID(id) + @" seems to have moved. Try right-clicking the game icon --> Validate.", @"Seems to be missing", MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }

        public static bool Launch(int game_id)
        {
            if (IsGameByID(game_id))
            {
                // quameLia.State is set to 3 only when the launch window reports success;
                // otherwise the method returns false.
                if (quameLia.ShowLaunchWindow(game_id, true))
                {
                    quameLia.State = 3;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one candidate folder per ready drive with more than 1024 bytes free. The drive
        /// that holds the root directory uses a folder under that directory; other drives use a
        /// folder at the drive letter. The first candidate that contains the game's play file wins.
        /// </summary>
        public static bool SearchGame(int id)
        {
            List<string> locations = new List<string>();
            try
            {
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.IsReady && drive.TotalFreeSpace > 1024)
                    {
                        if (drive.Name.Substring(0, 1) == Utility.GetRootDirectory().Substring(0, 1))
                        {
                            locations.Add(Path.Combine(Utility.GetRootDirectory(), @"PlayNCTW"));
                        }
                        else
                        {
                            locations.Add(Path.Combine(drive.Name.Substring(0, 1) + ":", @"PlayNCTW"));
                        }
                    }
                }

                string checkedPaths = string.Empty;

                foreach (string s in locations)
                {
                    string playFile = Path.Combine(s, GetGameFolderByID(id), GetPlayFileByID(id).Replace('/', '\\'));
                    checkedPaths = checkedPaths + "Checked " + playFile + " ---------------------< ";
                    if (File.Exists(playFile))
                    {
                        // Order matters: SetInstalling stores the last install path, which
                        // SetInstalled, called without a path, promotes to the installed path and
                        // uses for the shortcuts and uninstaller.
                        SetInstalling(id, Path.Combine(s, GetGameFolderByID(id)));
                        Games.SetInstalled(id, 0);
                        return true;
                    }
                }
                // Reached only when no candidate matched. The dialog lists every path that was
                // checked, and the method returns false.
                WindowManager.ShowDialog(Localization.Translate("Could not locate {0}", new string[] { Games.GetGameShortNameByID(id) }), Localization.Translate("Looks like {0} is not in the default locations to search.     <------  {1}", new string[] { Games.GetGameShortNameByID(id), checkedPaths }), null, 0, 0, false, null);

            }
            catch (Exception)
            {
            }

            return false;
        }

        public static bool SetStandardOptionsIfNone(int game_id)
        {
            try
            {
                // Writes a default options file, sized to the primary screen, only when none
                // exists, so the user's own settings are never replaced. It returns true in both
                // cases and false if writing fails, for example when the folder is missing.
                string clientSettingsDir = Path.Combine(Games.GetInstallFolderByID(game_id), @"client/NCTWWfIFIMsLWfAfEo==", @"Ini/OptionData.dat");

                if (!File.Exists(clientSettingsDir))
                {
                    StreamWriter sw = new StreamWriter(clientSettingsDir);
                    sw.WriteLine("[/Script/PatriotGame.POptionUserSettings]\r\nResolutionSizeX=" + System.Windows.SystemParameters.PrimaryScreenWidth + "\r\nResolutionSizeY=" + System.Windows.SystemParameters.PrimaryScreenHeight + "\r\nFrame=60\r\nViewDistance=3\r\nViewDistanceShow=False");
                    sw.Close();
                }

                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        public static bool SetPing(int game_id, int ping)
        {
            try
            {
                // The second value written is a fixed base plus the whole hours elapsed since a
                // fixed moment, so it grows by one each hour.
                int thresholdHours = 736895 + (int)DateTime.Now.Subtract(new DateTime(2017, 5, 20, 20, 0, 0)).TotalHours;
                string pingDir = Path.Combine(Games.GetInstallFolderByID(game_id), @"client/NCTWWfIFIMsLWfAfEo==", @"Ini/Ping.dat");
                StreamWriter swZ = new StreamWriter(pingDir);
                // The ping is scaled by 0.7 and truncated, so 100 is written as 70 and 45 as 31.
                // The file is overwritten on every call.
                swZ.WriteLine("[Ping]\r\nResolutionSizeX=" + ((int)(ping * 0.7)).ToString() + "\r\nResolutionSizeY=" + thresholdHours.ToString() + "\r\nFrame=60\r\nViewDistance=");
                swZ.Close();

                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        public static void SetLastUpdatedTimeToNow(int id)
        {
            // Stores Utility.DateNow() as a string under the game's lastupdated key.
            Config.Set("game_path_" + id + "_lastupdated", System.Convert.ToString(Utility.DateNow()), String.Empty);
        }

        /// <summary>
        /// Removes only the installed-path key and related UI; no game files are deleted here.
        /// After this, IsInstalledByID returns false and GetInstalledGames skips the game, while
        /// GetInstallFolderByID still falls back to the last install path if one exists.
        /// </summary>
        public static void Uninstall(int game_id)
        {
            if (Config.IsSet("game_path_" + game_id + "_installedpath"))
            {
                Config.Unset("game_path_" + game_id + "_installedpath");
            }
            if (Tray.IsMenu("shortcut" + game_id))
            {
                Tray.RemoveGameFromTrayMenu(game_id);
            }
            // The hub's main button and any auth window are updated only when they are showing
            // this same game.
            if (quameLia.IsHub() && quameLia.GetHub().CurrentGame == game_id)
            {
                quameLia.GetHub().UpdateMainButtonUI(game_id, false);
            }
            if (quameLia.IsAuthWindow() && quameLia.GetAuthWindow().GameID() == game_id)
            {
                quameLia.GetAuthWindow().Close();
            }
        }
    }
}
