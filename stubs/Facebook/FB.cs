// Stand-in for Facebook.Unity.FB (Facebook SDK): answers on the next frame, in process; nobody is logged in unless a test's FacebookTestUser.LogIn armed the next login.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public static class FB
    {
        static bool initCalled, initialized;
        static int serial;

        static FB() { Host.onReset += Reset; }

        public static bool IsInitialized { get { return initialized; } }
        public static bool IsLoggedIn { get { return initialized && AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            initCalled = true;
            Host.Later(() =>
            {
                initialized = true;
                Debug.Log("FB.Init done");
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            Ready("ActivateApp");
            Debug.Log("FB.ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn("LogInWithReadPermissions", permissions, callback); }
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn("LogInWithPublishPermissions", permissions, callback); }

        public static void LogOut()
        {
            Ready("LogOut");
            AccessToken.CurrentAccessToken = null;
            Debug.Log("FB.LogOut");
        }

        /// <summary>
        /// formData is ignored and any method but GET answers with an error, while the real FB.API
        /// sends the request to the Graph API; every answer here is built by
        /// FacebookTestUser.Graph, without any network.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Ready("API");
            Host.Later(() =>
            {
                var result = new FacebookResult(FacebookTestUser.Graph(query, method));
                Debug.Log("FB.API " + method + " " + query + (result.Error != null ? " : " + result.Error : ""));
                if (callback != null) callback(result);
            });
        }

        /// <summary>
        /// No request dialog is shown and filters, data and title are ignored: recipients are taken
        /// at once from to, or from the test friends, and the request is cancelled when nobody is
        /// logged in, while the SDK lets the player pick and send.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Ready("AppRequest");
            Host.Later(() =>
            {
                List<string> ids = new List<string>();
                if (IsLoggedIn)
                {
                    ids = (to ?? FacebookTestUser.FriendIds()).Where(id => excludeIds == null || !excludeIds.Contains(id)).Distinct().ToList();
                    if (maxRecipients.HasValue && to == null) ids = ids.Take(maxRecipients.Value).ToList();
                }
                var answer = ids.Count == 0 ? Cancelled() : new Dictionary<string, object> { { "request", (++serial).ToString() }, { "to", ids.Cast<object>().ToList() } };
                Debug.Log("FB.AppRequest \"" + message + "\" " + (ids.Count == 0 ? "cancelled" : "to " + string.Join(",", ids)));
                if (callback != null) callback(new FacebookResult(answer));
            });
        }

        /// <summary>
        /// toId, linkCaption, linkDescription, picture and mediaSource are ignored, and no share
        /// dialog appears; the post succeeds exactly when someone is logged in.
        /// </summary>
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Share("FeedShare", link, linkName, callback);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Share("ShareLink", contentURL, contentTitle, callback);
        }

        static void Share(string call, Uri link, string title, FacebookDelegate<IShareResult> callback)
        {
            Ready(call);
            Host.Later(() =>
            {
                var answer = IsLoggedIn ? new Dictionary<string, object> { { "post_id", AccessToken.CurrentAccessToken.UserId + "_" + (++serial) } } : Cancelled();
                Debug.Log("FB." + call + " " + link + " \"" + title + "\" " + (IsLoggedIn ? "posted" : "cancelled"));
                if (callback != null) callback(new FacebookResult(answer));
            });
        }

        /// <summary>
        /// No login dialog appears: the login succeeds only when FacebookTestUser armed it or a
        /// token already exists, and every asked permission is granted and none declined, while the
        /// SDK lets the player refuse.
        /// </summary>
        static void LogIn(string call, IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Ready(call);
            List<string> asked = permissions == null ? new List<string>() : permissions.ToList();
            Host.Later(() =>
            {
                AccessToken current = AccessToken.CurrentAccessToken;
                string userId = FacebookTestUser.TakeLogin() ?? (current != null ? current.UserId : null);
                var result = new FacebookResult(Cancelled());
                if (userId != null)
                {
                    bool same = current != null && current.UserId == userId;
                    List<string> granted = new[] { "public_profile" }.Concat(same ? current.Permissions : new string[0]).Concat(asked).Distinct().ToList();
                    var token = new AccessToken(same ? current.TokenString : Guid.NewGuid().ToString("N"), userId, DateTime.UtcNow.AddDays(60), granted);
                    AccessToken.CurrentAccessToken = token;
                    result = new FacebookResult(new Dictionary<string, object>
                    {
                        { "access_token", token.TokenString },
                        { "user_id", userId },
                        { "expiration_timestamp", new DateTimeOffset(token.ExpirationTime).ToUnixTimeSeconds().ToString() },
                        { "permissions", string.Join(",", granted) },
                        { "granted_permissions", granted.Cast<object>().ToList() },
                        { "declined_permissions", new List<object>() }
                    }) { AccessToken = token };
                }
                Debug.Log("FB." + call + (result.Cancelled ? " cancelled" : " logged in " + userId));
                if (callback != null) callback(result);
            });
        }

        static Dictionary<string, object> Cancelled() { return new Dictionary<string, object> { { "cancelled", true } }; }

        static void Ready(string call)
        {
            if (!initCalled) throw new NullReferenceException("FB." + call + ": the Facebook object is not loaded; FB.Init() must be called first.");
        }

        static void Reset()
        {
            initCalled = initialized = false;
            serial = 0;
            AccessToken.CurrentAccessToken = null;
        }
    }
}
