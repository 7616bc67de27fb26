/*
 * Downloads a remote file into a local cache path on a background worker, then binds it to a WPF
 * element: as a bitmap for an image or icon, or as the source of a media player for .mp3 files.
 * The Load methods store the target element and either use the cached file at once or call
 * Download. getSourceFile streams the response to disk on the worker thread and signals back
 * through ReportProgress codes, which worker_ProgressChanged turns into the caller's callbacks and
 * the final binding. The element is held as dynamic, so the members it must offer are only checked
 * at run time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Play
{
    public class Resource
    {
        /// <summary>
        /// Target element: LoadMP3 needs Stop, Source, Volume and Play on it; LoadImage needs Value
        /// plus Source, or Background when bICON is set.
        /// </summary>
        dynamic _img;
        string URL;
        string File;
        string FileName;
        bool bICON;
        double _nVolume;
        /// <summary>
        /// A new worker is created on every Download call; getSourceFile reports progress through
        /// this field, so it must be set before the work starts.
        /// </summary>
        System.ComponentModel.BackgroundWorker worker_DownloadSource;

        /// <summary>
        /// Byte counts: Downloaded grows per chunk read, and Max holds the response length, staying
        /// 0 until a response with a known length arrives.
        /// </summary>
        float Downloaded = 0;
        float Max = 0;

        // Delegates
        private Action DelegateStart, DelegateComplete, DelegateFail;
        /// <summary>
        /// Download overwrites these callbacks on each call, so only the most recent set is
        /// invoked.
        /// </summary>
        private Action<float> DelegateProgress;

        // Constructor
        public Resource(string url, string outfile = "") {

            // An empty URL leaves the object inert, since every public method checks URL.Length
            // first; url itself must not be null, because url.Length would throw.
            URL = string.Empty;
            if (url.Length > 0) {
                URL = url;
                if (URL.StartsWith("play://") && quameLia.WinXPMode) {
                    URL = "https://media.example/app/voice/" + URL.Substring(7);                
                }
                FileName = System.IO.Path.GetFileName( url );
                if( outfile.Length == 0 ) {
                    // Without an explicit outfile, the cache path is named only by the url's file
                    // name, so two urls ending in the same name share one cache file.
                    File = System.IO.Path.Combine(new string[5] { Utility.GetAppDataDirectory(), "Local", "Resource", "Cache", System.IO.Path.GetFileName(url) });
                } else {
                    File = outfile;
                }
            }
        }

        // Check if local resource exists
        public bool LocalExists() {
            // The && short-circuits, so File, which is null when no url was given, is never
            // tested.
            if (URL.Length > 0 && System.IO.File.Exists(File))
            {
                return true;
            }
            return false;
        }

        // Download media file
        public void Download( Action OnStart = null, Action<float> OnProgress = null , Action OnComplete = null , Action OnFail = null ) {

            if (URL.Length > 0) {

                DelegateStart = OnStart;
                DelegateProgress = OnProgress;
                DelegateComplete = OnComplete;
                DelegateFail = OnFail;

                worker_DownloadSource = new System.ComponentModel.BackgroundWorker();
                worker_DownloadSource.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_DoWork);
                worker_DownloadSource.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(worker_ProgressChanged);
                worker_DownloadSource.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                worker_DownloadSource.WorkerReportsProgress = true;
                // ProgressChanged is raised through the context captured by RunWorkerAsync, so on
                // the UI thread the callbacks and element updates run there.
                worker_DownloadSource.RunWorkerAsync();
            }
        }

        void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker W = (System.ComponentModel.BackgroundWorker)sender;
            
            if (getSourceFile()) {
                // Completion is signalled with negative progress codes instead of a DoWork result:
                // -1 means the file is ready, -2 means it failed.
                W.ReportProgress(-1);
            } else {
                W.ReportProgress(-2);
            }
        }

        void worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage == -1)
            {
                if (DelegateComplete != null)
                    DelegateComplete();

                if (_img != null)
                {
                    // The comparison is exact and case-sensitive, so ".MP3" takes the image
                    // branch.
                    if(System.IO.Path.GetExtension( File ) == ".mp3" )
                    {
                        setMP3src();
                    }
                    else
                    {
                        setIMGsrc();

                        // load 화면
                        if(this._img.Value == 0)
                        {
                            IEasingFunction ease = new QuinticEase() { EasingMode = EasingMode.EaseOut };
                            DoubleAnimation daValDblAniTemp = new DoubleAnimation()   //double값에 대한 애니메이션.
                            {
                                To = 1,
                                BeginTime = TimeSpan.FromMilliseconds(1550),
                                Duration = TimeSpan.FromMilliseconds(1600),
                                EasingFunction = ease
                            };
                            // SnapshotAndReplace stops any running opacity animation at its
                            // current value before this one starts.
                            this._img.BeginAnimation(System.Windows.UIElement.OpacityProperty, daValDblAniTemp, HandoffBehavior.SnapshotAndReplace);
                        }
                    }
                }
            }
            else if (e.ProgressPercentage == -2)
            {
                if (DelegateFail != null)
                    DelegateFail();
            }
            else if ( e.ProgressPercentage == 1)
            {
                if ( DelegateStart != null )
                    DelegateStart();
            }
            else if (e.ProgressPercentage == 2)
            {
                if (DelegateProgress != null)
                    DelegateProgress((this.Downloaded / this.Max) * 100);
            }
        }

        /// <summary>
        /// Left empty; results travel through the progress codes instead.
        /// </summary>
        void worker_RunWorkerCompleted( object sender , System.ComponentModel.RunWorkerCompletedEventArgs e )
        {

        }

        public float GetSize() {
            return Max;
        }

        public float GetDownloaded()
        {
            return Downloaded;
        }

        private bool getSourceFile()
        {
            if( this.URL.Length == 0 )
            {
                return false;
            }

            try
            {
                // Creates the cache folder on first use. The second existence check below guards
                // the request on that folder.
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(this.File)))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(this.File));
                }

                var _Folder = System.IO.Path.GetDirectoryName(this.File);

                if (System.IO.Directory.Exists(_Folder))
                {
                    System.Net.HttpWebRequest _WebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(this.URL);
                    _WebRequest.Timeout = 30000;
                    // A null proxy sends the request directly, without the system proxy.
                    _WebRequest.Proxy = null;
                    _WebRequest.UserAgent = Utility.UserAgent();

                    using (System.Net.HttpWebResponse _WebResponse = (System.Net.HttpWebResponse)_WebRequest.GetResponse())
                    {
                        // A response with no known length (-1) skips the download, and the method
                        // returns false, so the fail callback runs.
                        if (_WebResponse.ContentLength > -1)
                        {
                            // A cached file whose size equals the server's length counts as
                            // complete: success is returned with no start or progress events.
                            if( System.IO.File.Exists( this.File ) && new System.IO.FileInfo(this.File).Length == _WebResponse.ContentLength )
                            {
                                _WebResponse.Close();
                                return true;
                            }

                            // Code 1 fires the start callback before any bytes are written.
                            this.worker_DownloadSource.ReportProgress(1);
                            this.Max = _WebResponse.ContentLength;

                            using (System.IO.Stream _Rescourse = _WebResponse.GetResponseStream())
                            {
                                using System.IO.FileStream fs = new System.IO.FileStream(this.File, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                                byte[] _Buffer = new byte[4096];

                                int readSize = 0;

                                // Reads in 4096-byte chunks, flushing each to disk and reporting
                                // code 2 so the progress callback sees the running total.
                                while ((readSize = _Rescourse.Read(_Buffer, 0, 4096)) > 0)
                                {
                                    this.Downloaded += readSize;
                                    fs.Write(_Buffer, 0, readSize);
                                    fs.Flush();
                                    this.worker_DownloadSource.ReportProgress(2);
                                }

                                fs.Close();
                                _Rescourse.Close();

                                if (System.IO.File.Exists(this.File))
                                {
                                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(this.File);
                                    // The written size is checked against the Content-Length
                                    // header; a mismatch deletes the file so a short download is
                                    // never taken as cached.
                                    long nLength = Convert.ToInt64(_WebResponse.Headers["Content-Length"]);

                                    if (fileInfo.Length == nLength)
                                    {
                                        return true;
                                    }
                                    else
                                        System.IO.File.Delete(this.File);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Net.WebException _Err)
            {
                // Errors are shown in a message box, and the method falls through to return false.
                System.Windows.MessageBox.Show(_Err.Message);
            }
            catch (Exception _Err)
            {
                System.Windows.MessageBox.Show(_Err.Message);
            }

            return false;
        }

        // Media Element에 음원 물려주기
        public void LoadMP3(object element, double nVolume = 0.2) {
            _img = element;
            _nVolume = nVolume;
            if (URL.Length > 0)
            {
                if (!System.IO.File.Exists(File))
                {
                    // No callbacks are passed; once the download ends, code -1 finds _img set and
                    // an .mp3 extension, so setMP3src plays the file.
                    Download();
                }
                else
                {
                    setMP3src();
                }
            }
        }

        // MediaElement에 음원 로드
        void setMP3src() {    

            if (System.IO.File.Exists(this.File))
            {
                // Stopping first lets the element switch cleanly from any clip already loaded.
                this._img.Stop();
                // new Uri needs an absolute path here, which the default cache path gives.
                this._img.Source = new Uri(this.File);
                this._img.Volume = this._nVolume;
                this._img.Play();
            }
        }

        public void LoadImage(object element, bool bIcon = false) {
            if (URL.Length > 0) {
                bICON = bIcon;
                _img = element;
                if (System.IO.File.Exists(File)) {
                    setIMGsrc();
                } else {
                    // An image is cleared while it downloads, but an icon keeps its current
                    // background.
                    if (!bIcon) _img.Source = null;
                    // Value 0 marks the element for the fade-in that runs once the download ends.
                    _img.Value = 0;
                    Download();
                }
            }
        }

        void setIMGsrc()
        {

            if (System.IO.File.Exists(File)) {
                try
                {
                    using( System.IO.FileStream fs = System.IO.File.OpenRead(File))
                    {

                        System.Windows.Media.Imaging.BitmapImage _image = new System.Windows.Media.Imaging.BitmapImage();
                        _image.BeginInit();
                        _image.StreamSource = fs;
                        // OnLoad decodes the whole stream during EndInit, so the file can be
                        // closed right after.
                        _image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        _image.EndInit();
                        // Freezing makes the bitmap read-only, so it can be shared across threads.
                        _image.Freeze();

                        fs.Dispose();

                        // Icons are painted as a background brush; other images go to Source.
                        if (!bICON)
                            _img.Source = _image;
                        else
                            _img.Background = new System.Windows.Media.ImageBrush(_image);
                    }
                }
                catch (Exception) { }
            }

        }

    }


}
