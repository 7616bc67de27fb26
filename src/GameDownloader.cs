/*
 * Runs one install or update of a single game, identified by an ID, in three background stages. A
 * scan worker loads the game's file list (from the API when needed) and compares it with the
 * install folder. It then either finishes at once or starts a download worker and an extract
 * worker that run side by side and hand finished files across through a locked list. Each worker
 * reports numeric message codes through ReportProgress, and the handlers turn them into the
 * subscribed events. Stage moves from 1 (scan) to 2 (downloading), 3 (download finished) and 4
 * (extract finished), and the extract loop and speed timer key off it. Abort and pause are
 * requests stored as non-empty reason strings that the workers and final handlers check, while
 * per-file timestamps persist in a Game.Files JSON map in the install folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Newtonsoft.Json;
using Play;

public sealed class GameDownloader
{
    public delegate void GameEventHandler(object Source);
    /// <summary>
    /// Progress is a download percent and Speed is bytes per second as computed by
    /// GetDownloadSpeed.
    /// </summary>
    public delegate void SpeedEventHandler(object Source, float Progress, long Speed);
    public delegate void TextEventHandler(object Source, string Text);
    public delegate void PercentEventHandler(object Source, float Progress);

    /// <summary>
    /// Key passed to every Games, Tray and Utility call and used to name the temp folder.
    /// </summary>
    private int m_GameID;

    /// <summary>
    /// Set by StartInstall; selects the install rules for byte counting, percent denominators and
    /// final bookkeeping.
    /// </summary>
    private bool m_bInstalling    = false;
    /// <summary>
    /// Set by StartUpdate; selects the update rules, including the OpenCount check and the removal
    /// of files dropped from the list.
    /// </summary>
    private bool m_bUpdating      = false;
    /// <summary>
    /// Set by the scan when flagged entries exist and main.js is absent, even if the update is then
    /// refused; it keeps scan completion from writing Game.Files.
    /// </summary>
    private bool m_bRequireUpdate = false;
    /// <summary>
    /// Set by ReportFileProgress; makes ExtractUpdateCompleted write Game.Files at the end of the
    /// run, aborted or not.
    /// </summary>
    private bool m_bFileReported  = false;

    /// <summary>
    /// Loaded only on updates; any value other than 0 makes the scan refuse the update with code
    /// 403.
    /// </summary>
    public int OpenCount;
    /// <summary>
    /// Shared across threads: the scan sets 1 and 2, the download worker sets 3 when its loop ends,
    /// and the extract worker sets 4.
    /// </summary>
    public int Stage;

    /// <summary>
    /// Folder the run works in; CleanUpFiles deletes it entirely when an abort asked for deletion.
    /// </summary>
    public String InstallFolder = String.Empty;

    /// <summary>
    /// Each event field below is changed only through its Add/Remove pair and is raised by testing
    /// it for null and invoking it directly.
    /// </summary>
    private GameEventHandler EH_onStarted;
    private GameEventHandler EH_onInstallStarted;
    private GameEventHandler EH_onUpdateStarted;
    private GameEventHandler EH_onActionBegun;
    private GameEventHandler EH_onFetchCompleted;
    private GameEventHandler EH_onScanCompleted;
    private GameEventHandler EH_onScanFailed;
    private GameEventHandler EH_onInstalled;
    private GameEventHandler EH_onInitialized;
    private PercentEventHandler EH_onDownloadProgress;
    private PercentEventHandler EH_onDownloadStep;
    private GameEventHandler EH_onDownloadCompleted;
    private PercentEventHandler EH_onOverallProgress;
    private PercentEventHandler EH_onExtractProgress;
    private GameEventHandler EH_onFinished;
    private TextEventHandler EH_onAborting;
    private TextEventHandler EH_onAborted;
    private TextEventHandler EH_onPausing;
    private GameEventHandler EH_onCompleted;
    private SpeedEventHandler EH_onSpeedChanged;
    private GameEventHandler EH_onErrored;
    private GameEventHandler EH_onDownloadResumed;
    private TextEventHandler EH_onRetryRequested;
    private TextEventHandler EH_onPaused;
    private GameEventHandler EH_onEnded;

    /// <summary>
    /// A fresh worker is created by each Start call and replaces the previous reference.
    /// </summary>
    public BackgroundWorker ScanWorker;
    public BackgroundWorker DownloadWorker;
    public BackgroundWorker ExtractWorker;

    /// <summary>
    /// Name-to-file map produced by Games.ListFiles during the scan; the download worker walks it
    /// later.
    /// </summary>
    private Dictionary<string, GameFile> m_vFile = new Dictionary<string, GameFile>();
    /// <summary>
    /// Hand-off queue: the download worker appends downloaded files and the extract worker removes
    /// them, both locking on the list.
    /// </summary>
    private List<GameFile> m_vDoneFile = new List<GameFile>();
    /// <summary>
    /// Files whose download or extraction failed; if any remain at the end, the run ends as retry
    /// or pause instead of success.
    /// </summary>
    private List<GameFile> m_vUpdateFile = new List<GameFile>();
    /// <summary>
    /// Integer percent last sent through DownloadStep, so that step events fire only when the
    /// whole-number percent changes.
    /// </summary>
    private int m_LastPercent;
    /// <summary>
    /// Numerator of GetDownloadPercent; the scan seeds it from files already present and sizes of
    /// unflagged entries.
    /// </summary>
    public float BytesCompleted;
    /// <summary>
    /// Running byte count that the speed timer differences each second and GetDownloadSpeed
    /// averages; nothing in this class writes it.
    /// </summary>
    public float BytesTransferred;
    /// <summary>
    /// Bytes moved during the most recent speed tick, returned by GetLastSpeed.
    /// </summary>
    private float m_nLastSpeed;
    /// <summary>
    /// Totals from Games.GetUpdateInfoFromList, read through GetUpdateSize; empty until the scan
    /// fills it, so lookups return 0 before then.
    /// </summary>
    private Dictionary<string, long> m_vGameInfo = new Dictionary<string, long>();
    /// <summary>
    /// Number of files the download worker queued for extraction, published once its loop ends.
    /// </summary>
    private int m_nDownloadedCount;
    /// <summary>
    /// Byte total behind the overall percent: the scan adds sizes of unflagged entries, and each
    /// successful extraction adds that file's size.
    /// </summary>
    public float PendingBytes;
    /// <summary>
    /// Largest single-tick speed seen in this run, persisted at the end when it beats the stored
    /// value.
    /// </summary>
    public float TopSpeed;

    /// <summary>
    /// A non-empty string means the request was made; nothing in this class sets either string back
    /// to empty.
    /// </summary>
    private string m_strAbortMessage = String.Empty;
    private string m_strPauseMessage = String.Empty;

    /// <summary>
    /// Both timers are created in StartTimers when the download begins and stopped by the first
    /// speed tick outside Stage 2.
    /// </summary>
    private DispatcherTimer m_pSpeedTimer;
    private DispatcherTimer m_pProgressTimer;

    /// <summary>
    /// BytesTransferred as of the previous speed tick.
    /// </summary>
    private float m_nOldLoadSize;
    /// <summary>
    /// Start point for the average speed; each zero-byte tick moves it forward by one so stalled
    /// seconds drop out of the average.
    /// </summary>
    private int m_nSpeedSec;
    /// <summary>
    /// Consecutive zero-byte speed ticks, held at 2 while a stall lasts.
    /// </summary>
    private int m_nStopCount;
    /// <summary>
    /// Overall percent returned by GetOverallPercent, recomputed from PendingBytes or from per-file
    /// progress.
    /// </summary>
    private float m_nProgress;
    /// <summary>
    /// Delete flag passed to Abort; when true, the final abort handling removes the whole install
    /// folder.
    /// </summary>
    private bool m_bAbortLauncher;
    /// <summary>
    /// File name to timestamp map, loaded from Game.Files on updates and written back by
    /// WriteGameFiles.
    /// </summary>
    private Dictionary<string, int> m_vFileTime = new Dictionary<string, int>();
    /// <summary>
    /// Dirty flag: set whenever SetFileTimestamp adds a name or changes a value, and tested by
    /// WriteGameFiles.
    /// </summary>
    private bool m_bUpdateWaiting;

    /// <summary>
    /// Nothing starts here; subscribe to events before calling StartInstall or StartUpdate so the
    /// early events are seen.
    /// </summary>
    public GameDownloader(int gid)
    {
        this.m_GameID = gid;
    }

    /// <summary>
    /// Adds without a lock: it combines into a snapshot, and CompareExchange stores the result only
    /// if the field still holds that snapshot. Otherwise it returns the newer value and the loop
    /// retries with it, so a concurrent add or remove is never lost.
    /// </summary>
    public void AddStarted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onStarted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onStarted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same retry loop with Delegate.Remove, which drops the last matching entry; removing a
    /// handler that is absent leaves the list unchanged, and removing the only one leaves null.
    /// </summary>
    public void RemoveStarted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onStarted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onStarted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same compare-and-swap pattern; InstallStarted is raised only by StartInstall, after Started.
    /// </summary>
    public void AddInstallStarted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onInstallStarted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onInstallStarted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveInstallStarted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onInstallStarted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onInstallStarted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; UpdateStarted is raised only by StartUpdate, after Started.
    /// </summary>
    public void AddUpdateStarted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onUpdateStarted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onUpdateStarted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveUpdateStarted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onUpdateStarted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onUpdateStarted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; ActionBegun is the last of the three start events and fires just before the
    /// scan worker starts.
    /// </summary>
    public void AddActionBegun(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onActionBegun;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onActionBegun, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveActionBegun(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onActionBegun;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onActionBegun, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; FetchCompleted fires on scan code 201, which is reported just before the
    /// fetched response is passed to Games.SetGameFilesWithResponse.
    /// </summary>
    public void AddFetchCompleted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onFetchCompleted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onFetchCompleted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveFetchCompleted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onFetchCompleted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onFetchCompleted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; ScanCompleted fires when the scan worker finishes, whatever code it reported.
    /// </summary>
    public void AddScanCompleted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onScanCompleted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onScanCompleted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveScanCompleted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onScanCompleted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onScanCompleted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; ScanFailed fires on code 403: failed fetch, update refused because the game is
    /// open, or abort before listing.
    /// </summary>
    public void AddScanFailed(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onScanFailed;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onScanFailed, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveScanFailed(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onScanFailed;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onScanFailed, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; Installed fires on code 203, when nothing needs downloading, for updates as
    /// well as installs.
    /// </summary>
    public void AddInstalled(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onInstalled;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onInstalled, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveInstalled(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onInstalled;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onInstalled, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; Initialized fires on code 200, just before the download workers start.
    /// </summary>
    public void AddInitialized(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onInitialized;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onInitialized, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveInitialized(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onInitialized;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onInitialized, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; DownloadProgress fires on every download code 200 (about every 50 ms) and on
    /// 202 with the value 100.
    /// </summary>
    public void AddDownloadProgress(PercentEventHandler pHandler)
    {
        PercentEventHandler pOldHandler;
        PercentEventHandler pCurrentHandler = EH_onDownloadProgress;
        do
        {
            pOldHandler = pCurrentHandler;
            PercentEventHandler pNewHandler = (PercentEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onDownloadProgress, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveDownloadProgress(PercentEventHandler pHandler)
    {
        PercentEventHandler pOldHandler;
        PercentEventHandler pCurrentHandler = EH_onDownloadProgress;
        do
        {
            pOldHandler = pCurrentHandler;
            PercentEventHandler pNewHandler = (PercentEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onDownloadProgress, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; DownloadStep is the throttled form of DownloadProgress.
    /// </summary>
    public void AddDownloadStep(PercentEventHandler pHandler)
    {
        PercentEventHandler pOldHandler;
        PercentEventHandler pCurrentHandler = EH_onDownloadStep;
        do
        {
            pOldHandler = pCurrentHandler;
            PercentEventHandler pNewHandler = (PercentEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onDownloadStep, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveDownloadStep(PercentEventHandler pHandler)
    {
        PercentEventHandler pOldHandler;
        PercentEventHandler pCurrentHandler = EH_onDownloadStep;
        do
        {
            pOldHandler = pCurrentHandler;
            PercentEventHandler pNewHandler = (PercentEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onDownloadStep, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; DownloadCompleted fires when the download worker ends without abort and queued
    /// at least one file.
    /// </summary>
    public void AddDownloadCompleted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onDownloadCompleted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onDownloadCompleted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveDownloadCompleted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onDownloadCompleted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onDownloadCompleted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; OverallProgress is raised only once, on scan code 200, with the starting
    /// percent.
    /// </summary>
    public void AddOverallProgress(PercentEventHandler pHandler)
    {
        PercentEventHandler pOldHandler;
        PercentEventHandler pCurrentHandler = EH_onOverallProgress;
        do
        {
            pOldHandler = pCurrentHandler;
            PercentEventHandler pNewHandler = (PercentEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onOverallProgress, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveOverallProgress(PercentEventHandler pHandler)
    {
        PercentEventHandler pOldHandler;
        PercentEventHandler pCurrentHandler = EH_onOverallProgress;
        do
        {
            pOldHandler = pCurrentHandler;
            PercentEventHandler pNewHandler = (PercentEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onOverallProgress, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; ExtractProgress carries GetOverallPercent after each extraction or file
    /// progress report, and 100 at the end.
    /// </summary>
    public void AddExtractProgress(PercentEventHandler pHandler)
    {
        PercentEventHandler pOldHandler;
        PercentEventHandler pCurrentHandler = EH_onExtractProgress;
        do
        {
            pOldHandler = pCurrentHandler;
            PercentEventHandler pNewHandler = (PercentEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onExtractProgress, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveExtractProgress(PercentEventHandler pHandler)
    {
        PercentEventHandler pOldHandler;
        PercentEventHandler pCurrentHandler = EH_onExtractProgress;
        do
        {
            pOldHandler = pCurrentHandler;
            PercentEventHandler pNewHandler = (PercentEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onExtractProgress, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; Finished fires at extract end when not aborted, directly before Completed.
    /// </summary>
    public void AddFinished(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onFinished;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onFinished, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveFinished(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onFinished;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onFinished, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; Aborting is raised synchronously inside the first Abort call, with its reason.
    /// </summary>
    public void AddAborting(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onAborting;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onAborting, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveAborting(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onAborting;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onAborting, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; Aborted fires with the abort reason when the scan or the extract worker ends
    /// while an abort is requested.
    /// </summary>
    public void AddAborted(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onAborted;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onAborted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveAborted(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onAborted;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onAborted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; Pausing is raised synchronously inside the first Pause call.
    /// </summary>
    public void AddPausing(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onPausing;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onPausing, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemovePausing(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onPausing;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onPausing, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void AddCompleted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onCompleted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onCompleted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveCompleted(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onCompleted;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onCompleted, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; SpeedChanged fires once with speed 0 at download start, then on each speed
    /// tick that moved bytes, except a tick that ends a stall.
    /// </summary>
    public void AddSpeedChanged(SpeedEventHandler pHandler)
    {
        SpeedEventHandler pOldHandler;
        SpeedEventHandler pCurrentHandler = EH_onSpeedChanged;
        do
        {
            pOldHandler = pCurrentHandler;
            SpeedEventHandler pNewHandler = (SpeedEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onSpeedChanged, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveSpeedChanged(SpeedEventHandler pHandler)
    {
        SpeedEventHandler pOldHandler;
        SpeedEventHandler pCurrentHandler = EH_onSpeedChanged;
        do
        {
            pOldHandler = pCurrentHandler;
            SpeedEventHandler pNewHandler = (SpeedEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onSpeedChanged, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; Errored fires on each zero-byte tick once two zero ticks in a row have been
    /// seen.
    /// </summary>
    public void AddErrored(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onErrored;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onErrored, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveErrored(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onErrored;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onErrored, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; DownloadResumed fires on the first tick with bytes after a stall reached the
    /// count of 2.
    /// </summary>
    public void AddDownloadResumed(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onDownloadResumed;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onDownloadResumed, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveDownloadResumed(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onDownloadResumed;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onDownloadResumed, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; RetryRequested fires at extract end on an install when files failed or a pause
    /// was requested, passing the pause reason.
    /// </summary>
    public void AddRetryRequested(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onRetryRequested;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onRetryRequested, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveRetryRequested(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onRetryRequested;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onRetryRequested, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; Paused is the update counterpart of RetryRequested.
    /// </summary>
    public void AddPaused(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onPaused;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onPaused, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemovePaused(TextEventHandler pHandler)
    {
        TextEventHandler pOldHandler;
        TextEventHandler pCurrentHandler = EH_onPaused;
        do
        {
            pOldHandler = pCurrentHandler;
            TextEventHandler pNewHandler = (TextEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onPaused, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    /// <summary>
    /// Same pattern; Ended is the last event raised on the 203, 403 and extract-completion paths.
    /// </summary>
    public void AddEnded(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onEnded;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Combine(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onEnded, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }
    public void RemoveEnded(GameEventHandler pHandler)
    {
        GameEventHandler pOldHandler;
        GameEventHandler pCurrentHandler = EH_onEnded;
        do
        {
            pOldHandler = pCurrentHandler;
            GameEventHandler pNewHandler = (GameEventHandler)Delegate.Remove(pOldHandler, pHandler);
            pCurrentHandler = System.Threading.Interlocked.CompareExchange(ref EH_onEnded, pNewHandler, pOldHandler);
        }
        while (pCurrentHandler != pOldHandler);
    }

    public bool IsInstalling()
    {
        if (m_bInstalling)
            return true;

        return false;
    }

    public bool IsUpdating()
    {
        if (m_bUpdating)
            return true;

        return false;
    }

    /// <summary>
    /// Both Start methods test this, so an instance runs one install or update at a time.
    /// </summary>
    public bool IsBusy()
    {
        if (m_bInstalling || m_bUpdating)
            return true;

        return false;
    }

    public int GetGameId()
    {
        return this.m_GameID;
    }

    /// <summary>
    /// Unknown keys yield 0. "size" reads the total listed size and "files" the bytes to download,
    /// as Games.GetUpdateInfoFromList names them.
    /// </summary>
    public long GetUpdateSize(string info)
    {
        // Aliases are rewritten before the lookup; any other key is looked up exactly as given.
        if (info == "size") info = "all_original_bytes";
        else if (info == "files") info = "download_bytes";
        if (m_vGameInfo.ContainsKey(info))
            return m_vGameInfo[info];

        return 0;
    }

    /// <summary>
    /// Returns false without changing state when Games does not know the ID, a run is active, or
    /// both the argument and the stored folder are empty. True means only that the scan has
    /// started.
    /// </summary>
    public bool StartInstall(string folder)
    {
        if (Games.IsGameByID(m_GameID) && !IsBusy())
        {
            string dir = String.Empty;
            // An empty argument falls back to the folder stored for the game.
            if (folder.Length > 0)
                dir = folder;
            else
                dir = Games.GetInstallFolderByID(m_GameID);

            if (dir.Length > 0)
            {
                // Flags and folder are set before the events so that handlers already see
                // IsInstalling true and the chosen InstallFolder.
                m_bInstalling = true;
                InstallFolder = dir;
                // Records the chosen folder with Games before the scan, which later reads the
                // folder back through GetInstallFolderByID.
                Games.SetInstalling(m_GameID, dir);

                if (EH_onStarted != null)
                    EH_onStarted(this);
                if (EH_onInstallStarted != null)
                    EH_onInstallStarted(this);
                if (EH_onActionBegun != null)
                    EH_onActionBegun(this);

                Tray.OnInstall(m_GameID);
                StartScan();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Like StartInstall, but it always uses the stored folder and makes no SetInstalling or Tray
    /// call.
    /// </summary>
    public bool StartUpdate()
    {
        if (Games.IsGameByID(m_GameID) && !IsBusy())
        {
            string dir = Games.GetInstallFolderByID(m_GameID);
            if (dir.Length > 0)
            {
                m_bUpdating = true;
                InstallFolder = dir;

                if (EH_onStarted != null)
                    EH_onStarted(this);
                if (EH_onUpdateStarted != null)
                    EH_onUpdateStarted(this);
                if (EH_onActionBegun != null)
                    EH_onActionBegun(this);

                StartScan();

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// ProgressChanged and RunWorkerCompleted handlers run on the thread that called RunWorkerAsync
    /// when it has a synchronization context, normally the UI thread. WorkerReportsProgress must be
    /// true or ReportProgress throws.
    /// </summary>
    public void StartScan()
    {
        ScanWorker = new BackgroundWorker();
        ScanWorker.DoWork += OnCheckUpdateInfoStart;
        ScanWorker.ProgressChanged += OnCheckUpdateInfoChange;
        ScanWorker.RunWorkerCompleted += OnCheckUpdateInfoCompleted;
        ScanWorker.WorkerReportsProgress = true;
        ScanWorker.RunWorkerAsync();
    }
    /// <summary>
    /// Runs on the scan worker. The ReportProgress values are message codes handled in
    /// OnCheckUpdateInfoChange, not percentages: 201 means the file list was fetched, 500 a network
    /// error, 200 and 202 start the download, 403 means the update was refused or the scan was
    /// aborted, and 203 means nothing is to be done.
    /// </summary>
    private void OnCheckUpdateInfoStart(object sender, DoWorkEventArgs e)
    {
        BackgroundWorker worker = sender as BackgroundWorker;

        // Stage 1 keeps the speed timer idle; it is not running yet, and it acts only in Stage 2.
        Stage = 1;

        // Updates load the saved timestamps first so that the orphan check below has something to
        // compare against; installs keep the existing map.
        if (!IsInstalling())
            m_vFileTime = ReadGameFiles();

        // Fetches when Games has no file list for the game, and on every update; an install with a
        // cached list skips the network.
        if (!Games.IsGameFilesByID(m_GameID) || !IsInstalling())
        {
            APIRequest request = new APIRequest("api/game/" + m_GameID.ToString());
            Dictionary<string, object> response = request.Fetch(null, null, null);
            if (request.Success())
            {
                // The handler runs later on the UI thread, so FetchCompleted may be seen before or
                // after the response is stored.
                worker.ReportProgress(201);
                Games.SetGameFilesWithResponse(m_GameID, response);
            }
            else
            {
                // Codes are delivered in order, so the 500 handler's Abort runs before the 403
                // handler checks for an abort; the return keeps anything below from running on a
                // failed fetch.
                worker.ReportProgress(500);
                worker.ReportProgress(403);
                return;
            }
        }

        // A 500 above leads to Abort on the UI thread, and the 403 after it then ends the scan
        // there. An abort requested before this check ends the scan with 403 too.
        if (!IsAbortRequested())
        {
            // Passing this downloader lets the listing call back into it.
            m_vFile = Games.ListFiles(m_GameID, InstallFolder, IsInstalling(), this);
            if (IsUpdating())
                OpenCount = Games.GetGameOpenCountByID(m_GameID);

            int updateCount = 0;
            // Entries with GetDone true count toward updateCount and are the ones the download
            // worker later fetches. For those already on disk, their current length goes into
            // BytesCompleted. Example install: A flagged with 300 bytes on disk and B unflagged of
            // size 700 gives BytesCompleted 1000 and PendingBytes 700.
            foreach (KeyValuePair<string, GameFile> pair in m_vFile)
            {
                if (pair.Value.GetDone())
                {
                    if (File.Exists(pair.Value.GetPath()))
                    {
                        FileInfo info = new FileInfo(pair.Value.GetPath());
                        BytesCompleted += info.Length;
                    }
                    ++updateCount;
                }
                else
                {
                    if (IsInstalling())
                        BytesCompleted += pair.Value.GetSize();
                    PendingBytes += pair.Value.GetSize();
                }
            }

            // On updates, files named in Game.Files but missing from the new list are deleted. The
            // guard on m_vFile.Count means an empty list never removes everything.
            if (IsUpdating() && m_vFileTime.Count > 0 && m_vFile.Count > 0)
            {
                foreach (string name in m_vFileTime.Keys)
                {
                    if (!m_vFile.ContainsKey(name))
                    {
                        try
                        {
                            int date = m_vFileTime[name];
                            string game_folder = Games.GetInstallFolderByID(m_GameID);
                            string file_path = Path.Combine(game_folder, name);
                            // Path.Combine returns the second argument when it is rooted, and ".."
                            // parts can climb out, so the containment check has to run on the
                            // combined path.
                            if (IsInsideFolder(game_folder, file_path))
                            {
                                FileInfo info = new FileInfo(file_path);
                                // A file written since its timestamp was recorded no longer
                                // matches and is kept; any exception skips just that file.
                                if (Utility.ToUnixTimestamp(info.LastWriteTimeUtc) == date)
                                    File.Delete(file_path);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            // A main.js file at the root of the install folder makes the scan skip downloading,
            // even when flagged entries exist.
            if (updateCount > 0 && !File.Exists(Path.Combine(InstallFolder, "main.js")))
            {
                m_bRequireUpdate = true;

                // Updates go ahead only when OpenCount is 0; installs always do.
                if ((IsUpdating() && OpenCount == 0) || IsInstalling())
                {
                    m_vGameInfo = Games.GetUpdateInfoFromList(m_vFile);
                    if (IsInstalling())
                        m_nProgress = PendingBytes / GetUpdateSize("size") * 100f;

                    // Stage is set before code 200 starts the timers, so their first tick already
                    // sees the download stage.
                    Stage = 2;
                    // 200 starts the timers and raises Initialized; 202 then starts the download
                    // and extract workers, in that order.
                    worker.ReportProgress(200);
                    worker.ReportProgress(202);
                    return;
                }

                // Reached only for updates with OpenCount nonzero: the update is refused and the
                // run ends through ScanFailed.
                worker.ReportProgress(403);
                return;
            }

            // Totals are still computed here so that the 203 handler can pass the listed size to
            // Games.SetInstalled.
            m_vGameInfo = Games.GetUpdateInfoFromList(m_vFile);
            worker.ReportProgress(203);
        }
        else
            worker.ReportProgress(403);
    }
    /// <summary>
    /// Marks Game.Files for writing if the name is new or its date changed.
    /// </summary>
    public void RecordFile(GameFile file)
    {
        SetFileTimestamp(file.GetName(), file.GetDate());
    }
    /// <summary>
    /// Resolves the name against the folder stored for the game, not InstallFolder. A missing file,
    /// a path outside that folder or any IO error leaves nothing changed.
    /// </summary>
    public void DeleteLocalFile(string name, int date)
    {
        string game_folder = Games.GetInstallFolderByID(m_GameID);
        string file_path = Path.Combine(game_folder, name);

        try
        {
            if (IsInsideFolder(game_folder, file_path) && System.IO.File.Exists(file_path)) System.IO.File.Delete(file_path);
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Both paths are made absolute, and the root gets a trailing separator so that C:\Games\A does
    /// not match C:\Games\AB\x. The comparison ignores case, and an empty folder means the current
    /// directory.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        string root = Path.GetFullPath(folder.Length > 0 ? folder : ".");
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            root += Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Runs on the UI thread and turns scan codes into events; any code not listed is ignored.
    /// </summary>
    private void OnCheckUpdateInfoChange(object sender, ProgressChangedEventArgs e)
    {
        if (e.ProgressPercentage == 200)
        {
            // Start time for the average in GetDownloadSpeed.
            m_nSpeedSec = Utility.DateNow();

            if (EH_onInitialized != null)
                EH_onInitialized(this);
            // The only place OverallProgress is raised; later overall progress goes through
            // ExtractProgress.
            if (EH_onOverallProgress != null)
                EH_onOverallProgress(this, GetOverallPercent());
            if (EH_onSpeedChanged != null)
                EH_onSpeedChanged(this, GetDownloadPercent(), 0);

            StartTimers();
        }
        else if (e.ProgressPercentage == 201)
        {
            if (EH_onFetchCompleted != null)
                EH_onFetchCompleted(this);
        }
        else if (e.ProgressPercentage == 202)
        {
            // Both workers start together; the extract worker polls the hand-off list until the
            // download worker publishes its count.
            StartDownload();
            StartExtract();
        }
        else if (e.ProgressPercentage == 203)
        {
            // An install with nothing to fetch is marked installed right away with the total
            // listed size.
            if (IsInstalling())
                Games.SetInstalled(m_GameID, GetUpdateSize("size"), String.Empty);

            if (EH_onInstalled != null)
                EH_onInstalled(this);

            // An abort requested during the scan is still honoured on this successful path: the
            // folder is deleted if asked, and Aborted is raised before Ended.
            if (IsAbortRequested())
            {
                if (m_bAbortLauncher)
                    CleanUpFiles(true);

                if (EH_onAborted != null)
                    EH_onAborted(this, GetAbortReason());
            }

            if (EH_onEnded != null)
                EH_onEnded(this);
        }
        else if (e.ProgressPercentage == 403)
        {
            if (EH_onScanFailed != null)
                EH_onScanFailed(this);

            if (IsAbortRequested())
            {
                if (m_bAbortLauncher)
                    CleanUpFiles(true);

                if (EH_onAborted != null)
                    EH_onAborted(this, GetAbortReason());
            }

            if (EH_onEnded != null)
                EH_onEnded(this);
        }
        else if (e.ProgressPercentage == 500)
        {
            // Network failure aborts without deleting the folder; the 403 that follows ends the
            // scan.
            Abort("Network error", false);
        }
    }
    /// <summary>
    /// The timers are WPF dispatcher timers, started in a method of their own so the rest of the
    /// scan's progress handling runs where WPF is absent.
    /// </summary>
    private void StartTimers()
    {
        // A DispatcherTimer ticks on the dispatcher of the thread that creates it, here the UI
        // thread handling code 200, so the ticks never overlap the progress handlers.
        m_pSpeedTimer = new DispatcherTimer();
        m_pSpeedTimer.Tick += OnSpeedTick;
        m_pSpeedTimer.Interval = new TimeSpan(0, 0, 1);
        m_pSpeedTimer.Start();

        m_pProgressTimer = new DispatcherTimer();
        m_pProgressTimer.Tick += OnProgressTick;
        m_pProgressTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
        m_pProgressTimer.Start();
    }
    /// <summary>
    /// Raised for every scan outcome. Game.Files is written here only when no download was needed;
    /// otherwise ExtractUpdateCompleted writes it.
    /// </summary>
    private void OnCheckUpdateInfoCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (EH_onScanCompleted != null)
            EH_onScanCompleted(this);

        if (!m_bRequireUpdate)
            WriteGameFiles();
    }
    public void StartDownload()
    {
        DownloadWorker = new BackgroundWorker();
        DownloadWorker.DoWork += DownloadUpdateStart;
        DownloadWorker.ProgressChanged += DownloadUpdateChange;
        DownloadWorker.RunWorkerCompleted += DownloadUpdateCompleted;
        DownloadWorker.WorkerReportsProgress = true;
        DownloadWorker.RunWorkerAsync();
    }
    /// <summary>
    /// Downloads the flagged entries one at a time: successes are queued for the extract worker,
    /// failures go to the failure list.
    /// </summary>
    private void DownloadUpdateStart(object sender, DoWorkEventArgs e)
    {
        BackgroundWorker worker = sender as BackgroundWorker;

        if (!IsAbortRequested())
        {
            int doneCount = 0;
            int failCount = 0;
            foreach (KeyValuePair<string, GameFile> pair in m_vFile)
            {
                GameFile file = pair.Value;
                if (file.GetDone())
                {
                    file.Download(this);
                    if (file.IsDownloaded())
                    {
                        doneCount++;
                        // failCount counts consecutive failures: a success resets it, and an 11th
                        // failure in a row ends the loop.
                        failCount = 0;
                        lock (m_vDoneFile) m_vDoneFile.Add(file);
                    }
                    else
                    {
                        failCount++;
                        lock (m_vUpdateFile) m_vUpdateFile.Add(file);
                    }

                    // Abort is checked after each flagged file, so the file in progress finishes
                    // before the loop stops.
                    if (IsAbortRequested())
                        break;
                    if (failCount > 10)
                        break;
                }
            }

            // Published before Stage 3 so that the extract worker, which checks Stage first, reads
            // the final count.
            m_nDownloadedCount = doneCount;
            // 202 forces DownloadProgress and DownloadStep to 100, and only when something was
            // downloaded.
            if (doneCount > 0)
                worker.ReportProgress(202);
        }

        // Set on every exit, including abort and zero files, so that the extract loop can finish
        // and the next speed tick stops the timers.
        Stage = 3;
    }
    /// <summary>
    /// Code 200 comes from OnProgressTick every 50 ms and uses the live percent. Code 202 forces 100.
    /// DownloadStep fires only when the integer percent changes, or on 202, which limits how often
    /// it fires. 500 and 201 come from the stall detector in OnSpeedTick.
    /// </summary>
    private void DownloadUpdateChange(object sender, ProgressChangedEventArgs e)
    {
        if (e.ProgressPercentage == 200 || e.ProgressPercentage == 202)
        {
            var percent = GetDownloadPercent();
            if (EH_onDownloadProgress != null)
                EH_onDownloadProgress(this, (e.ProgressPercentage == 200 ? percent : 100));

            // The live percent is printed and passed to Tray even when the events receive 100 for
            // code 202.
            Console.Write("Updating: " + percent + " %");

            if (EH_onDownloadStep != null)
                if (e.ProgressPercentage == 202 || m_LastPercent != (int)percent)
                {
                    m_LastPercent = (int)percent;
                    EH_onDownloadStep(this, (e.ProgressPercentage == 200 ? percent : 100));
                }
            Tray.OnDownloadProgress(m_GameID, percent);
        }
        else if (e.ProgressPercentage == 500)
        {
            // Only raises Errored; the download loop keeps going.
            if (EH_onErrored != null)
                EH_onErrored(this);
        }
        else if (e.ProgressPercentage == 201)
        {
            if (EH_onDownloadResumed != null)
                EH_onDownloadResumed(this);
        }
    }
    /// <summary>
    /// Runs on the UI thread after the download loop, whatever its outcome.
    /// </summary>
    private void DownloadUpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (!IsAbortRequested() && m_nDownloadedCount > 0 && EH_onDownloadCompleted != null)
            EH_onDownloadCompleted(this);
    }
    public void StartExtract()
    {
        ExtractWorker = new BackgroundWorker();
        ExtractWorker.DoWork += ExtractUpdateStart;
        ExtractWorker.ProgressChanged += ExtractUpdateChange;
        ExtractWorker.RunWorkerCompleted += ExtractUpdateCompleted;
        ExtractWorker.WorkerReportsProgress = true;
        ExtractWorker.RunWorkerAsync();
    }
    /// <summary>
    /// Drains m_vDoneFile while the download worker may still be appending to it, both under a lock
    /// on the list. Each pass walks backwards so RemoveAt(i) never shifts an index that has not been
    /// visited yet. An entry whose processing throws counts as a failed extract: it is removed and
    /// goes to m_vUpdateFile, so it is counted once in handledCount. The loop ends on abort, or once
    /// handledCount has reached m_nDownloadedCount and the downloader has set Stage 3. Otherwise it
    /// sleeps 500 ms and rescans.
    /// </summary>
    private void ExtractUpdateStart(object sender, DoWorkEventArgs e)
    {
        BackgroundWorker worker = sender as BackgroundWorker;

        int handledCount = 0;
        while (true)
        {
            for (int i = m_vDoneFile.Count - 1; i >= 0; i--)
            {
                try
                {
                    GameFile file;
                    lock (m_vDoneFile) file = m_vDoneFile[i];
                    // Counted before extraction, so failures and exceptions also move the loop
                    // toward its exit condition.
                    handledCount++;
                    if (!file.Extract())
                    {
                        // A failed extraction still reaches the removal below, so it is not
                        // retried in this run.
                        lock (m_vUpdateFile) m_vUpdateFile.Add(file);
                    }
                    else
                    {
                        // Example: PendingBytes 700 plus a 300-byte file, out of a listed size of
                        // 1000, gives an overall percent of 100.
                        PendingBytes += file.GetSize();
                        m_nProgress = PendingBytes / GetUpdateSize("size") * 100f;
                        // Records the extracted file's date so that Game.Files matches what is now
                        // on disk.
                        SetFileTimestamp(file.GetName(), file.GetDate());
                        worker.ReportProgress(200);
                    }
                    lock (m_vDoneFile) m_vDoneFile.RemoveAt(i);
                }
                catch (Exception)
                {
                    GameFile file;
                    lock (m_vDoneFile) { file = m_vDoneFile[i]; m_vDoneFile.RemoveAt(i); }
                    lock (m_vUpdateFile) m_vUpdateFile.Add(file);
                }

                // Abort is checked between entries, so the current extraction completes first.
                if (IsAbortRequested())
                    break;
            }

            if (IsAbortRequested())
                break;

            // Stage 3 is set only after DownloadUpdateStart has finished and published
            // m_nDownloadedCount. Checking it first prevents leaving early while downloads are
            // still arriving.
            if (Stage == 3 && handledCount >= m_nDownloadedCount)
            {
                // 202 makes ExtractProgress report 100 before the worker ends.
                worker.ReportProgress(202);
                break;
            }

            System.Threading.Thread.Sleep(500);
        }

        // Set on abort too; the speed timer stops on any Stage other than 2.
        Stage = 4;
    }
    /// <summary>
    /// Reports come from extraction results and from ReportFileProgress; both use the overall
    /// percent.
    /// </summary>
    private void ExtractUpdateChange(object sender, ProgressChangedEventArgs e)
    {
        if (e.ProgressPercentage == 200 || e.ProgressPercentage == 202)
        {
            float percent = GetOverallPercent();
            if (EH_onExtractProgress != null)
                EH_onExtractProgress(this, (e.ProgressPercentage == 200 ? percent : 100));

            // Tray gets extract progress only in Stage 3, after the download loop ended and before
            // extraction finished.
            if (Stage == 3)
                Tray.OnExtractProgress(m_GameID, (e.ProgressPercentage == 200 ? percent : 100));
        }
    }
    /// <summary>
    /// Final handler of a run that reached the download stage; it runs on the UI thread after the
    /// extract loop exits.
    /// </summary>
    private void ExtractUpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // Written before the success check so that timestamps of files already extracted survive
        // an abort.
        if (m_bFileReported)
            WriteGameFiles();

        if (!IsAbortRequested())
        {
            // The run's best tick speed replaces the shared quameLia.TopSpeed only when it is
            // higher, and is then persisted with the current time.
            if (TopSpeed > quameLia.TopSpeed)
            {
                quameLia.TopSpeed = TopSpeed;
                Config.Set(StringTable.Get(1857333412), System.Convert.ToString((int)TopSpeed), String.Empty);
                Config.Set(StringTable.Get(1857333456), Utility.DateNow().ToString(), String.Empty);
            }

            // Failed files or a pause end the run as RetryRequested for installs or Paused for
            // updates, skipping cleanup and SetInstalled. The reason passed is the pause reason,
            // empty when only failures occurred.
            if (m_vUpdateFile.Count > 0 || IsPauseRequested())
            {
                if (IsInstalling())
                {
                    if (EH_onRetryRequested != null)
                        EH_onRetryRequested(this, GetPauseReason());
                }
                else
                {
                    if (EH_onPaused != null)
                        EH_onPaused(this, GetPauseReason());
                }
            }
            else
            {
                // Success keeps the install folder and removes only the temp folder and large art
                // files.
                CleanUpFiles(false);

                // PendingBytes also includes unflagged entries counted during the scan, so this
                // branch runs whenever either part is nonzero.
                if (PendingBytes > 0)
                {
                    Games.SetLastUpdatedTimeToNow(m_GameID);
                    Config.Set("updated_" + m_GameID + "_game", Utility.DateNow().ToString(), String.Empty);
                }

                if (IsInstalling())
                    Games.SetInstalled(m_GameID, GetUpdateSize("size"), String.Empty);
            }

            // Success order: Finished, Completed, Tray, then Ended below.
            if (EH_onFinished != null)
                EH_onFinished(this);
            if (EH_onCompleted != null)
                EH_onCompleted(this);

            Tray.OnComplete(m_GameID);
        }
        else
        {
            // Abort path: delete the folder only if Abort was called with bDelete true, then raise
            // Aborted with the stored reason.
            if (m_bAbortLauncher)
                CleanUpFiles(true);

            if (EH_onAborted != null)
                EH_onAborted(this, GetAbortReason());

            Tray.OnAbortFinalized(m_GameID);
        }

        // Raised on both paths as the last event of the run.
        if (EH_onEnded != null)
            EH_onEnded(this);
    }

    /// <summary>
    /// Only the first call takes effect; later calls return false and keep the original reason and
    /// delete flag. The reason doubles as the flag, which IsAbortRequested tests by length.
    /// </summary>
    public bool Abort(string reason, bool bDelete)
    {
        if (!IsAbortRequested())
        {
            m_strAbortMessage = reason;
            // Stored before Aborting fires so that handlers and workers see the final flag and
            // delete choice.
            m_bAbortLauncher = bDelete;

            if (EH_onAborting != null)
                EH_onAborting(this, reason);

            try
            {
                // Running extractions for this game are killed so that the extract loop reaches
                // its abort check promptly; any failure to kill is ignored.
                Utility.KillZipProcessesBySync(m_GameID);
            }
            catch (Exception)
            {

            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Like Abort, but nothing here stops the download loop. Its effects are the kill call and the
    /// check in ExtractUpdateCompleted, which turns the outcome into RetryRequested or Paused.
    /// </summary>
    public bool Pause(string reason)
    {
        if (!IsPauseRequested())
        {
            m_strPauseMessage = reason;

            if (EH_onPausing != null)
                EH_onPausing(this, reason);

            try
            {
                Utility.KillZipProcessesBySync(m_GameID);
            }
            catch (Exception)
            {

            }
            return true;
        }
        return false;
    }
    public bool IsAbortRequested()
    {
        if (m_strAbortMessage.Length > 0)
            return true;

        return false;
    }
    public bool IsPauseRequested()
    {
        if (m_strPauseMessage.Length > 0)
            return true;

        return false;
    }
    /// <summary>
    /// Same test as IsAbortRequested.
    /// </summary>
    public bool IsAbortPending()
    {
        if (m_strAbortMessage.Length > 0)
            return true;

        return false;
    }
    public string GetAbortReason()
    {
        return m_strAbortMessage;
    }
    public string GetPauseReason()
    {
        return m_strPauseMessage;
    }
    /// <summary>
    /// Every 50 ms, pushes code 200 through the download worker so that DownloadUpdateChange
    /// refreshes the percent; the IsBusy check sends reports only while the worker runs.
    /// </summary>
    private void OnProgressTick(object sender, EventArgs e)
    {
        if (DownloadWorker.IsBusy)
            DownloadWorker.ReportProgress(200);
    }
    /// <summary>
    /// Runs once a second on the dispatcher while Stage is 2. "speed" is the bytes transferred
    /// since the previous tick, so it is bytes per second. m_nStopCount counts consecutive
    /// zero-byte ticks and is capped at 2. Once it is 2, every further zero tick reports 500, which
    /// raises Errored. The first tick with bytes after that reports 201, which raises
    /// DownloadResumed, and the counter resets. Any other Stage stops both timers, so they never
    /// outlive the download stage.
    /// </summary>
    private void OnSpeedTick(object sender, EventArgs e)
    {
        if (Stage == 2)
        {
            // Example: 5,000,000 bytes now and 3,800,000 at the last tick gives a speed of
            // 1,200,000.
            float speed = BytesTransferred - m_nOldLoadSize;

            if (speed > TopSpeed) TopSpeed = speed;
            m_nLastSpeed = speed;

            if (speed == 0)
            {
                // Moving the start point forward keeps this stalled second out of the elapsed time
                // in GetDownloadSpeed.
                m_nSpeedSec++;
                if (m_nStopCount == 2)
                {
                    try
                    {
                        // Exceptions from reporting are swallowed so a tick never throws on the
                        // dispatcher.
                        DownloadWorker.ReportProgress(500);
                    }
                    catch (Exception)
                    {

                    }
                }
                else if (m_nStopCount < 2)
                    m_nStopCount++;
            }
            else
            {
                if (m_nStopCount == 2)
                {
                    try
                    {
                        DownloadWorker.ReportProgress(201);
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    // A tick that ends a stall reports 201 instead, so SpeedChanged resumes on the
                    // following tick.
                    if (EH_onSpeedChanged != null)
                        EH_onSpeedChanged(this, GetDownloadPercent(), GetDownloadSpeed());
                }
                m_nStopCount = 0;
            }
        }
        else
        {
            m_pSpeedTimer.Stop();
            m_pProgressTimer.Stop();
        }

        // Updated on every tick, including the one that stops the timers.
        m_nOldLoadSize = BytesTransferred;
    }
    /// <summary>
    /// Installs measure against the total listed size and updates against the bytes to download;
    /// example update: 50 of 200 gives 25.
    /// </summary>
    public float GetDownloadPercent()
    {
        if (IsInstalling())
            return BytesCompleted / GetUpdateSize("size") * 100;

        System.Console.Write("Percent " + BytesCompleted + " " + GetUpdateSize("files") + " %");
        return BytesCompleted / GetUpdateSize("files") * 100;
    }
    /// <summary>
    /// Average since the download began, not the last tick: for example 6,000,000 bytes over 4
    /// elapsed units gives 1,500,000. Outside Stage 2 it is 0.
    /// </summary>
    public long GetDownloadSpeed()
    {
        if (Stage == 2)
            return (long)(BytesTransferred / (Utility.DateNow() - m_nSpeedSec));
        else
            return 0;
    }
    public float GetLastSpeed()
    {
        return m_nLastSpeed;
    }
    public float GetOverallPercent()
    {
        return m_nProgress;
    }

    /// <summary>
    /// Per-file progress during extraction; it always records the file's date and marks Game.Files
    /// for writing, but changes the percent only on installs.
    /// </summary>
    public void ReportFileProgress(int done, int size, string file, long fileSize, int date)
    {
        m_bFileReported = true;
        SetFileTimestamp(file, date);

        if (IsInstalling())
        {
            // Example: PendingBytes 400 of 1000 gives 40; a 200-byte file has a share of 0.2, so
            // 50 of 100 done adds 10 (truncated to a whole number), giving 50.
            float filePercent = PendingBytes / GetUpdateSize("size") * 100;

            float fileShare = ((float)fileSize / (float)GetUpdateSize("size"));
            float result = (int)((float)done / (float)size * (fileShare * 100));
            m_nProgress = filePercent + result;

            // Raises ExtractProgress through the extract worker, which is running whenever
            // extraction reports arrive.
            ExtractWorker.ReportProgress(200);
        }
    }
    /// <summary>
    /// Always removes this game's temp folder. With bDelete it removes the whole install folder;
    /// otherwise it deletes only art.* files of at least 10000 bytes at the top level of that
    /// folder. Each step swallows its own errors.
    /// </summary>
    public void CleanUpFiles(bool bDelete)
    {
        string tmp = Path.Combine(Utility.GetTempDirectory(), "quameLia_update" + m_GameID);
        if (Directory.Exists(tmp))
        {
            try
            {
                Directory.Delete(tmp, true);
            }
            catch (Exception)
            {
            }
        }

        if (InstallFolder.Length > 0)
        {
            if (bDelete)
            {
                try
                {
                    Directory.Delete(InstallFolder, true);
                }
                catch (Exception)
                {
                }
            }
            else if (Directory.Exists(InstallFolder))
            {
                try
                {
                    var di = new DirectoryInfo(InstallFolder);
                    foreach (var file in di.GetFiles("art.*").Where(p => p.Length >= 10000).ToArray())
                    {
                        try
                        {
                            File.Delete(file.FullName);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
    /// <summary>
    /// Reads from the folder stored for the game; a missing file or unreadable JSON yields an empty
    /// map.
    /// </summary>
    private Dictionary<string, int> ReadGameFiles()
    {
        try
        {
            string sFile = Path.Combine(Games.GetInstallFolderByID(m_GameID), "Game.Files");
            if (File.Exists(sFile))
            {
                return JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(sFile));
            }
        }
        catch (Exception)
        {
        }
        return new Dictionary<string, int>();
    }
    /// <summary>
    /// -1 means the name has no recorded timestamp.
    /// </summary>
    public int GetFileTimestamp(string name)
    {
        if (m_vFileTime.ContainsKey(name))
            return m_vFileTime[name];

        return -1;
    }
    /// <summary>
    /// Adds or updates a name. The dirty flag is set only for a new name or a changed date, and
    /// false is returned only when an exception occurred.
    /// </summary>
    public bool SetFileTimestamp(string name, int date)
    {
        try
        {
            if (m_vFileTime.ContainsKey(name))
            {
                if (m_vFileTime[name] != date)
                {
                    m_bUpdateWaiting = true;
                    m_vFileTime[name] = date;
                }
                return true;
            }

            m_bUpdateWaiting = true;
            m_vFileTime.Add(name, date);
            return true;
        }
        catch (Exception)
        {
        }
        return false;
    }
    /// <summary>
    /// Does nothing unless a timestamp changed, then rewrites the whole map as JSON and creates the
    /// folder if needed; write errors are swallowed.
    /// </summary>
    private void WriteGameFiles()
    {
        if (m_bUpdateWaiting)
        {
            try
            {
                string str = JsonConvert.SerializeObject(m_vFileTime);

                string sPath = Path.Combine(Games.GetInstallFolderByID(m_GameID), "Game.Files");
                if (!Directory.Exists(Path.GetDirectoryName(sPath)))
                    Directory.CreateDirectory(Path.GetDirectoryName(sPath));

                File.WriteAllText(sPath, str);
            }
            catch (Exception)
            {
            }
        }
    }
}
