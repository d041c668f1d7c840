// Stand-in server for Google (Tasks REST v1, OAuth2, the old Tasks web protocol, cookie sign-in) and for the maker's licence/version SOAP service; one HTTP server on 127.0.0.1, state in one data folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Formatting = Newtonsoft.Json.Formatting;

namespace GoogleServer
{
    public class TaskItem
    {
        public string Id, ListId, ParentId, Title, Notes, Due, Completed;
        public bool Hidden;
        public DateTime Updated;
    }

    public class ListItem
    {
        public string Id, Title;
        public DateTime Updated;
    }

    /// <summary>
    /// Everything the server keeps, saved as store.json in the data folder. Tasks are kept in
    /// sibling order.
    /// </summary>
    public class Store
    {
        public long SyncPoint = 1;
        public List<ListItem> Lists = new List<ListItem>();
        public List<TaskItem> Tasks = new List<TaskItem>();
        public HashSet<string> Codes = new HashSet<string>(), RefreshTokens = new HashSet<string>(), AccessTokens = new HashSet<string>();
        public Dictionary<string, string> Sessions = new Dictionary<string, string>();
    }

    public class Request
    {
        public string Method, Path, Body;
        public NameValueCollection Query, Form;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Cookies = new Dictionary<string, string>();

        public string Header(string name)
        {
            string v;
            return Headers.TryGetValue(name, out v) ? v : null;
        }
    }

    public class Response
    {
        public int Status = 200;
        public string ContentType = "text/html; charset=utf-8", Body = "";
        public List<string> Headers = new List<string>();

        public Response(int status, string body, string contentType = null)
        {
            Status = status;
            Body = body;
            ContentType = contentType ?? ContentType;
        }

        public static Response Json(int status, object o)
        {
            return new Response(status, JsonConvert.SerializeObject(o, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), "application/json; charset=utf-8");
        }

        public static Response Redirect(string location)
        {
            Response r = new Response(302, "<html><body>Moved</body></html>");
            r.Headers.Add("Location: " + location);
            return r;
        }
    }

    public class Server
    {
        private readonly string _dataDir;
        private readonly Dictionary<string, string> _accounts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly string _latestVersion, _minimumVersion;
        private readonly object _lock = new object();
        private TcpListener _listener;
        private Store _store;
        private int _port;

        public int Port { get { return _port; } }
        public string BaseUrl { get { return "http://127.0.0.1:" + _port; } }
        public Store Data { get { return _store; } }

        /// <summary>
        /// Port 0 takes a free port. Accounts come from accounts.txt in the data folder
        /// (email:password per line) and from AddAccount.
        /// </summary>
        public Server(int port, string dataDir, string latestVersion = "1.0.0.0", string minimumVersion = "1.0.0.0")
        {
            _port = port;
            _dataDir = dataDir;
            _latestVersion = latestVersion;
            _minimumVersion = minimumVersion;
            Directory.CreateDirectory(dataDir);
            string storeFile = Path.Combine(dataDir, "store.json");
            _store = File.Exists(storeFile) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(storeFile)) : new Store();
            if (_store.Lists.Count == 0)
                _store.Lists.Add(new ListItem { Id = NewId(), Title = "Default", Updated = DateTime.UtcNow });
            string accounts = Path.Combine(dataDir, "accounts.txt");
            if (File.Exists(accounts))
                foreach (string line in File.ReadAllLines(accounts))
                    AddAccount(line);
        }

        public void AddAccount(string emailColonPassword)
        {
            int ix = emailColonPassword.IndexOf(':');
            if (ix > 0)
                _accounts[emailColonPassword.Substring(0, ix).Trim()] = emailColonPassword.Substring(ix + 1).Trim();
        }

