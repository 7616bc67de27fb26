using System.Reflection;
using Play;
using Xunit;

[Collection("state")]
public class GamesTests
{
    private const long T = 1600000000;
    /// <summary>
    /// Setting that the patch test turns on with "1" and removes again in finally, so other tests
    /// run with it unset.
    /// </summary>
    private const string PatchSetting = "games.c0RxVaw030Ctpai8rKQmqg==";

    /// <summary>
    /// Reduces a listing to path -&gt; download flag so whole listings compare in one assert.
    /// </summary>
    private static Dictionary<string, bool> Flags(Dictionary<string, GameFile> files)
    {
        return files.ToDictionary(p => p.Key, p => p.Value.GetDownload());
    }

    [Fact]
    public void Install_listing_marks_stale_files_and_the_containers_of_stale_children()
    {
        const int id = 4301;
        string folder = InstallSetup.Folder("list-install");
        // Files on disk with matching time and size count as current; missing ones are stale.
        InstallSetup.Put(Path.Combine(folder, "play.bin"), "12345", T);
        InstallSetup.Put(Path.Combine(folder, "c", "y.dat"), "yy", T);
        try
        {
            InstallSetup.Register(id);
            InstallSetup.SetFiles(id,
                new[] {
                    InstallSetup.Entry("play.bin", T, 5), InstallSetup.Entry("new.bin", T, 7),
                    InstallSetup.Entry("c/x.dat", T, 3, "3"), InstallSetup.Entry("c/y.dat", T, 2, "4") },
                new[] { InstallSetup.Entry("data.3", T, 90), InstallSetup.Entry("data.4", T, 80) });
            var d = new GameDownloader(id);

            var files = Games.ListFiles(id, folder, true, d);

            // The missing child c/x.dat shows up only as its container data.3 being marked, and
            // the child itself is not listed. data.4 stays unmarked because its child y.dat is
            // present.
            Assert.Equal(new Dictionary<string, bool> {
                ["play.bin"] = false, ["new.bin"] = true, ["c/y.dat"] = false, ["data.3"] = true, ["data.4"] = false }, Flags(files));
            // An install listing records the on-disk time of a child it finds in place.
            Assert.Equal((int)T, d.GetFileTimestamp("c/y.dat"));
        }
        finally { InstallSetup.Forget(id); }
    }

    [Fact]
    public void Update_listing_trusts_recorded_times_over_the_files_and_lists_children_alone()
    {
        const int id = 4302;
        string folder = InstallSetup.Folder("list-update");
        // a.txt's newer file time is ignored, because its recorded time equals the listed one.
        // b.txt's recorded time lies 5 behind the listing, so it is marked even though the file
        // matches.
        InstallSetup.Put(Path.Combine(folder, "a.txt"), "aa", T + 9);
        InstallSetup.Put(Path.Combine(folder, "b.txt"), "bb", T);
        try
        {
            InstallSetup.Register(id);
            InstallSetup.SetFiles(id,
                new[] { InstallSetup.Entry("a.txt", T, 2), InstallSetup.Entry("b.txt", T, 2), InstallSetup.Entry("c/x.dat", T, 3, "3") },
                new[] { InstallSetup.Entry("data.3", T, 90) });
            var d = new GameDownloader(id);
            d.SetFileTimestamp("a.txt", (int)T);
            d.SetFileTimestamp("b.txt", (int)T - 5);

            var files = Games.ListFiles(id, folder, false, d);

            // An update lists the missing child itself rather than its container.
            Assert.Equal(new Dictionary<string, bool> { ["a.txt"] = false, ["b.txt"] = true, ["c/x.dat"] = true }, Flags(files));
        }
        finally { InstallSetup.Forget(id); }
    }

    [Fact]
    public void Patch_entries_come_first_and_replace_the_base_entries_they_patch()
    {
        const int id = 4303;
        string folder = InstallSetup.Folder("list-patch");
        try
        {
            InstallSetup.Register(id);
            // The patch list is added to the registered data after SetFiles, under the same game
            // id.
            InstallSetup.SetFiles(id, new[] { InstallSetup.Entry("a.txt", T, 2), InstallSetup.Entry("x.ini", T, 4), InstallSetup.Entry("z.txt", T, 2) });
            ((dynamic)quameLia.Data["GameFiles"])[id.ToString()]["fpspatch"] =
                Newtonsoft.Json.Linq.JArray.FromObject(new[] { InstallSetup.Entry("client/GHFFH/x.ini", T, 6) });
            Config.Default[PatchSetting] = "1";

            var paths = Games.GetUpdateFilesByID(id).Select(f => (string)f["path"]);
            var files = Games.ListFiles(id, folder, true);

            // The raw list holds the patch path twice, first and again in x.ini's place; the
            // listing keeps it once.
            Assert.Equal(new[] { "client/GHFFH/x.ini", "a.txt", "client/GHFFH/x.ini", "z.txt" }, paths);
            Assert.Equal(new[] { "client/GHFFH/x.ini", "a.txt", "z.txt" }, files.Keys);
            // An update lists the stale patched path once and goes on to the files after it.
            Assert.Equal(new[] { "client/GHFFH/x.ini", "a.txt", "z.txt" }, Games.ListFiles(id, folder, false).Keys);
        }
        finally
        {
            Config.Default.Remove(PatchSetting);
            InstallSetup.Forget(id);
        }
    }

    [Fact]
    public void Update_totals_are_the_ones_the_downloader_divides_by()
    {
        var files = new Dictionary<string, GameFile>();
        // c is listed but not marked, so it counts only towards the "all" totals.
        foreach (var (path, size, download) in new[] { ("a", 100L, true), ("b", 50L, true), ("c", 1000L, false) })
        {
            var file = new GameFile();
            file.SetPath(path);
            file.SetSize(size);
            file.SetDownload(download);
            files.Add(path, file);
        }

        var info = Games.GetUpdateInfoFromList(files);

        // 100 + 50 from the two marked files; all_original_bytes adds c's 1000 for 1150.
        Assert.Equal(150, info["download_bytes"]);
        Assert.Equal(2, info["download_files"]);
        Assert.Equal(3, info["all_files"]);
        Assert.Equal(1150, info["all_original_bytes"]);

        // The scan stores these totals; an update's percent is over the bytes to download, an
        // install's over all listed bytes.
        var d = new GameDownloader(4304);
        // These private field names must match GameDownloader's, or GetField returns null and the
        // test throws.
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        typeof(GameDownloader).GetField("m_vGameInfo", flags).SetValue(d, info);
        d.BytesCompleted = 75;
        // 75 of the 150 bytes to download is 50 percent.
        Assert.Equal(50f, d.GetDownloadPercent());
        typeof(GameDownloader).GetField("m_bInstalling", flags).SetValue(d, true);
        // 75 / 1150 * 100 ≈ 6.522, checked to three decimals.
        Assert.Equal(75f / 1150 * 100, d.GetDownloadPercent(), 3);
    }
}
