namespace Play {
public static partial class quameLia {
    public static class States {
        public const int LOGGED_IN = 1;
        public const int READY = 2;
    }

    public static bool Updating = false;
    public static bool HubInitialized = false;

    // Starts play.exe anew and ends this process; the mutex is let go first so the new one
    // becomes the first instance.
    public static void Restart() {
        SingleInstance.Release();
        System.Diagnostics.Process.Start(System.Reflection.Assembly.GetExecutingAssembly().Location);
        Close();
    }

    private static void OnInstallStarted(object Source) { }
    private static void OnInitialized(object Source) { }
    private static void OnErrored(object Source) { }
    private static void OnExtractionStarted(object Source) { }
    private static void OnDownloadStep(object Source, float Progress) { }
    private static void OnDownloadProgress(object Source, float Progress) { }
    private static void OnDownloadCompleted(object Source) { }
    private static void OnOverallProgress(object Source, float Progress) { }
    private static void OnExtractProgress(object Source, float Progress) { }
    private static void OnRetryRequested(object Source, string Text) { }
    private static void OnCompleted(object Source) { }
    private static void OnAborting(object Source, string Text) { }
    private static void OnSpeedChanged(object Source, float Progress, long Speed) { }
    private static void OnEnded(object Source) { SetInstalling(-1); }
}
}
