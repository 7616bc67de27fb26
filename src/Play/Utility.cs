namespace Play
{
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;

    public static class Utility
    {
        // Extraction runs in this process (GameFile.Extract): each open archive is listed here by
        // its game, and "killing the zip processes" closes them, which ends that extraction.
        private static readonly Dictionary<IDisposable, int> ZipWork = new Dictionary<IDisposable, int>();

        /// <summary>
        /// Reads a leading integer. "  42abc" gives 42 and "-7" gives -7. Null, "abc" and a number
        /// beyond Int32 such as "99999999999" give 0.
        /// </summary>
        public static int Intval(string s)
        {
            Match m = Regex.Match(s ?? string.Empty, @"^\s*[+-]?\d+");
            int value;
            if (m.Success && int.TryParse(m.Value, out value))
                return value;
            return 0;
        }

        public static int DateNow()
        {
            return (int)ToUnixTimestamp(DateTime.UtcNow);
        }

        public static long ToUnixTimestamp(DateTime date)
        {
            // A Local or Unspecified date is converted to UTC first. Fractions of a second are cut
            // off, so 1970-01-01 00:01:30.9 UTC gives 90.
            return (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public static string GetAppDataDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Config.AppDataFolder);
        }

        public static string GetTempDirectory()
        {
            return Path.Combine(Path.GetTempPath(), Config.TempFolder);
        }

        public static string GetRootDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static bool IsOrCreateDirectory(string path)
        {
            // Any failure, such as an invalid path or denied access, gives false instead of
            // throwing. CreateDirectory also makes missing parent folders.
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static bool IsWinXPKernel()
        {
            // Major version 5 covers the whole NT 5.x line: Windows 2000, XP and Server 2003.
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5;
        }

        public static string GetSoftwareRegistryKey()
        {
            // A full key name, "HKEY_CURRENT_USER\Software\" followed by the configured key, not
            // an opened key.
            return Path.Combine(Registry.CurrentUser.Name, "Software", Config.PathRegistryKey);
        }

        public static string GetStartupDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Startup);
        }

        /// <summary>
        /// Writes a shell link: mode 1 on the desktop, 2 in the given start menu folder, 3 in the
        /// start-up folder. Where the shell's link object does not exist nothing is written.
        /// </summary>
        public static bool CreateShortcut(string name, string description, string folder, int mode, string target, string arguments)
        {
            try
            {
                // Any mode other than 1 or 3 uses folder. A null folder throws on Length, which
                // ends in false.
                string dir = mode == 1 ? Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)
                           : mode == 3 ? GetStartupDirectory() : folder;
                // The shell object is bound late, so a system without it gives false rather than a
                // load error.
                Type shellType = Type.GetTypeFromProgID("WScript.Shell");
                if (shellType == null || dir.Length == 0 || !IsOrCreateDirectory(dir))
                    return false;
                dynamic shell = Activator.CreateInstance(shellType);
                dynamic link = shell.CreateShortcut(Path.Combine(dir, name + ".lnk"));
                link.TargetPath = target;
                link.Arguments = arguments;
                link.Description = description;
                link.WorkingDirectory = Path.GetDirectoryName(target);
                link.Save();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static string RemoveIllegalWin32Characters(string name)
        {
            // "a:b?.txt" becomes "ab.txt". A null name throws.
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c.ToString(), string.Empty);
            return name;
        }

        /// <summary>
        /// An uninstall entry for the game whose command runs play.exe with PlayUninstall=id, which
        /// LauncherApp.HandleLaunchArguments handles. Where there is no registry nothing is written.
        /// </summary>
        public static bool CreateUninstaller(int id, string path, long size = 0)
        {
            try
            {
                // One key per game, named by the configured key and the id. CreateSubKey opens an
                // existing key, so a reinstall overwrites its values.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\" + Config.PathRegistryKey + "_" + id))
                {
                    key.SetValue("DisplayName", Games.GetGameNameByID(id));
                    key.SetValue("Publisher", Games.GetPublisherByID(id));
                    key.SetValue("InstallLocation", path);
                    key.SetValue("DisplayIcon", Path.Combine(path, Games.GetPlayFileByID(id)));
                    // The executable path is quoted so that a folder with spaces still runs.
                    key.SetValue("UninstallString", "\"" + Path.Combine(GetRootDirectory(), "play.exe") + "\" PlayUninstall=" + id);
                    key.SetValue("NoModify", 1, RegistryValueKind.DWord);
                    key.SetValue("NoRepair", 1, RegistryValueKind.DWord);
                    // EstimatedSize is in KB, so 5242880 bytes are stored as 5120. A size of 0 or
                    // less leaves the value out.
                    if (size > 0)
                        key.SetValue("EstimatedSize", (int)(size / 1024), RegistryValueKind.DWord);
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public static void AddZipWork(int id, IDisposable work)
        {
            lock (ZipWork) ZipWork[work] = id;
        }

        public static void RemoveZipWork(IDisposable work)
        {
            lock (ZipWork) ZipWork.Remove(work);
        }

        public static void KillZipProcesses()
        {
            KillZipProcessesBySync(-1);
        }

        /// <summary>Ends the extraction of one game, or of every game for -1.</summary>
        public static void KillZipProcessesBySync(int id)
        {
            List<IDisposable> works = new List<IDisposable>();
            lock (ZipWork)
            {
                foreach (KeyValuePair<IDisposable, int> item in ZipWork)
                    if (id == -1 || item.Value == id)
                        works.Add(item.Key);
                foreach (IDisposable work in works)
                    ZipWork.Remove(work);
            }
            // Closing happens outside the lock, so a slow close does not hold up threads adding or
            // removing work.
            foreach (IDisposable work in works)
                work.Dispose();
        }

        public static string UserAgent()
        {
            return "play/" + Config.ClientVersion + " (" + Environment.OSVersion.VersionString + ")";
        }

        public static class JSON
        {
            /// <summary>Nested objects and arrays stay JObject / JArray, read with dynamic.</summary>
            public static Dictionary<string, object> Deserialize(string json)
            {
                // Invalid JSON throws, and the text "null" gives null.
                return JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            }
        }
    }
}
