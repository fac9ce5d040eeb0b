// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP request to the caller's URL (a form POST when a form is given).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<HttpResponseMessage> request;
        string body, failure;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            if (!url.Contains("://")) url = "http://" + url;
            request = form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields));
        }

        public bool isDone
        {
            get
            {
                if (!request.IsCompleted) return false;
                if (body == null && failure == null)
                {
                    if (request.IsFaulted || request.IsCanceled) failure = request.Exception != null ? request.Exception.GetBaseException().Message : "Request timeout";
                    else
                    {
                        HttpResponseMessage r = request.Result;
                        body = r.Content.ReadAsStringAsync().Result;
                        if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                return true;
            }
        }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? failure : null; } }
        public string text { get { return isDone ? body ?? "" : ""; } }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity's WWW, whose Dispose aborts the request and
        /// frees it; here the HttpClient task keeps running.
        /// </summary>
        public void Dispose() { }
    }
}
