public sealed class GameFile
{
    public void SetGameID(int id) { throw new System.NotImplementedException(); }
    public void SetWorkingPath(string path) { throw new System.NotImplementedException(); }
    public void SetHash(int hash) { throw new System.NotImplementedException(); }
    public void SetTime(long time) { throw new System.NotImplementedException(); }
    public void SetSize(long size) { throw new System.NotImplementedException(); }
    public void SetDownload(bool download) { throw new System.NotImplementedException(); }
    public void SetPath(string path) { throw new System.NotImplementedException(); }
    public string GetFormatedPath() { throw new System.NotImplementedException(); }
    public string GetName() { throw new System.NotImplementedException(); }
    public string GetPath() { throw new System.NotImplementedException(); }
    public long GetSize() { throw new System.NotImplementedException(); }
    public int GetDate() { throw new System.NotImplementedException(); }
    public bool GetDownload() { throw new System.NotImplementedException(); }
    public bool GetDone() { throw new System.NotImplementedException(); }
    public long DownloadSize() { throw new System.NotImplementedException(); }
    public bool IsUpToDate(int recorded) { throw new System.NotImplementedException(); }
    public void Download(GameDownloader downloader) { throw new System.NotImplementedException(); }
    public bool IsDownloaded() { throw new System.NotImplementedException(); }
    public bool Extract() { throw new System.NotImplementedException(); }
}
