using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using Newtonsoft.Json.Linq;
using Play;

/// <summary>
/// One entry of a game's file list: a plain file, or a container "install file" (an archive whose
/// children are listed with its extension as their "parent").
/// </summary>
public sealed class GameFile
{
    private int m_GameID;
    private string m_WorkingPath = String.Empty;
    private int m_Hash;
    private long m_Time;
    private long m_Size;
    private bool m_bDownload;
    private string m_Path = String.Empty;
    private bool m_bDownloaded;
    private GameDownloader m_Downloader;

    public void SetGameID(int id) { m_GameID = id; }
    public void SetWorkingPath(string path) { m_WorkingPath = path; }
    public void SetHash(int hash) { m_Hash = hash; }
    public void SetTime(long time) { m_Time = time; }
    public void SetSize(long size) { m_Size = size; }
    public void SetDownload(bool download) { m_bDownload = download; }
    public void SetPath(string path) { m_Path = path; }

    /// <summary>
    /// The listed path itself, so it meets the keys Games.ListFiles and Game.Files use.
    /// </summary>
    public string GetFormatedPath() { return m_Path; }
    public string GetName() { return m_Path; }
    public string GetPath() { return Path.Combine(m_WorkingPath, LocalPath(m_Path)); }
    public long GetSize() { return m_Size; }
    public int GetDate() { return (int)m_Time; }
    public bool GetDownload() { return m_bDownload; }
    public bool GetDone() { return m_bDownload; }
    /// <summary>
    /// Files are served as listed, so the download is the listed size.
    /// </summary>
    public long DownloadSize() { return m_Size; }

    /// <summary>
    /// Up to date when the local file has the listed size and its recorded timestamp (or, with
    /// none recorded (-1), its last write time) equals the listed time.
    /// </summary>
    public bool IsUpToDate(int recorded)
    {
        FileInfo info = new FileInfo(GetPath());
        if (!info.Exists || info.Length != m_Size)
            return false;

        long time = recorded != -1 ? recorded : Utility.ToUnixTimestamp(info.LastWriteTimeUtc);
        return time == m_Time;
    }

    private static string LocalPath(string path)
    {
        return path.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
    }

    private string GetTempPath()
    {
        return Path.Combine(Utility.GetTempDirectory(), "quameLia_update" + m_GameID, LocalPath(m_Path));
    }

    /// <summary>
    /// Fetches base URL + listed path into the game's temp folder. Every block read is added to the
    /// downloader's byte counters; an abort request stops the transfer and leaves the file
    /// not downloaded.
    /// </summary>
    public void Download(GameDownloader downloader)
    {
        m_Downloader = downloader;
        m_bDownloaded = false;
        try
        {
            string tmp = GetTempPath();
            Directory.CreateDirectory(Path.GetDirectoryName(tmp));

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Games.GetAppDataURL() + m_Path);
            request.UserAgent = Utility.UserAgent();
            request.Proxy = null;
            using (WebResponse response = request.GetResponse())
            using (Stream input = response.GetResponseStream())
            using (FileStream output = File.Create(tmp))
            {
                byte[] buffer = new byte[65536];
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (downloader.IsAbortRequested())
                        return;
                    output.Write(buffer, 0, read);
                    downloader.BytesTransferred += read;
                    downloader.BytesCompleted += read;
                }
            }
            m_bDownloaded = true;
        }
        catch (Exception)
        {
        }
    }

    public bool IsDownloaded() { return m_bDownloaded; }

    /// <summary>
    /// A container is unpacked into the working path, each entry getting the listed time of the
    /// child of that path (else the container's); a plain file is copied to its place. The open
    /// archive or stream is registered as zip work, so Abort/Pause close it and the extract fails.
    /// </summary>
    public bool Extract()
    {
        try
        {
            string key = IsInstallFile() ? Path.GetExtension(m_Path).Replace(".", String.Empty) : null;
            if (key == null)
            {
                using (FileStream input = File.OpenRead(GetTempPath()))
                {
                    Utility.AddZipWork(m_GameID, input);
                    try
                    {
                        Write(input, GetPath(), m_Time);
                    }
                    finally
                    {
                        Utility.RemoveZipWork(input);
                    }
                }
                Report(1, 1, GetName(), GetDate());
                return true;
            }

            Dictionary<string, long> times = new Dictionary<string, long>();
            foreach (JToken file in Games.GetUpdateFilesByID(m_GameID))
                if ((string)file["parent"] == key)
                    times[(string)file["path"]] = (long)file["time"];

            using (ZipArchive archive = ZipFile.OpenRead(GetTempPath()))
            {
                Utility.AddZipWork(m_GameID, archive);
                try
                {
                    int count = archive.Entries.Count;
                    int done = 0;
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        done++;
                        string target = Path.Combine(m_WorkingPath, LocalPath(entry.FullName));
                        if (entry.FullName.EndsWith("/"))
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        long time = times.ContainsKey(entry.FullName) ? times[entry.FullName] : m_Time;
                        using (Stream input = entry.Open())
                            Write(input, target, time);
                        Report(done, count, entry.FullName, (int)time);
                    }
                }
                finally
                {
                    Utility.RemoveZipWork(archive);
                }
            }
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }

    private bool IsInstallFile()
    {
        foreach (JToken file in Games.GetInstallFilesByID(m_GameID))
            if ((string)file["path"] == m_Path)
                return true;
        return false;
    }

    private static void Write(Stream input, string target, long time)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        using (FileStream output = File.Create(target))
            input.CopyTo(output);
        File.SetLastWriteTimeUtc(target, new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(time));
    }

    private void Report(int done, int count, string file, int date)
    {
        if (m_Downloader != null)
            m_Downloader.ReportFileProgress(done, count, file, m_Size, date);
    }
}
