// Host-facing part of the Facebook stand-in (no game file uses it): a test's own user and friends, and the Graph API answers made from them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    internal static class FacebookTestUser
    {
        static string userId, userName;
        static readonly List<KeyValuePair<string, string>> friends = new List<KeyValuePair<string, string>>();
        static bool loginArmed;

        static FacebookTestUser() { Host.onReset += Reset; }

        /// <summary>Makes the next FB login succeed as this user; the Graph API then answers with this user and these friends (id, name).</summary>
        internal static void LogIn(string userId, string name, IEnumerable<(string id, string name)> friends)
        {
            FacebookTestUser.userId = userId;
            userName = name;
            FacebookTestUser.friends.Clear();
            if (friends != null) foreach (var f in friends) FacebookTestUser.friends.Add(new KeyValuePair<string, string>(f.id, f.name));
            loginArmed = true;
        }

        internal static string TakeLogin()
        {
            if (!loginArmed) return null;
            loginArmed = false;
            return userId;
        }

        internal static IEnumerable<string> FriendIds() { return friends.Select(f => f.Key).ToList(); }

        /// <summary>
        /// Only GET on a user node, that user's picture, and the logged-in user's own friends are
        /// answered; any other path or method gives an error.
        /// </summary>
        internal static Dictionary<string, object> Graph(string query, HttpMethod method)
        {
            int at = query.IndexOf('?');
            string path = at < 0 ? query : query.Substring(0, at);
            var args = new Dictionary<string, string>();
            if (at >= 0)
                foreach (string pair in query.Substring(at + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split(new[] { '=' }, 2);
                    args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
                }
            string[] parts = path.Trim('/').Split('/');
            AccessToken token = AccessToken.CurrentAccessToken;
            if (token == null) return Error("An active access token must be used to query information about the current user.", "OAuthException", 2500);
            if (method != HttpMethod.GET) return Error("Unsupported " + method.ToString().ToLowerInvariant() + " request.", "GraphMethodException", 100);

            string id = parts[0] == "me" ? token.UserId : parts[0];
            string name = id == userId ? userName : friends.Where(f => f.Key == id).Select(f => f.Value).FirstOrDefault();
            if (name == null) return Error("(#803) Some of the aliases you requested do not exist: " + parts[0], "OAuthException", 803);
            string fields = args.TryGetValue("fields", out string f0) ? f0 : "id,name";
            if (parts.Length == 1) return Node(id, name, fields);
            if (parts.Length == 2 && parts[1] == "friends" && id == userId)
            {
                var data = new List<object>();
                foreach (var friend in friends)
                {
                    Dictionary<string, object> node = Node(friend.Key, friend.Value, fields);
                    if (node.ContainsKey("error")) return node;
                    data.Add(node);
                }
                return new Dictionary<string, object> { { "data", data }, { "summary", new Dictionary<string, object> { { "total_count", (long)friends.Count } } } };
            }
            if (parts.Length == 2 && parts[1] == "picture") return Picture(id, args);
            return Error("Unknown path components: /" + string.Join("/", parts.Skip(1)), "OAuthException", 2500);
        }

        static Dictionary<string, object> Node(string id, string name, string fields)
        {
            var node = new Dictionary<string, object>();
            int space = name.IndexOf(' ');
            foreach (string field in fields.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                string key = field.Split('.', '{')[0];
                switch (key)
                {
                    case "id": node[key] = id; break;
                    case "name": node[key] = name; break;
                    case "first_name": node[key] = space < 0 ? name : name.Substring(0, space); break;
                    case "last_name": node[key] = space < 0 ? "" : name.Substring(space + 1); break;
                    case "picture": node[key] = Picture(id, Modifiers(field)); break;
                    default: return Error("(#100) Tried accessing nonexisting field (" + key + ") on node type (User)", "OAuthException", 100);
                }
            }
            return node;
        }

        static Dictionary<string, string> Modifiers(string field)
        {
            var args = new Dictionary<string, string>();
            foreach (string m in field.Split('.').Skip(1))
            {
                int open = m.IndexOf('(');
                if (open > 0 && m.EndsWith(")")) args[m.Substring(0, open)] = m.Substring(open + 1, m.Length - open - 2);
            }
            return args;
        }

        /// <summary>
        /// Every picture reports is_silhouette as true, whatever the user.
        /// </summary>
        static Dictionary<string, object> Picture(string id, Dictionary<string, string> args)
        {
            int size = args.TryGetValue("type", out string type) && type == "normal" ? 100 : type == "large" ? 200 : 50;
            int width = args.TryGetValue("width", out string w) && int.TryParse(w, out int wv) ? wv : size;
            int height = args.TryGetValue("height", out string h) && int.TryParse(h, out int hv) ? hv : args.ContainsKey("width") ? width : size;
            var data = new Dictionary<string, object>
            {
                { "height", (long)height },
                { "width", (long)width },
                { "is_silhouette", true },
                { "url", "https://graph.facebook.com/" + id + "/picture?width=" + width + "&height=" + height }
            };
            return new Dictionary<string, object> { { "data", data } };
        }

        static Dictionary<string, object> Error(string message, string type, int code)
        {
            var error = new Dictionary<string, object> { { "message", message }, { "type", type }, { "code", (long)code } };
            return new Dictionary<string, object> { { "error", error } };
        }

        static void Reset()
        {
            userId = userName = null;
            friends.Clear();
            loginArmed = false;
        }
    }
}
