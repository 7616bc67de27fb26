using System.IO.Compression;
using System.Text;
using Play;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, and these share static state such as
/// quameLia.Data and the game registry.
/// </summary>
[Collection("state")]
public class GameFileTests
{
    /// <summary>
    /// Small enough for an int, so the (int)T comparisons with the downloader's recorded timestamps
    /// hold exactly.
    /// </summary>
    private const long T = 1600000000;

    /// <summary>
    /// Builds a file entry the way a listing would hand it over, already marked for download.
    /// </summary>
    private static GameFile Listed(int id, string folder, string path, long time, long size)
    {
        var file = new GameFile();
        file.SetGameID(id);
        file.SetWorkingPath(folder);
        file.SetTime(time);
        file.SetSize(size);
        file.SetPath(path);
        file.SetDownload(true);
        return file;
    }

    private static byte[] Zip(params (string name, string text)[] entries)
    {
        var buffer = new MemoryStream();
        // leaveOpen keeps the buffer readable after the archive is disposed, and disposing is what
        // writes the central directory, so ToArray must come after this block.
        using (var archive = new ZipArchive(buffer, ZipArchiveMode.Create, true))
            foreach (var (name, text) in entries)
                using (var writer = new StreamWriter(archive.CreateEntry(name).Open()))
                    writer.Write(text);
        return buffer.ToArray();
    }

    /// <summary>
    /// Matches on the URL's absolute path only, so keys carry the "/files/" prefix of AppDataURL;
    /// any other path gets a 404 with an empty body.
    /// </summary>
    private static LoopbackHttp Serve(Dictionary<string, byte[]> files)
    {
        return new LoopbackHttp((req, body) =>
            files.TryGetValue(req.Url.AbsolutePath, out var bytes) ? (200, bytes) : (404, new byte[0]));
    }

    [Fact]
    public void A_plain_file_is_downloaded_then_put_in_place_with_its_listed_time()
    {
        const int id = 4201;
        string folder = InstallSetup.Folder("plain");
        byte[] content = Encoding.UTF8.GetBytes("game data");
        using var server = Serve(new() { ["/files/bin/play.bin"] = content });
        try
        {
            InstallSetup.Register(id);
            InstallSetup.SetFiles(id, new[] { InstallSetup.Entry("bin/play.bin", T, content.Length) });
            // The trailing slash matters, since the listed path is appended to this base.
            quameLia.Data["AppDataURL"] = server.Url + "files/";
            var d = new GameDownloader(id);
            GameFile file = Listed(id, folder, "bin/play.bin", T, content.Length);

            file.Download(d);
            Assert.True(file.IsDownloaded());
            Assert.Equal(content.Length, d.BytesCompleted);
            Assert.Equal(content.Length, d.BytesTransferred);
            // Download alone leaves nothing at the listed path; the file only appears once Extract
            // runs.
            Assert.False(File.Exists(file.GetPath()));

            Assert.True(file.Extract());
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(folder, "bin", "play.bin")));
            // Extract also stamps the listed time, which is why the placed file counts as up to
            // date.
            Assert.True(file.IsUpToDate(-1));
            Assert.Equal((int)T, d.GetFileTimestamp("bin/play.bin"));
        }
        finally { InstallSetup.Forget(id); }
    }

    [Fact]
    public void A_container_is_unpacked_into_its_children_each_with_its_own_listed_time()
    {
        const int id = 4202;
        string folder = InstallSetup.Folder("container");
        // Children name their container by the entry's last argument ("3"), and the container
        // itself sits in the second list.
        byte[] archive = Zip(("client/a.pak", "aaaa"), ("client/sub/b.pak", "bb"));
        using var server = Serve(new() { ["/files/install/data.3"] = archive });
        try
        {
            InstallSetup.Register(id);
            InstallSetup.SetFiles(id,
                new[] { InstallSetup.Entry("client/a.pak", T + 1, 4, "3"), InstallSetup.Entry("client/sub/b.pak", T + 2, 2, "3") },
                new[] { InstallSetup.Entry("install/data.3", T, archive.Length) });
            quameLia.Data["AppDataURL"] = server.Url + "files/";
            var d = new GameDownloader(id);
            GameFile container = Listed(id, folder, "install/data.3", T, archive.Length);

            container.Download(d);
            Assert.True(container.IsDownloaded());
            Assert.True(container.Extract());

            Assert.Equal("aaaa", File.ReadAllText(Path.Combine(folder, "client", "a.pak")));
            Assert.Equal("bb", File.ReadAllText(Path.Combine(folder, "client", "sub", "b.pak")));
            // The container is removed once its children are written.
            Assert.False(File.Exists(Path.Combine(folder, "install", "data.3")));
            Assert.True(Listed(id, folder, "client/sub/b.pak", T + 2, 2).IsUpToDate(-1));
            Assert.Equal((int)T + 1, d.GetFileTimestamp("client/a.pak"));
            Assert.Equal((int)T + 2, d.GetFileTimestamp("client/sub/b.pak"));
        }
        finally { InstallSetup.Forget(id); }
    }

    [Fact]
    public void A_download_fails_on_a_server_error_and_stops_on_an_abort_request()
    {
        const int id = 4203;
        string folder = InstallSetup.Folder("fail");
        using var server = Serve(new() { ["/files/ok.bin"] = new byte[100000] });
        try
        {
            InstallSetup.Register(id);
            quameLia.Data["AppDataURL"] = server.Url + "files/";
            var d = new GameDownloader(id);

            // No route serves this path, so the 404 leaves it undownloaded and Extract refuses it.
            GameFile missing = Listed(id, folder, "missing.bin", T, 10);
            missing.Download(d);
            Assert.False(missing.IsDownloaded());
            Assert.False(missing.Extract());

            // An abort made before the call stops the next download without counting any bytes.
            d.Abort("stop", false);
            GameFile aborted = Listed(id, folder, "ok.bin", T, 100000);
            aborted.Download(d);
            Assert.False(aborted.IsDownloaded());
            Assert.Equal(0, d.BytesCompleted);
        }
        finally { InstallSetup.Forget(id); }
    }
}
