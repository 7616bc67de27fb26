using System.Text;
using Newtonsoft.Json;
using Play;
using Xunit;

/// <summary>A registered game with a file list, as the login answer and the API leave them.</summary>
internal static class InstallSetup
{
    /// <summary>
    /// File times in the list are Unix seconds counted from this moment.
    /// </summary>
    public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static void Register(int id)
    {
        Games.AddGame(id, "", "", "", "", "game" + id, "G" + id, "Game " + id, "", "", "", "", "1", "play.bin", "", "1", "0", "0");
    }

    public static void Forget(int id)
    {
        // Clears what Register, SetFiles and the tests leave in static state, including this
        // game's game_path_ settings.
        Games._games.Remove(id);
        Games.GameStates.Remove(id);
        if (Games.nFirstGame == id) Games.nFirstGame = 0;
        quameLia.Data.Remove("GameFiles");
        quameLia.Data.Remove("AppDataURL");
        foreach (string key in Config.Data.Keys.Where(k => k == "api_url" || k.StartsWith("game_path_" + id + "_")).ToList())
            Config.Data.Remove(key);
    }

    public static object Entry(string path, long time, long size, string parent = "0")
    {
        return new { path, hash = 0, time, size, parent };
    }

    /// <summary>The API answer for api/game/id.</summary>
    public static string Answer(int id, object[] files, object[] installFiles = null)
    {
        var answer = new Dictionary<string, object> { ["success"] = true };
        // The files are keyed by the game id as text, with an empty install_files list unless one
        // is given.
        answer[id.ToString()] = new { files, install_files = installFiles ?? new object[0] };
        return JsonConvert.SerializeObject(answer);
    }

    public static void SetFiles(int id, object[] files, object[] installFiles = null)
    {
        quameLia.Data.Remove("GameFiles");
        quameLia.Data["GameFiles"] = Utility.JSON.Deserialize(Answer(id, files, installFiles));
    }

    public static string Folder(string name)
    {
        // A GUID in the name keeps repeated or parallel runs apart.
        string dir = Path.Combine(TestSupport.Root, name + "-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static void Put(string path, string text, long time)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        // The write time is set to the entry's time, so a file put with the listed time and size
        // counts as up to date.
        File.SetLastWriteTimeUtc(path, Epoch.AddSeconds(time));
    }
}

[Collection("state")]
public class DownloaderTests
{
    /// <summary>
    /// A fixed time stamp, so file times and list times match exactly.
    /// </summary>
    private const long T = 1600000000;

    private static ManualResetEventSlim Ended(GameDownloader d)
    {
        var ended = new ManualResetEventSlim();
        // Registered before the start, so an end raised at once is not missed.
        d.AddEnded(s => ended.Set());
        return ended;
    }

    [Fact]
    public void Install_of_files_already_there_marks_the_game_installed_and_downloads_nothing()
    {
        const int id = 4101;
        string folder = InstallSetup.Folder("install");
        InstallSetup.Put(Path.Combine(folder, "play.bin"), "12345", T);
        InstallSetup.Put(Path.Combine(folder, "data", "a.dat"), "abc", T + 1);
        string answer = InstallSetup.Answer(id, new[] { InstallSetup.Entry("play.bin", T, 5), InstallSetup.Entry("data/a.dat", T + 1, 3) });
        // Only the file list is served. Any download request would get a 404 and show up in
        // Requests.
        using var server = new LoopbackHttp((req, body) => req.Url.AbsolutePath == "/api/game/" + id ? (200, Encoding.UTF8.GetBytes(answer)) : (404, new byte[0]));
        try
        {
            InstallSetup.Register(id);
            Config.Set("api_url", server.Url);
            quameLia.Data["AppDataURL"] = server.Url + "files/";
            var d = new GameDownloader(id);
            var ended = Ended(d);
            var scanned = new ManualResetEventSlim();
            bool installed = false;
            d.AddInstalled(s => installed = true);
            d.AddScanCompleted(s => scanned.Set());

            Assert.True(d.StartInstall(folder));

            Assert.True(ended.Wait(10000) && scanned.Wait(10000));
            Assert.True(installed);
            // Both files matched in size and time, so the file list was the only request.
            Assert.Equal(new[] { "GET /api/game/" + id }, server.Requests);
            Assert.True(Games.IsInstalledByID(id));
            Assert.Equal(folder, Games.GetInstallFolderByID(id));
            var recorded = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(Path.Combine(folder, "Game.Files")));
            // Game.Files maps each path to its time in Unix seconds.
            Assert.Equal((int)T + 1, recorded["data/a.dat"]);
        }
        finally { InstallSetup.Forget(id); }
    }

