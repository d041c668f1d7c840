// Stand-in for Google.Apis.Tasks.v1 (outside library, not served): the Tasks v1 REST client the code calls, sending real HTTP requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Google.Apis.Authentication;
using Google.Apis.Tasks.v1.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Google.Apis.Requests
{
    public class RequestError
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }
}

namespace Google.Apis.Tasks.v1.Data
{
    public class Task
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Notes { get; set; }
        public string Status { get; set; }
        public string Due { get; set; }
        public string Completed { get; set; }
        public string Parent { get; set; }
        public string Position { get; set; }
        public string Updated { get; set; }
        public Google.Apis.Requests.RequestError Error { get; set; }
    }

    public class TaskList
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Updated { get; set; }
        public Google.Apis.Requests.RequestError Error { get; set; }
    }

    public class Tasks
    {
        public IList<Task> Items { get; set; }
        public string NextPageToken { get; set; }
    }

    public class TaskLists
    {
        public IList<TaskList> Items { get; set; }
        public string NextPageToken { get; set; }
    }
}

namespace Google.Apis.Tasks.v1
{
    public class TasksService
    {
        /// <summary>
        /// Google's Tasks v1 address; set to another server's address to use a stand-in.
        /// </summary>
        public static string BaseUri = "https://www.googleapis.com/tasks/v1/";

        public IAuthenticator Authenticator { get; private set; }
        public TasksResource Tasks { get; private set; }
        public TasklistsResource Tasklists { get; private set; }

        public TasksService(IAuthenticator authenticator)
        {
            Authenticator = authenticator;
            Tasks = new TasksResource(this);
            Tasklists = new TasklistsResource(this);
        }
    }

    /// <summary>
    /// One REST call: Fetch sends it (authenticated) and returns the parsed reply.
    /// </summary>
    public class ServiceRequest<T>
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };

        private readonly TasksService _service;
        private readonly string _method;
        private readonly string _path;
        private readonly Dictionary<string, string> _query = new Dictionary<string, string>();
        protected object _body;

        internal ServiceRequest(TasksService service, string method, string path, object body)
        {
            _service = service;
            _method = method;
            _path = path;
            _body = body;
        }

        protected string Get(string key)
        {
            string v;
            return _query.TryGetValue(key, out v) ? v : null;
        }

        protected void Set(string key, string value)
        {
            _query.Remove(key);
            if (value != null)
                _query.Add(key, value);
        }

        public T Fetch()
        {
            string url = TasksService.BaseUri.TrimEnd('/') + "/" + _path;
            if (_query.Count > 0)
                url += "?" + string.Join("&", _query.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value)));
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = _method;
            if (_service.Authenticator != null)
                _service.Authenticator.ApplyAuthenticationToRequest(request);
            string json = Google.Http.Send(request, _body == null ? null : JsonConvert.SerializeObject(_body, Settings), "application/json");
            if (typeof(T) == typeof(string))
                return (T)(object)json;
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        internal static string Esc(string s)
        {
            return Uri.EscapeDataString(s ?? "");
        }
    }

    /// <summary>
    /// Unlike the library's resource, this one offers no Get, Patch or Clear request for tasks.
    /// </summary>
    public class TasksResource
    {
        private readonly TasksService _service;

        internal TasksResource(TasksService service)
        {
            _service = service;
        }

        public ListRequest List(string tasklist)
        {
            return new ListRequest(_service, "lists/" + ServiceRequest<Task>.Esc(tasklist) + "/tasks");
        }

        public ServiceRequest<Task> Insert(Task body, string tasklist)
        {
            return new ServiceRequest<Task>(_service, "POST", "lists/" + ServiceRequest<Task>.Esc(tasklist) + "/tasks", body);
        }

        public ServiceRequest<string> Delete(string tasklist, string task)
        {
            return new ServiceRequest<string>(_service, "DELETE", TaskPath(tasklist, task), null);
        }

        public MoveRequest Move(string tasklist, string task)
        {
            return new MoveRequest(_service, TaskPath(tasklist, task) + "/move");
        }

        public UpdateRequest Update(Task body, string tasklist, string task)
        {
            return new UpdateRequest(_service, TaskPath(tasklist, task), body);
        }

        private static string TaskPath(string tasklist, string task)
        {
            return "lists/" + ServiceRequest<Task>.Esc(tasklist) + "/tasks/" + ServiceRequest<Task>.Esc(task);
        }

        public class ListRequest : ServiceRequest<Data.Tasks>
        {
            internal ListRequest(TasksService s, string path) : base(s, "GET", path, null) { }

            /// <summary>
            /// The Tasks API list call also accepts showCompleted, showDeleted and date filters,
            /// but this request cannot send any of them.
            /// </summary>
            public bool? ShowHidden
            {
                get { return Get("showHidden") == null ? (bool?)null : Get("showHidden") == "true"; }
                set { Set("showHidden", value == null ? null : value.Value ? "true" : "false"); }
            }
            public string MaxResults { get { return Get("maxResults"); } set { Set("maxResults", value); } }
            public string PageToken { get { return Get("pageToken"); } set { Set("pageToken", value); } }
        }

        public class MoveRequest : ServiceRequest<Task>
        {
            internal MoveRequest(TasksService s, string path) : base(s, "POST", path, null) { }

            public string Parent { get { return Get("parent"); } set { Set("parent", value); } }
            public string Previous { get { return Get("previous"); } set { Set("previous", value); } }
        }

        public class UpdateRequest : ServiceRequest<Task>
        {
            internal UpdateRequest(TasksService s, string path, Task body) : base(s, "PUT", path, body) { }

            public Task Body { get { return (Task)_body; } }
        }
    }

    /// <summary>
    /// The library's resource also offers Get and Patch for task lists; this one does not.
    /// </summary>
    public class TasklistsResource
    {
        private readonly TasksService _service;

        internal TasklistsResource(TasksService service)
        {
            _service = service;
        }

        public ListRequest List()
        {
            return new ListRequest(_service);
        }

        public ServiceRequest<TaskList> Insert(TaskList body)
        {
            return new ServiceRequest<TaskList>(_service, "POST", "users/@me/lists", body);
        }

        public ServiceRequest<string> Delete(string tasklist)
        {
            return new ServiceRequest<string>(_service, "DELETE", "users/@me/lists/" + ServiceRequest<TaskList>.Esc(tasklist), null);
        }

        public ServiceRequest<TaskList> Update(TaskList body, string tasklist)
        {
            return new ServiceRequest<TaskList>(_service, "PUT", "users/@me/lists/" + ServiceRequest<TaskList>.Esc(tasklist), body);
        }

        public class ListRequest : ServiceRequest<TaskLists>
        {
            internal ListRequest(TasksService s) : base(s, "GET", "users/@me/lists", null) { }

            public string MaxResults { get { return Get("maxResults"); } set { Set("maxResults", value); } }
            public string PageToken { get { return Get("pageToken"); } set { Set("pageToken", value); } }
        }
    }
}