        public static void Main(string[] args)
        {
            int port = 8642;
            string data = "google-server-data", latest = "1.0.0.0", minimum = "1.0.0.0";
            List<string> accounts = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--data": data = args[i + 1]; break;
                    case "--account": accounts.Add(args[i + 1]); break;
                    case "--latest": latest = args[i + 1]; break;
                    case "--minimum": minimum = args[i + 1]; break;
                    default: Console.Error.WriteLine("Usage: GoogleServer [--port N] [--data DIR] [--account email:password]... [--latest V] [--minimum V]"); return;
                }
            }
            Server server = new Server(port, data, latest, minimum);
            accounts.ForEach(server.AddAccount);
            server.Start();
            Console.WriteLine("Google stand-in server at " + server.BaseUrl + " (data in " + Path.GetFullPath(data) + ")");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, _port);
            _listener.Start();
            _port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Serve(client));
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        // ---- HTTP/1.1, one request per connection ----

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    Request request = Read(stream);
                    if (request == null)
                        return;
                    Response response;
                    try
                    {
                        lock (_lock)
                            response = Handle(request);
                    }
                    catch (Exception e)
                    {
                        response = new Response(500, "Server error: " + e.Message, "text/plain");
                    }
                    byte[] body = Encoding.UTF8.GetBytes(response.Body ?? "");
                    StringBuilder head = new StringBuilder();
                    head.Append("HTTP/1.1 " + response.Status + " " + Reason(response.Status) + "\r\n");
                    head.Append("Content-Type: " + response.ContentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n");
                    foreach (string h in response.Headers)
                        head.Append(h + "\r\n");
                    byte[] headBytes = Encoding.ASCII.GetBytes(head.Append("\r\n").ToString());
                    stream.Write(headBytes, 0, headBytes.Length);
                    stream.Write(body, 0, body.Length);
                }
                catch (IOException)
                {
                }
            }
        }

        private static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 204: return "No Content";
                case 302: return "Found";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 404: return "Not Found";
                default: return "Error";
            }
        }

        private static string ReadLine(Stream s)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) != -1 && b != '\n')
                if (b != '\r')
                    sb.Append((char)b);
            return b == -1 && sb.Length == 0 ? null : sb.ToString();
        }

        private static byte[] ReadBytes(Stream s, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0, n;
            while (read < count && (n = s.Read(buffer, read, count - read)) > 0)
                read += n;
            return buffer;
        }

        private static Request Read(NetworkStream stream)
        {
            string line = ReadLine(stream);
            if (string.IsNullOrEmpty(line))
                return null;
            string[] parts = line.Split(' ');
            Request r = new Request { Method = parts[0] };
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int ix = line.IndexOf(':');
                if (ix > 0)
                    r.Headers[line.Substring(0, ix).Trim()] = line.Substring(ix + 1).Trim();
            }
            // A proxy-form request line carries the absolute URI; only its path and query count.
            Uri uri = new Uri(parts[1].StartsWith("/") ? "http://localhost" + parts[1] : parts[1]);
            r.Path = uri.AbsolutePath;
            r.Query = HttpUtility.ParseQueryString(uri.Query);
            if (string.Equals(r.Header("Expect"), "100-continue", StringComparison.OrdinalIgnoreCase))
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"), 0, 25);
            MemoryStream body = new MemoryStream();
            if (r.Header("Content-Length") != null)
                body.Write(ReadBytes(stream, int.Parse(r.Header("Content-Length"))), 0, int.Parse(r.Header("Content-Length")));
            else if (string.Equals(r.Header("Transfer-Encoding"), "chunked", StringComparison.OrdinalIgnoreCase))
            {
                int size;
                while ((size = Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16)) > 0)
                {
                    body.Write(ReadBytes(stream, size), 0, size);
                    ReadLine(stream);
                }
                ReadLine(stream);
            }
            r.Body = Encoding.UTF8.GetString(body.ToArray());
            r.Form = HttpUtility.ParseQueryString((r.Header("Content-Type") ?? "").Contains("form-urlencoded") ? r.Body : "");
            foreach (string pair in (r.Header("Cookie") ?? "").Split(';'))
            {
                int ix = pair.IndexOf('=');
                if (ix > 0)
                    r.Cookies[pair.Substring(0, ix).Trim()] = pair.Substring(ix + 1).Trim();
            }
            return r;
        }

        // ---- routing ----

        private Response Handle(Request r)
        {
            string p = r.Path;
            if (r.Header("SOAPAction") != null || (r.Method == "POST" && (r.Header("Content-Type") ?? "").Contains("xml")))
                return Soap(r);
            if (r.Method == "GET" && p.EndsWith("verifyLicenseKey.php5"))
                return new Response(200, "FAILED\n", "text/plain");
            if (p.StartsWith("/tasks/v1/"))
                return TasksApi(r, p.Substring("/tasks/v1/".Length).Split('/').Select(Uri.UnescapeDataString).ToArray());
            if (p == "/o/oauth2/auth")
                return Authorize(r);
            if (p == "/o/oauth2/token")
                return Token(r);
            if (p.EndsWith("/ServiceLogin"))
                return LoginForm(r);
            if (p.EndsWith("/ServiceLoginAuth") || p.EndsWith("/LoginAction2"))
                return LoginPost(r, p.StartsWith("/a/") ? p.Split('/')[2] : null);
            if (p == "/accounts/CheckCookie")
                return CheckCookie(r);
            if (p.StartsWith("/tasks/") && p.EndsWith("/r/ig") && r.Method == "POST")
                return OldProtocolPost(r);
            if (p.StartsWith("/tasks/") && p.EndsWith("/ig"))
                return OldProtocolIndex(r);
            return new Response(404, "Not found", "text/plain");
        }

        private string NewId()
        {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace('/', '_').Replace('+', '-').TrimEnd('=');
        }

        private void Changed()
        {
            _store.SyncPoint++;
            File.WriteAllText(Path.Combine(_dataDir, "store.json"), JsonConvert.SerializeObject(_store, Formatting.Indented));
        }

        // ---- the task store, shared by both protocols ----

        private ListItem FindList(string id)
        {
            return _store.Lists.FirstOrDefault(l => l.Id == id);
        }

        private TaskItem FindTask(string id)
        {
            return _store.Tasks.FirstOrDefault(t => t.Id == id);
        }

        private List<TaskItem> Children(string listId, string parentId)
        {
            return _store.Tasks.Where(t => t.ListId == listId && t.ParentId == parentId).ToList();
        }

        private List<TaskItem> Descendants(TaskItem task)
        {
            List<TaskItem> result = new List<TaskItem>();
            foreach (TaskItem child in Children(task.ListId, task.Id))
            {
                result.Add(child);
                result.AddRange(Descendants(child));
            }
            return result;
        }

        /// <summary>
        /// Puts the task (with its subtree) under parentId in listId, right after previousId, or
        /// first among its siblings when previousId is null.
        /// </summary>
        private void Place(TaskItem task, string listId, string parentId, string previousId)
        {
            List<TaskItem> subtree = Descendants(task);
            _store.Tasks.Remove(task);
            task.ListId = listId;
            task.ParentId = parentId;
            subtree.ForEach(t => t.ListId = listId);
            TaskItem previous = previousId == null ? null : FindTask(previousId);
            int index;
            if (previous != null && previous.ListId == listId && previous.ParentId == parentId)
                index = _store.Tasks.IndexOf(previous) + 1;
            else
            {
                TaskItem first = Children(listId, parentId).FirstOrDefault();
                index = first == null ? _store.Tasks.Count : _store.Tasks.IndexOf(first);
            }
            _store.Tasks.Insert(index, task);
            task.Updated = DateTime.UtcNow;
        }

        private void DeleteTask(TaskItem task)
        {
            foreach (TaskItem t in Descendants(task))
                _store.Tasks.Remove(t);
            _store.Tasks.Remove(task);
        }

        /// <summary>
        /// The first list is the default list, which can't be deleted.
        /// </summary>
        private bool DeleteList(ListItem list)
        {
            if (list == _store.Lists[0])
                return false;
            _store.Tasks.RemoveAll(t => t.ListId == list.Id);
            _store.Lists.Remove(list);
            return true;
        }

        private static string Rfc3339(DateTime utc)
        {
            return utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'");
        }

        // ---- OAuth2 ----

        private bool Authorized(Request r)
        {
            string auth = r.Header("Authorization") ?? "";
            return auth.StartsWith("Bearer ") && _store.AccessTokens.Contains(auth.Substring(7).Trim());
        }

        /// <summary>
        /// The sign-in stand-in: every visit grants access and shows the code in the title, as the
        /// out-of-band page does.
        /// </summary>
        private Response Authorize(Request r)
        {
            // Unlike Google, which checks client_id, redirect_uri and scope and sends the code to
            // a web redirect_uri, this stub reads none of the query and only shows the code on the
            // page.
            string code = "4/" + NewId();
            _store.Codes.Add(code);
            Changed();
            return new Response(200, "<html><head><title>Success code=" + code + "</title></head><body>Please copy this code, switch to your application and paste it there:<br><input id=\"code\" value=\"" + code + "\"></body></html>");
        }

        private Response Token(Request r)
        {
            // client_id, client_secret and redirect_uri are not read or checked here, unlike
            // Google's token endpoint, which requires the client credentials and rejects a code or
            // refresh token issued to another client.
            string grant = r.Form["grant_type"];
            string refresh = null;
            if (grant == "authorization_code" && r.Form["code"] != null && _store.Codes.Remove(r.Form["code"]))
            {
                refresh = "1/" + NewId();
                _store.RefreshTokens.Add(refresh);
            }
            else if (!(grant == "refresh_token" && r.Form["refresh_token"] != null && _store.RefreshTokens.Contains(r.Form["refresh_token"])))
                return Response.Json(400, new { error = "invalid_grant" });
            // expires_in is a fixed 3600, but nothing here enforces it. Authorized only checks
            // that the token is in the store, so an access token keeps working until the data
            // folder is cleared. Google stops accepting it after that time.
            string access = "ya29." + NewId();
            _store.AccessTokens.Add(access);
            Changed();
            return Response.Json(200, new { access_token = access, token_type = "Bearer", expires_in = 3600, refresh_token = refresh });
        }

        // ---- Tasks REST v1 ----

        private static Response Error(int code, string message)
        {
            return Response.Json(code, new { error = new { code = code, message = message, errors = new[] { new { domain = "global", reason = message, message = message } } } });
        }

        private object ApiList(ListItem l)
        {
            return new { kind = "tasks#taskList", id = l.Id, title = l.Title, updated = Rfc3339(l.Updated) };
        }

        /// <summary>
        /// The position is the task's place in its list's tree order, so it also orders siblings.
        /// </summary>
        private object ApiTask(TaskItem t, List<TaskItem> ordered)
        {
            return new
            {
                kind = "tasks#task", id = t.Id, title = t.Title, notes = t.Notes, parent = t.ParentId, updated = Rfc3339(t.Updated),
                position = (ordered ?? Ordered(t.ListId, null)).IndexOf(t).ToString("D20"), status = t.Completed != null ? "completed" : "needsAction",
                due = t.Due == null ? null : t.Due + "T00:00:00.000Z", completed = t.Completed, hidden = t.Hidden ? (bool?)true : null
            };
        }

        private static Response Page<T>(Request r, List<T> all, Func<T, object> convert, string kind)
        {
            int start = int.Parse(r.Query["pageToken"] ?? "0");
            int max = int.Parse(r.Query["maxResults"] ?? "100");
            List<object> items = all.Skip(start).Take(max).Select(convert).ToList();
            string next = start + max < all.Count ? (start + max).ToString() : null;
            return Response.Json(200, new { kind = kind, items = items, nextPageToken = next });
        }

        /// <summary>
        /// Every field is taken from the body, so a field that is left out clears title, notes, due
        /// and completion. This happens for PATCH as well as PUT, unlike the Tasks API, where PATCH
        /// changes only the fields that are sent.
        /// </summary>
        private void ApplyTask(TaskItem t, JObject body)
        {
            t.Title = (string)body["title"];
            t.Notes = (string)body["notes"];
            string due = (string)body["due"];
            t.Due = string.IsNullOrEmpty(due) ? null : due.Substring(0, 10);
            bool done = (string)body["status"] == "completed";
            t.Completed = done ? (string)body["completed"] ?? t.Completed ?? Rfc3339(DateTime.UtcNow) : null;
            if (body["hidden"] != null)
                t.Hidden = (bool)body["hidden"];
            t.Updated = DateTime.UtcNow;
        }

        private Response TasksApi(Request r, string[] s)
        {
            if (!Authorized(r))
                return Error(401, "Invalid Credentials");
            JObject body = r.Body.Length > 0 ? JsonConvert.DeserializeObject<JObject>(r.Body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new JObject();
            if (s.Length >= 3 && s[0] == "users" && s[2] == "lists")
            {
                if (s.Length == 3 && r.Method == "GET")
                    return Page(r, _store.Lists, ApiList, "tasks#taskLists");
                if (s.Length == 3 && r.Method == "POST")
                {
                    ListItem created = new ListItem { Id = NewId(), Title = (string)body["title"], Updated = DateTime.UtcNow };
                    _store.Lists.Add(created);
                    Changed();
                    return Response.Json(200, ApiList(created));
                }
                ListItem list = s.Length == 4 ? FindList(s[3]) : null;
                if (list == null)
                    return Error(404, "Not Found");
                if (r.Method == "GET")
                    return Response.Json(200, ApiList(list));
                if (r.Method == "DELETE")
                {
                    if (!DeleteList(list))
                        return Error(400, "Invalid Value");
                    Changed();
                    return new Response(204, "");
                }
                list.Title = (string)body["title"] ?? list.Title;
                list.Updated = DateTime.UtcNow;
                Changed();
                return Response.Json(200, ApiList(list));
            }
            if (s.Length < 3 || s[0] != "lists" || s[2] != "tasks" || FindList(s[1]) == null)
                return Error(404, "Not Found");
            string listId = s[1];
            if (s.Length == 3 && r.Method == "GET")
            {
                // Only showHidden is honoured. The Tasks API also filters on showCompleted,
                // showDeleted, dueMin, dueMax, completedMin, completedMax and updatedMin, which
                // this stub ignores, so every task comes back whatever those are set to.
                bool showHidden = r.Query["showHidden"] == "true";
                List<TaskItem> ordered = Ordered(listId, null);
                return Page(r, ordered.Where(t => showHidden || !t.Hidden).ToList(), t => ApiTask(t, ordered), "tasks#tasks");
            }
            if (s.Length == 3 && r.Method == "POST")
            {
                TaskItem created = new TaskItem { Id = NewId() };
                ApplyTask(created, body);
                _store.Tasks.Add(created);
                Place(created, listId, ParentIn(listId, r.Query["parent"]), r.Query["previous"]);
                Changed();
                return Response.Json(200, ApiTask(created, null));
            }
            TaskItem task = s.Length >= 4 ? FindTask(s[3]) : null;
            if (task == null || task.ListId != listId)
                return Error(404, "Not Found");
            if (s.Length == 5 && s[4] == "move" && r.Method == "POST")
                Place(task, listId, ParentIn(listId, r.Query["parent"]), r.Query["previous"]);
            else if (r.Method == "DELETE")
            {
                DeleteTask(task);
                Changed();
                return new Response(204, "");
            }
            else if (r.Method == "PUT" || r.Method == "PATCH")
                ApplyTask(task, body);
            else if (r.Method != "GET")
                return Error(400, "Invalid Value");
            Changed();
            return Response.Json(200, ApiTask(task, null));
        }

        /// <summary>
        /// A parent must be a task of the same list; anything else (the list id included) means
        /// top level.
        /// </summary>
        private string ParentIn(string listId, string parentId)
        {
            TaskItem parent = parentId == null ? null : FindTask(parentId);
            return parent != null && parent.ListId == listId ? parent.Id : null;
        }

        /// <summary>
        /// The tasks of a list in tree order: each task followed by its subtasks.
        /// </summary>
        private List<TaskItem> Ordered(string listId, string parentId)
        {
            List<TaskItem> result = new List<TaskItem>();
            foreach (TaskItem t in Children(listId, parentId))
            {
                result.Add(t);
                result.AddRange(Ordered(listId, t.Id));
            }
            return result;
        }

        // ---- cookie sign-in ----

        private string Session(Request r, string kind)
        {
            string value, email;
            return r.Cookies.TryGetValue(kind, out value) && _store.Sessions.TryGetValue(kind + ":" + value, out email) ? email : null;
        }

        private string SetSession(Response response, string kind, string email)
        {
            string value = NewId();
            _store.Sessions[kind + ":" + value] = email;
            response.Headers.Add("Set-Cookie: " + kind + "=" + value + "; Path=/");
            return value;
        }

        /// <summary>
        /// The address on this server for a continue URL that names Google's hosts.
        /// </summary>
        private string Local(string url)
        {
            Uri uri;
            return BaseUrl + (Uri.TryCreate(url ?? "", UriKind.Absolute, out uri) ? uri.PathAndQuery : "/tasks/ig");
        }

        private Response LoginForm(Request r)
        {
            Response response = new Response(200, "<html><head><title>Sign in</title></head><body><form id=\"gaia_loginform\" method=\"post\">"
                + "<input type=\"hidden\" name=\"continue\" value=\"" + HttpUtility.HtmlAttributeEncode(r.Query["continue"] ?? "") + "\" />"
                + "<input type=\"hidden\" name=\"service\" value=\"" + HttpUtility.HtmlAttributeEncode(r.Query["service"] ?? "") + "\" />"
                + "<input type=\"hidden\" name=\"GALX\" value=\"" + NewId() + "\" />"
                + "<input type=\"text\" name=\"Email\" value=\"\" /><input type=\"password\" name=\"Passwd\" />"
                + "<input type=\"submit\" name=\"signIn\" value=\"Sign in\" /></form></body></html>");
            response.Headers.Add("Set-Cookie: GALX=" + NewId() + "; Path=/");
            return response;
        }

        private Response LoginPost(Request r, string appsDomain)
        {
            string email = r.Form["Email"] ?? "", password;
            if (appsDomain != null && !_accounts.Keys.Any(a => a.EndsWith("@" + appsDomain, StringComparison.OrdinalIgnoreCase)))
                return new Response(200, "<html><body><div class=\"errormsg\">Sorry, you've reached a login page for a domain that isn't using Google Apps.</div></body></html>");
            if (!_accounts.TryGetValue(email, out password) || password != r.Form["Passwd"])
                return new Response(200, "<html><body><span class=\"errormsg\" id=\"errormsg_0_Passwd\">The username or password you entered is incorrect.</span></body></html>");
            Response response = Response.Redirect(BaseUrl + "/accounts/CheckCookie?continue=" + Uri.EscapeDataString(Local(r.Form["continue"])));
            foreach (string kind in new[] { "SID", "HSID", "SSID", "LSID" })
                SetSession(response, kind, email);
            Changed();
            return response;
        }

        private Response CheckCookie(Request r)
        {
            if (Session(r, "SID") == null)
                return Response.Redirect(BaseUrl + "/accounts/ServiceLogin");
            return Response.Redirect(Local(r.Query["continue"]));
        }

        // ---- the old Tasks web protocol ----

        /// <summary>
        /// The account of the Tasks cookie (GTL, or GTLHS on the apps pages), if it is valid.
        /// </summary>
        private string TasksSession(Request r)
        {
            return Session(r, r.Path.StartsWith("/tasks/a/") ? "GTLHS" : "GTL");
        }

        private Response OldProtocolIndex(Request r)
        {
            if (TasksSession(r) == null)
            {
                string email = Session(r, "SID");
                if (email == null)
                    return Response.Redirect(BaseUrl + "/accounts/ServiceLogin?service=goanna_mobile&continue=" + Uri.EscapeDataString(BaseUrl + r.Path));
                Response hop = Response.Redirect(BaseUrl + r.Path);
                SetSession(hop, r.Path.StartsWith("/tasks/a/") ? "GTLHS" : "GTL", email);
                Changed();
                return hop;
            }
            JObject t = Root(null);
            return new Response(200, "<html><head><title>Tasks</title><script>function _init(){_setup(" + new JObject(new JProperty("t", t)).ToString(Formatting.None) + ")}</script></head><body onload=\"_init()\"></body></html>");
        }

        private static long GoogleTime(DateTime utc)
        {
            return (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        /// <summary>
        /// The reply of the old protocol: every list, and the tasks of listId in tree order.
        /// </summary>
        private JObject Root(string listId)
        {
            JArray lists = new JArray(_store.Lists.Select(l => new JObject(new JProperty("id", l.Id), new JProperty("name", l.Title), new JProperty("type", "GROUP"), new JProperty("last_modified", GoogleTime(l.Updated)))));
            JArray tasks = new JArray();
            if (listId != null)
            {
                foreach (TaskItem t in Ordered(listId, null))
                {
                    tasks.Add(new JObject(new JProperty("id", t.Id), new JProperty("name", t.Title ?? ""), new JProperty("notes", t.Notes ?? ""),
                        new JProperty("task_date", t.Due == null ? "" : t.Due.Replace("-", "")), new JProperty("completed", t.Completed != null),
                        new JProperty("deleted", false), new JProperty("last_modified", GoogleTime(t.Updated)), new JProperty("type", "TASK"),
                        new JProperty("list_id", new JArray(listId)), new JProperty("child_id", new JArray(Children(listId, t.Id).Select(c => c.Id)))));
                }
            }
            return new JObject(new JProperty("latest_sync_point", _store.SyncPoint), new JProperty("response_time", GoogleTime(DateTime.UtcNow) / 1000),
                new JProperty("lists", lists), new JProperty("tasks", tasks));
        }

        private Response OldProtocolPost(Request r)
        {
            if (TasksSession(r) == null)
                return new Response(401, "Unauthorized", "text/plain");
            JObject request = JObject.Parse(r.Form["r"] ?? "{}");
            JArray results = new JArray();
            string getList = null;
            foreach (JObject a in (request["action_list"] as JArray ?? new JArray()).OfType<JObject>())
            {
                JObject result = new JObject(new JProperty("action_id", (string)a["action_id"]), new JProperty("result_type", "success"));
                int error = OldAction(a, result, ref getList);
                if (error != 0)
                {
                    result["result_type"] = "error";
                    result["error_code"] = error;
                }
                results.Add(result);
            }
            JObject root = Root(getList);
            root["results"] = results;
            return new Response(200, root.ToString(Formatting.None), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Runs one action of the old protocol. Returns 0, or an error code: 3 for the default
        /// list that can't be deleted, 5 for an unknown id or action.
        /// </summary>
        private int OldAction(JObject a, JObject result, ref string getList)
        {
            string type = (string)a["action_type"], id = (string)a["id"];
            JObject delta = a["entity_delta"] as JObject ?? new JObject();
            TaskItem task = id == null ? null : FindTask(id);
            ListItem list = id == null ? null : FindList(id);
            if (type == "get_all")
            {
                getList = (string)a["list_id"];
                return FindList(getList) == null ? 5 : 0;
            }
            if (type == "create" && (string)delta["entity_type"] == "GROUP")
            {
                ListItem created = new ListItem { Id = NewId(), Title = (string)delta["name"], Updated = DateTime.UtcNow };
                _store.Lists.Add(created);
                result["result_type"] = "new_entity";
                result["new_id"] = created.Id;
            }
            else if (type == "create")
            {
                string listId = (string)a["list_id"];
                if (FindList(listId) == null)
                    return 5;
                TaskItem created = new TaskItem { Id = NewId() };
                OldTaskDelta(created, delta);
                _store.Tasks.Add(created);
                Place(created, listId, ParentIn(listId, (string)a["parent_id"]), (string)a["prior_sibling_id"]);
                result["result_type"] = "new_entity";
                result["new_id"] = created.Id;
            }
            else if (type == "update" && (bool?)delta["deleted"] == true)
            {
                if (task != null)
                    DeleteTask(task);
                else if (list == null)
                    return 5;
                else if (!DeleteList(list))
                    return 3;
            }
            else if (type == "update" && task != null)
                OldTaskDelta(task, delta);
            else if (type == "update" && list != null)
            {
                list.Title = (string)delta["name"] ?? list.Title;
                list.Updated = DateTime.UtcNow;
            }
            else if (type == "move" && task != null)
            {
                // Between lists the task goes to the top level of dest_list; within a list it goes
                // under dest_parent after prior_sibling_id.
                string dest = (string)a["dest_list"] ?? task.ListId;
                if (FindList(dest) == null)
                    return 5;
                Place(task, dest, ParentIn(dest, (string)a["dest_parent"]), (string)a["prior_sibling_id"]);
            }
            else
                return 5;
            Changed();
            return 0;
        }

        /// <summary>
        /// A task's update sends all its fields, so a missing one (the client leaves out false and
        /// null) is cleared.
        /// </summary>
        private void OldTaskDelta(TaskItem t, JObject delta)
        {
            t.Title = (string)delta["name"];
            t.Notes = (string)delta["notes"];
            string date = (string)delta["task_date"];
            t.Due = string.IsNullOrEmpty(date) || date.Length != 8 ? null : date.Substring(0, 4) + "-" + date.Substring(4, 2) + "-" + date.Substring(6, 2);
            t.Completed = (bool?)delta["completed"] == true ? t.Completed ?? Rfc3339(DateTime.UtcNow) : null;
            t.Updated = DateTime.UtcNow;
        }

        // ---- licence and version service (SOAP 1.1) ----

        /// <summary>
        /// Answers by the name of the body's element. A licence-server stand-in always refuses, so
        /// ValidateKey is false; PostError and LogEvent are kept as files in the data folder.
        /// </summary>
        private Response Soap(Request r)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(r.Body);
            XmlElement call = doc.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").OfType<XmlElement>().First().ChildNodes.OfType<XmlElement>().First();
            string name = call.LocalName, result;
            switch (name)
            {
                case "ValidateKey": result = "false"; break;
                case "GetLatestVersion": result = _latestVersion; break;
                case "GetMinimumVersion": result = _minimumVersion; break;
                case "PostError":
                case "LogEvent":
                    File.WriteAllText(Path.Combine(_dataDir, name + "-" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff") + "-" + NewId() + ".xml"), call.OuterXml);
                    result = null;
                    break;
                default:
                    return new Response(500, Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>Unknown method " + name + "</faultstring></soap:Fault>"), "text/xml; charset=utf-8");
            }
            string inner = result == null ? "" : "<" + name + "Result>" + System.Security.SecurityElement.Escape(result) + "</" + name + "Result>";
            return new Response(200, Envelope("<" + name + "Response xmlns=\"" + call.NamespaceURI + "\">" + inner + "</" + name + "Response>"), "text/xml; charset=utf-8");
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" + body + "</soap:Body></soap:Envelope>";
        }
    }
}