    [Fact]
    public void A_network_error_aborts_the_scan_and_the_install_ends_without_marking_the_game_installed()
    {
        const int id = 4102;
        string folder = InstallSetup.Folder("neterr");
        InstallSetup.Put(Path.Combine(folder, "play.bin"), "x", T);
        try
        {
            InstallSetup.Register(id);
            // Nothing listens on a free port, so the request is refused and the scan aborts.
            Config.Set("api_url", "http://127.0.0.1:" + TestSupport.FreePort() + "/");
            var d = new GameDownloader(id);
            var ended = Ended(d);
            var aborting = new ManualResetEventSlim();
            bool installed = false;
            d.AddAborting((s, reason) => aborting.Set());
            d.AddInstalled(s => installed = true);

            Assert.True(d.StartInstall(folder));

            Assert.True(aborting.Wait(10000) && ended.Wait(10000));
            Assert.Equal("Network error", d.GetAbortReason());
            Assert.False(installed);
            Assert.False(Games.IsInstalledByID(id));
            // An aborted install leaves the files already in the folder.
            Assert.True(File.Exists(Path.Combine(folder, "play.bin")));
        }
        finally { InstallSetup.Forget(id); }
    }

    [Fact]
    public void Abort_and_pause_keep_the_first_reason_and_close_only_this_games_extraction()
    {
        var d = new GameDownloader(4103);
        var mine = new MemoryStream();
        var other = new MemoryStream();
        Utility.AddZipWork(4103, mine);
        Utility.AddZipWork(4104, other);
        try
        {
            // An empty reason does not request an abort.
            d.Abort("", false);
            Assert.False(d.IsAbortRequested());
            Assert.True(d.Abort("first", true));
            Assert.False(d.Abort("second", false));
            Assert.Equal("first", d.GetAbortReason());
            // Only the archive listed for 4103 is closed, and a disposed MemoryStream can no
            // longer be read. It also left the list, so only the other one is removed afterwards.
            Assert.False(mine.CanRead);
            Assert.True(other.CanRead);

            Assert.True(d.Pause("one"));
            Assert.False(d.Pause("two"));
            Assert.Equal("one", d.GetPauseReason());
        }
        finally { Utility.RemoveZipWork(other); }
    }

    [Fact]
    public void An_update_removes_dropped_files_but_spares_changed_ones_and_paths_outside()
    {
        const int id = 4105;
        string parent = InstallSetup.Folder("update");
        string folder = Path.Combine(parent, "game");
        InstallSetup.Put(Path.Combine(folder, "keep.txt"), "keep", T);
        InstallSetup.Put(Path.Combine(folder, "old.txt"), "old", T);
        InstallSetup.Put(Path.Combine(folder, "changed.txt"), "mine", T + 50);
        InstallSetup.Put(Path.Combine(parent, "outside.txt"), "out", T);
        // changed.txt was recorded at T but now has T + 50, so it counts as changed.
        // "../outside.txt" leads out of the game folder.
        var recorded = new Dictionary<string, int> { ["keep.txt"] = (int)T, ["old.txt"] = (int)T, ["changed.txt"] = (int)T, ["../outside.txt"] = (int)T };
        File.WriteAllText(Path.Combine(folder, "Game.Files"), JsonConvert.SerializeObject(recorded));
        string answer = InstallSetup.Answer(id, new[] { InstallSetup.Entry("keep.txt", T, 4) });
        using var server = new LoopbackHttp((req, body) => (200, Encoding.UTF8.GetBytes(answer)));
        try
        {
            InstallSetup.Register(id);
            Config.Set("api_url", server.Url);
            Config.Set("game_path_" + id + "_installedpath", folder);
            var d = new GameDownloader(id);
            var ended = Ended(d);

            Assert.True(d.StartUpdate());

            Assert.True(ended.Wait(10000));
            // old.txt was recorded, unchanged and dropped from the list, so it is the only file
            // deleted.
            Assert.False(File.Exists(Path.Combine(folder, "old.txt")));
            Assert.True(File.Exists(Path.Combine(folder, "keep.txt")));
            Assert.True(File.Exists(Path.Combine(folder, "changed.txt")));
            Assert.True(File.Exists(Path.Combine(parent, "outside.txt")));
        }
        finally { InstallSetup.Forget(id); }
    }
}
