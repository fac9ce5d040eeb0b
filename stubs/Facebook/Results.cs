// Stand-in for the Facebook SDK's result interfaces (IResult, ILoginResult, IGraphResult, IAppRequestResult, IShareResult): one answer, read from its JSON dictionary.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        readonly Dictionary<string, object> answer;

        internal FacebookResult(Dictionary<string, object> answer)
        {
            this.answer = answer;
            RawResult = JsonConvert.SerializeObject(answer);
            if (answer.TryGetValue("error", out object e) && e is Dictionary<string, object> error) Error = (string)error["message"];
        }

        public string Error { get; }
        public IDictionary<string, object> ResultDictionary { get { return answer; } }
        public string RawResult { get; }
        public bool Cancelled { get { return answer.ContainsKey("cancelled"); } }
        public AccessToken AccessToken { get; internal set; }
        public string RequestID { get { return answer.TryGetValue("request", out object id) ? (string)id : null; } }
        public IEnumerable<string> To { get { return answer.TryGetValue("to", out object to) ? ((List<object>)to).Cast<string>().ToList() : null; } }
        public string PostId { get { return answer.TryGetValue("post_id", out object id) ? (string)id : null; } }
    }
}
