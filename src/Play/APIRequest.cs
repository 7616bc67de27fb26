using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;

namespace Play
{
    public partial class APIRequest
    {
        private Action<bool, Dictionary<string, object>> Callback;
        private Action<string> ExceptionCallback;

        public APIRequest(string Req)
        {
            this.Uri = Req;
        }

        public Dictionary<string, object> Fetch(Action<bool, Dictionary<string, object>> CallbackMethod = null, Dictionary<string, string> POST = null, Action<string> ExcCallBack = null)
        {
            this.Callback = CallbackMethod;
            this.ExceptionCallback = ExcCallBack;

            if (POST != null)
            {
                string Result = null;
                List<string> Req = new List<string>();

                if (POST.Count > 0)
                {
                    foreach (KeyValuePair<string, string> Entry in POST)
                    {
                        string Key = System.Uri.EscapeDataString(Entry.Key);
                        string Value = System.Uri.EscapeDataString(Entry.Value ?? String.Empty);

                        Req.Add(Key + "=" + Value);
                    }

                    Result = (dynamic)Req[0];
                    if (Req.Count > 1)
                    {
                        for (int x = 1; x < Req.Count; x++)
                        {
                            Result += "&" + Req[x];
                        }
                    }

                    if (Result != null)
                        Result = System.Uri.EscapeDataString(Result);
                }

                using (TimeoutWebClient w = new TimeoutWebClient())
                {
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
                    w.DownloadStringCompleted += (object sender, DownloadStringCompletedEventArgs e) =>
                    {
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
                                if (deserialized["success"].GetType() == typeof(bool) || deserialized["success"].GetType() == typeof(Boolean))
                                {
                                    Error = !deserialized.ContainsKey("success") || (bool)deserialized["success"] == false;
                                    if (Error == true)
                                    {
                                        if (deserialized.ContainsKey("err"))
                                            ErrorMessage = (string)deserialized["err"];
                                    }
                                    else
                                    {
                                        if (deserialized.ContainsKey("message"))
                                            ErrorMessage = (string)deserialized["message"];
                                    }
                                }
                                else if (deserialized["success"].GetType() == typeof(string))
                                {
                                    if ((string)deserialized["success"] == "Y" || (string)deserialized["success"] == "N")
                                    {
                                        Error = (string)deserialized["success"] == "Y";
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

        private void UploadCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (Callback != null)
                    Callback(false, null);
            }
            else
            {
                dynamic result = RemoveBOM(e.Result);

                Dictionary<string, object> deserialized = new Dictionary<string, object>();
                try
                {
                    deserialized = Play.Utility.JSON.Deserialize(result);

                    if (deserialized.Count <= 0)
                        deserialized.Add("nullValue", null);
                }
                catch (Exception ex)
                {
                    if (Callback != null)
                    {
                        Callback(false, null);
                    }
                    return;
                }

                try
                {
                    bool Error;
                    if (deserialized["success"].GetType() == typeof(bool) || deserialized["success"].GetType() == typeof(Boolean))
                    {
                        Error = !deserialized.ContainsKey("success") || (bool)deserialized["success"] == false;
                        if (Error == true)
                        {
                            if (deserialized.ContainsKey("err"))
                                ErrorMessage = (string)deserialized["err"];
                        }
                        else
                        {
                            if (deserialized.ContainsKey("message"))
                                ErrorMessage = (string)deserialized["message"];
                        }
                    }
                    else if (deserialized["success"].GetType() == typeof(string))
                    {
                        if ((string)deserialized["success"] == "Y" || (string)deserialized["success"] == "N")
                        {
                            Error = (string)deserialized["success"] == "Y";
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
            throw new NotImplementedException();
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
                throw new NotImplementedException();
            }

            protected override WebRequest GetWebRequest(Uri address)
            {
                HttpWebRequest result = (HttpWebRequest)base.GetWebRequest(address);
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
