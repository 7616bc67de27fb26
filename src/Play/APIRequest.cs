/*
 * Sends HTTP requests to an API whose base address comes from the api_url setting or a fixed
 * default, and turns the JSON answer into a dictionary. Fetch sends a form-encoded POST when a
 * POST dictionary is given and a GET otherwise. Without a callback the request runs synchronously
 * through FetchNow and its parsed result is returned. With a callback the request runs
 * asynchronously, Fetch returns null and the result arrives through the callback. The synchronous
 * path and async POST share Completed through the Callback field, while async GET parses in its
 * own inline handler. Both record failures in ErrorMessage, which IsError and Success read.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;

namespace Play
{
    public partial class APIRequest
    {
        /// <summary>
        /// Overwritten on each Fetch and replaced again inside FetchNow, so one instance should
        /// carry only one request at a time.
        /// </summary>
        private Action<bool, Dictionary<string, object>> Callback;
        private Action<string> ExceptionCallback;

        /// <summary>
        /// Uri(base, relative) follows RFC 3986 resolution. A base without a trailing slash loses
        /// its last path segment, and an absolute Req replaces the base entirely.
        /// </summary>
        public APIRequest(string Req)
        {
            // Relative routes resolve against the API address, which the setting api_url points elsewhere.
            this.Uri = new System.Uri(new System.Uri(Config.IsSet("api_url") ? Config.Get("api_url") : "http://api.example/"), Req).ToString();
        }

        public Dictionary<string, object> Fetch(Action<bool, Dictionary<string, object>> CallbackMethod = null, Dictionary<string, string> POST = null, Action<string> ExcCallBack = null)
        {
            this.Callback = CallbackMethod;
            this.ExceptionCallback = ExcCallBack;

            if (POST != null)
            {
                string Result = String.Empty;
                List<string> Req = new List<string>();

                // An empty but non-null POST dictionary still sends a POST, with an empty body.
                if (POST.Count > 0)
                {
                    foreach (KeyValuePair<string, string> Entry in POST)
                    {
                        // Keys and values are percent-escaped and a null value becomes empty, e.g.
                        // {"a b": "x&y"} gives "a%20b=x%26y".
                        string Key = System.Uri.EscapeDataString(Entry.Key);
                        string Value = System.Uri.EscapeDataString(Entry.Value ?? String.Empty);

                        Req.Add(Key + "=" + Value);
                    }

                    // The pairs are joined with "&" in the dictionary's enumeration order, e.g.
                    // a=1 and b=2 give "a=1&b=2".
                    Result = Req[0];
                    if (Req.Count > 1)
                    {
                        for (int x = 1; x < Req.Count; x++)
                        {
                            Result += "&" + Req[x];
                        }
                    }
                }

                using (TimeoutWebClient w = new TimeoutWebClient())
                {
                    if (CallbackMethod == null)
                        return FetchNow(() => w.UploadString(new Uri(this.Uri), Result));

                    // The async POST answer reaches Completed through UploadCompleted, which uses
                    // the Callback field set above.
                    w.UploadStringCompleted += UploadCompleted;

                    w.UploadStringAsync(new Uri(this.Uri), Result);
                }

                // Dummy return (will not be used if callback is specified)
                return null;
            }
            else
            {
                var result = string.Empty;
                using (TimeoutWebClient w = new TimeoutWebClient())
                {
                    if (CallbackMethod == null)
                        return FetchNow(() => w.DownloadString(new Uri(this.Uri)));

                    w.DownloadStringCompleted += (object sender, DownloadStringCompletedEventArgs e) =>
                    {
                        // A transport failure reports false here but leaves ErrorMessage
                        // unchanged.
                        if (e.Error != null)
                        {
                            if (CallbackMethod != null)
                                CallbackMethod(false, null);
                        }
                        else
                        {
                            result = RemoveBOM(e.Result);

                            Dictionary<string, object> deserialized = new Dictionary<string, object>();
                            try
                            {
                                deserialized = Play.Utility.JSON.Deserialize(result);

                                // An empty JSON object gets a "nullValue" entry. The "success"
                                // lookup below then throws on it, so an empty answer ends as a
                                // failure.
                                if (deserialized.Count <= 0)
                                    deserialized.Add("nullValue", null);
                            }
                            catch (Exception ex)
                            {
                                if (CallbackMethod != null)
                                {
                                    CallbackMethod(false, null);
                                }
                                return;
                            }

                            try
                            {
                                bool Error;
                                // A missing "success" key makes the indexer throw, and a null
                                // value makes GetType throw. Both are caught and reported as
                                // false. Accepted values are a bool or the strings "Y" and "N".
                                // Any other type stores the whole raw text in ErrorMessage.
                                if (deserialized["success"].GetType() == typeof(bool))
                                {
                                    Error = !deserialized.ContainsKey("success") || (bool)deserialized["success"] == false;
                                    if (Error == true)
                                    {
                                        if (deserialized.ContainsKey("err"))
                                            ErrorMessage = (string)deserialized["err"];
                                    }
                                }
                                else if (deserialized["success"].GetType() == typeof(string))
                                {
                                    // Strings other than "Y" and "N" leave ErrorMessage unchanged.
                                    if ((string)deserialized["success"] == "Y" || (string)deserialized["success"] == "N")
                                    {
                                        Error = (string)deserialized["success"] == "N";
                                        if (Error && deserialized.ContainsKey("err"))
                                            ErrorMessage = (string)deserialized["err"];
                                    }
                                }
                                else
                                {
                                    Error = true;
                                    ErrorMessage = result;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (CallbackMethod != null)
                                {
                                    CallbackMethod(false, null);
                                }
                                return;
                            }

                            // The first argument is true whenever parsing and the success check
                            // did not throw, even when success was false or "N". Callers must
                            // inspect the dictionary or ErrorMessage to tell those apart.
                            if (CallbackMethod != null)
                                CallbackMethod(true, deserialized);
                        }
                    };

                    w.DownloadStringAsync(new Uri(this.Uri));
                }

                // Dummy return (will not be used if callback is specified)
                return null;
            }
        }

        // Without a callback the request runs on this thread and its parsed answer is returned.
        private Dictionary<string, object> FetchNow(Func<string> Request)
        {
            // Callback is swapped for a lambda that captures the parsed data. Answer stays null on
            // any failure, because the failure branches pass null.
            Dictionary<string, object> Answer = null;
            this.Callback = (bool Done, Dictionary<string, object> Data) => Answer = Data;
            try
            {
                // Exceptions thrown by the request itself are routed to Completed as Failure, so
                // FetchNow does not throw for them.
                Completed(null, Request());
            }
            catch (Exception ex)
            {
                Completed(ex, null);
            }
            return Answer;
        }

        private void UploadCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            // e.Result is read only when there is no error, because WebClient's Result getter
            // rethrows the operation's failure.
            Completed(e.Error, e.Error == null ? e.Result : null);
        }

        private void Completed(Exception Failure, string Raw)
        {
            if (Failure != null)
            {
                ErrorMessage = Failure.Message;
                if (Callback != null)
                    Callback(false, null);
            }
            else
            {
                string result = RemoveBOM(Raw);

                Dictionary<string, object> deserialized = new Dictionary<string, object>();
                try
                {
                    deserialized = Play.Utility.JSON.Deserialize(result);

                    if (deserialized.Count <= 0)
                        deserialized.Add("nullValue", null);
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    if (Callback != null)
                    {
                        Callback(false, null);
                    }
                    return;
                }

                try
                {
                    bool Error;
                    if (deserialized["success"].GetType() == typeof(bool))
                    {
                        Error = !deserialized.ContainsKey("success") || (bool)deserialized["success"] == false;
                        if (Error == true)
                        {
                            // Unlike the inline GET handler, a missing "err" stores the raw text
                            // here, so IsError still reports the failure.
                            ErrorMessage = deserialized.ContainsKey("err") ? (string)deserialized["err"] : result;
                        }
                    }
                    else if (deserialized["success"].GetType() == typeof(string))
                    {
                        if ((string)deserialized["success"] == "Y" || (string)deserialized["success"] == "N")
                        {
                            Error = (string)deserialized["success"] == "N";
                            if (Error)
                                ErrorMessage = deserialized.ContainsKey("err") ? (string)deserialized["err"] : result;
                        }
                    }
                    else
                    {
                        Error = true;
                        ErrorMessage = result;
                    }
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    if (Callback != null)
                    {
                        Callback(false, null);
                    }
                    return;
                }

                if (Callback != null)
                    Callback(true, deserialized);
            }
        }

        /// <summary>
        /// ErrorMessage is never reset in this class, so once set it stays set for later requests
        /// on the same instance.
        /// </summary>
        public bool IsError()
        {
            if (this.ErrorMessage.Length > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Success()
        {
            if (this.ErrorMessage.Length > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private static string RemoveBOM(string text)
        {
            // Strips leading U+FEFF byte-order marks and U+200B zero-width spaces that would
            // otherwise precede the JSON text.
            return text.TrimStart('\uFEFF', '\u200B');
        }

        private string Uri = string.Empty;
        private string ErrorMessage = string.Empty;

        public sealed partial class TimeoutWebClient : WebClient
        {
            private int _nTimeOut;

            public TimeoutWebClient()
            {
            }

            private int GetTimeout()
            {
                // A zero or negative value falls back to 30000 ms, that is 30 seconds.
                return _nTimeOut > 0 ? _nTimeOut : 30000;
            }

            protected override WebRequest GetWebRequest(Uri address)
            {
                HttpWebRequest result = (HttpWebRequest)base.GetWebRequest(address);
                // Together with AutomaticDecompression, requesting gzip and deflate lets
                // compressed answers arrive already decoded. Setting Proxy to null bypasses the
                // system proxy.
                result.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip, deflate");
                result.Timeout = GetTimeout();
                result.Proxy = null;
                result.KeepAlive = true;
                result.AutomaticDecompression = (DecompressionMethods.GZip | DecompressionMethods.Deflate);
                return result;
            }
        }
    }
}
