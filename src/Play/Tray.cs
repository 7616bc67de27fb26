namespace Play
{
    public static class Tray
    {
        public static void OnInstall(int id) { throw new System.NotImplementedException(); }
        public static void OnDownloadProgress(int id, float percent) { throw new System.NotImplementedException(); }
        public static void OnExtractProgress(int id, float percent) { throw new System.NotImplementedException(); }
        public static void OnComplete(int id) { throw new System.NotImplementedException(); }
        public static void OnAbortFinalized(int id) { throw new System.NotImplementedException(); }
        public static bool IsMenu(string name) { throw new System.NotImplementedException(); }
        public static void RemoveGameFromTrayMenu(int id) { throw new System.NotImplementedException(); }
        public static void UnregisterTrayIcon() { throw new System.NotImplementedException(); }
    }
}
