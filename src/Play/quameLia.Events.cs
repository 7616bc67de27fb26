namespace Play {
public static partial class quameLia {
    public static class States {
        public const int LOGIN = 1;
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

    // The handlers Install registers. They run where the downloader raises its events; the hub is
    // reached on the UI thread, and only while it is open.
    private static void OnInstallStarted(object Source) {
        ShowInstallButton(Source, true);
        ShowProgress(Source, 0, Localization.Translate("Checking files", null));
    }
    private static void OnInitialized(object Source) {
        ShowProgress(Source, ((GameDownloader)Source).GetOverallPercent(), Localization.Translate("Downloading", null));
    }
    private static void OnErrored(object Source) {
        ShowProgress(Source, ((GameDownloader)Source).GetDownloadPercent(), Localization.Translate("Download stalled", null));
    }
    // Raised when bytes flow again after a stall.
    private static void OnDownloadResumed(object Source) {
        ShowProgress(Source, ((GameDownloader)Source).GetDownloadPercent(), Localization.Translate("Downloading", null));
    }
    private static void OnDownloadStep(object Source, float Progress) {
        ShowProgress(Source, Progress, Localization.Translate("Downloading", null));
    }
    // DownloadStep carries the same percent, and only when it changes.
    private static void OnDownloadProgress(object Source, float Progress) { }
    private static void OnDownloadCompleted(object Source) {
        ShowProgress(Source, ((GameDownloader)Source).GetOverallPercent(), Localization.Translate("Extracting", null));
    }
    private static void OnOverallProgress(object Source, float Progress) {
        ShowProgress(Source, Progress, Localization.Translate("Installing", null));
    }
    private static void OnExtractProgress(object Source, float Progress) {
        ShowProgress(Source, Progress, Localization.Translate("Extracting", null));
    }
    private static void OnRetryRequested(object Source, string Text) {
        ShowProgress(Source, ((GameDownloader)Source).GetOverallPercent(), Text.Length > 0 ? Text : Localization.Translate("Some files failed, install again to retry", null));
    }
    // Completed follows RetryRequested too; the hub learns the end from OnEnded.
    private static void OnCompleted(object Source) { }
    private static void OnAborting(object Source, string Text) {
        ShowProgress(Source, ((GameDownloader)Source).GetOverallPercent(), Text);
    }
    private static void OnSpeedChanged(object Source, float Progress, long Speed) {
        ShowProgress(Source, Progress, Localization.Translate("Downloading", null) + " " + (Speed / 1024) + " KB/s");
    }
    private static void OnEnded(object Source) {
        SetInstalling(-1);
        ShowInstallButton(Source, false);
    }

    private static void ShowInstallButton(object Source, bool installing) {
        int id = ((GameDownloader)Source).GetGameId();
        Invoke(() => {
            if (IsHub()) GetHub().UpdateMainButtonUI(id, installing);
        });
    }
    private static void ShowProgress(object Source, float percent, string text) {
        int id = ((GameDownloader)Source).GetGameId();
        Invoke(() => {
            if (IsHub() && GetHub().CurrentGame == id) GetHub().ShowProgress(percent, text);
        });
    }
}
}
