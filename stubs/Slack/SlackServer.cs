// Stands in for the Slack Web API (https://slack.com/api/{method}) that module 075's client calls: chat.postMessage,
// chat.postEphemeral, chat.scheduleMessage, chat.update, chat.delete, conversations.list/info/create/archive/close/open/
// history/replies, users.list/info, usergroups.list and team.info, with Bearer token auth, cursor paging, JSON or
// form-encoded bodies, and a per-minute rate limit answered with 429 and Retry-After.
// An in-memory HttpListener on http://127.0.0.1:{port}/api/; the module reaches it through SLACK_API_URL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Slack.Stub
{
    public class SlackServer
    {
        private readonly List<JObject> _channels = new List<JObject>();
        private readonly Dictionary<string, List<JObject>> _messages = new Dictionary<string, List<JObject>>();
        private readonly List<JObject> _scheduled = new List<JObject>();
        private readonly List<JObject> _users = new List<JObject>();
        private readonly List<JObject> _userGroups = new List<JObject>();
        private readonly object _lock = new object();
        private HttpListener _listener;
        private int _nextId = 1;
        private long _lastTs;
        private DateTime _windowStart = DateTime.UtcNow;
        private int _windowRequests;

        public string Token { get; }
        public string TeamId { get; } = "T0000001";
        public string UserId { get; }
        public string GeneralId { get; }
        /// <summary>Requests allowed per minute; 0 means no limit.</summary>
        public int RateLimit { get; set; }

        public SlackServer(string token = "xoxb-stand-in")
        {
            Token = token;
            UserId = AddUser("bot", "Stand-in Bot");
            GeneralId = AddChannel("general", false, UserId);
            lock (_lock)
            {
                Channel(GeneralId)["is_general"] = true;
            }
        }

        /// <summary>A team member; profile fields, if given, are keyed by field id ({"title", "value"}).</summary>
        public string AddUser(string name, string realName, JObject profileFields = null)
        {
            lock (_lock)
            {
                var id = "U" + NextId();
                _users.Add(new JObject
                {
                    ["id"] = id, ["team_id"] = TeamId, ["name"] = name, ["real_name"] = realName, ["deleted"] = false,
                    ["tz"] = "Europe/London", ["tz_label"] = "Greenwich Mean Time", ["tz_offset"] = 0, ["updated"] = Now(),
                    ["profile"] = new JObject { ["real_name"] = realName, ["first_name"] = realName.Split(' ')[0], ["team"] = TeamId, ["fields"] = profileFields },
                });
                foreach (var channel in _channels.Where(c => (bool)c["is_general"]))
                {
                    ((JArray)channel["members"]).Add(id);
                }
                return id;
            }
        }

        public string AddChannel(string name, bool isPrivate, string creator)
        {
            lock (_lock)
            {
                var id = "C" + NextId();
                _channels.Add(new JObject
                {
                    ["id"] = id, ["name"] = name, ["name_normalized"] = name, ["created"] = Now(), ["creator"] = creator,
                    ["is_channel"] = true, ["is_group"] = false, ["is_im"] = false, ["is_mpim"] = false, ["is_private"] = isPrivate,
                    ["is_archived"] = false, ["is_general"] = false, ["is_member"] = true, ["context_team_id"] = TeamId,
                    ["topic"] = new JObject { ["value"] = "", ["creator"] = "", ["last_set"] = 0 },
                    ["purpose"] = new JObject { ["value"] = "", ["creator"] = "", ["last_set"] = 0 },
                    ["members"] = new JArray(_users.Select(u => (string)u["id"]).Where(u => u == creator || name == "general")),
                });
                _messages[id] = new List<JObject>();
                return id;
            }
        }

        /// <summary>A user group; a disabled one carries its date_delete.</summary>
        public string AddUserGroup(string handle, string name, string member, bool disabled = false)
        {
            lock (_lock)
            {
                var id = "S" + NextId();
                _userGroups.Add(new JObject
                {
                    ["id"] = id, ["team_id"] = TeamId, ["handle"] = handle, ["name"] = name, ["description"] = name,
                    ["date_create"] = Now(), ["created_by"] = UserId, ["date_update"] = Now(), ["updated_by"] = UserId,
                    ["date_delete"] = disabled ? Now() : 0, ["deleted_by"] = disabled ? UserId : null, ["users"] = new JArray(member),
                });
                return id;
            }
        }

        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/api/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener?.Stop();
            _listener?.Close();
        }

        private void Listen()
        {
            var listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                JObject body;
                lock (_lock)
                {
                    body = Handle(context.Request, response);
                }
                var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                Console.Error.WriteLine(e);
            }
            finally
            {
                response.Close();
            }
        }

        private JObject Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            // All methods share one count in a fixed one-minute window, unlike Slack, which sets
            // its limits per method and per workspace.
            if (RateLimit > 0)
            {
                if ((DateTime.UtcNow - _windowStart).TotalSeconds >= 60)
                {
                    _windowStart = DateTime.UtcNow;
                    _windowRequests = 0;
                }
                if (++_windowRequests > RateLimit)
                {
                    response.StatusCode = 429;
                    response.AddHeader("Retry-After", Math.Max(1, (int)Math.Ceiling(60 - (DateTime.UtcNow - _windowStart).TotalSeconds)).ToString(CultureInfo.InvariantCulture));
                    return Error("ratelimited");
                }
            }
            // The token is read only from the Authorization header; Slack also takes it as a token
            // argument in a form body, which this stub answers with not_authed.
            var auth = request.Headers["Authorization"];
            if (string.IsNullOrEmpty(auth))
            {
                return Error("not_authed");
            }
            if (auth != "Bearer " + Token)
            {
                return Error("invalid_auth");
            }
            JObject args;
            try
            {
                args = ReadArguments(request);
            }
            catch (JsonException)
            {
                return Error("invalid_json");
            }
            switch (request.Url.AbsolutePath.Substring("/api/".Length))
            {
                case "chat.postMessage": return PostMessage(args);
                case "chat.postEphemeral": return PostEphemeral(args);
                case "chat.scheduleMessage": return ScheduleMessage(args);
                case "chat.update": return UpdateMessage(args);
                case "chat.delete": return DeleteMessage(args);
                case "conversations.list": return ListChannels(args);
                case "conversations.info": return ChannelInfo(args);
                case "conversations.create": return CreateChannel(args);
                case "conversations.archive": return ArchiveChannel(args);
                case "conversations.close": return CloseChannel(args);
                case "conversations.open": return OpenChannel(args);
                case "conversations.history": return History(args);
                case "conversations.replies": return Replies(args);
                case "users.list": return Page(args, "members", _users.Where(u => Empty(args, "team_id") || (string)u["team_id"] == (string)args["team_id"]));
                case "users.info": return Found(_users.FirstOrDefault(u => (string)u["id"] == (string)args["user"]), "user", "user_not_found");
                case "usergroups.list": return ListUserGroups(args);
                case "team.info": return TeamInfo(args);
                default:
                    response.StatusCode = 404;
                    return Error("unknown_method");
            }
        }

        /// <summary>
        /// Arguments are read only from the request body; query-string arguments, which Slack
        /// accepts, are ignored here.
        /// </summary>
        private static JObject ReadArguments(HttpListenerRequest request)
        {
            string text;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            if ((request.ContentType ?? "").StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
            {
                var token = JToken.Parse(text.Length == 0 ? "{}" : text);
                return token as JObject ?? throw new JsonException("json_not_object");
            }
            var args = new JObject();
            var form = HttpUtility.ParseQueryString(text);
            foreach (var key in form.AllKeys.Where(k => k != null))
            {
                args[key] = form[key];
            }
            return args;
        }

        private JObject PostMessage(JObject args)
        {
            // Only channel IDs are found here; Slack's chat.postMessage also takes a channel name.
            var channel = Channel((string)args["channel"]);
            if (channel == null) return Error("channel_not_found");
            if ((bool)channel["is_archived"]) return Error("is_archived");
            // Text is required here even when blocks or attachments are given; Slack accepts
            // either of those in place of text.
            if (Empty(args, "text")) return Error("no_text");
            var message = NewMessage(args);
            var thread = (string)args["thread_ts"];
            if (!string.IsNullOrEmpty(thread))
            {
                var parent = _messages[(string)channel["id"]].FirstOrDefault(m => (string)m["ts"] == thread);
                if (parent == null) return Error("thread_not_found");
                parent["thread_ts"] = thread;
                parent["reply_count"] = ((int?)parent["reply_count"] ?? 0) + 1;
                message["thread_ts"] = thread;
                if (Flag(args, "reply_broadcast")) message["subtype"] = "thread_broadcast";
            }
            _messages[(string)channel["id"]].Add(message);
            return Ok(new JObject { ["channel"] = channel["id"], ["ts"] = message["ts"], ["message"] = message });
        }

        private JObject PostEphemeral(JObject args)
        {
            var channel = Channel((string)args["channel"]);
            if (channel == null) return Error("channel_not_found");
            if ((bool)channel["is_archived"]) return Error("is_archived");
            if (Empty(args, "text")) return Error("no_text");
            if (!((JArray)channel["members"]).Any(m => (string)m == (string)args["user"])) return Error("user_not_in_channel");
            return Ok(new JObject { ["message_ts"] = NextTs() });
        }

        private JObject ScheduleMessage(JObject args)
        {
            var channel = Channel((string)args["channel"]);
            if (channel == null) return Error("channel_not_found");
            if (Empty(args, "text")) return Error("no_text");
            if (!long.TryParse((string)args["post_at"], out var postAt)) return Error("invalid_time");
            if (postAt <= Now()) return Error("time_in_past");
            if (postAt > Now() + 120 * 86400) return Error("time_too_far");
            var message = NewMessage(args);
            message.Remove("ts");
            var id = "Q" + NextId();
            _scheduled.Add(new JObject { ["id"] = id, ["channel"] = channel["id"], ["post_at"] = postAt, ["message"] = message });
            return Ok(new JObject { ["channel"] = channel["id"], ["scheduled_message_id"] = id, ["post_at"] = postAt, ["message"] = message });
        }

        private JObject UpdateMessage(JObject args)
        {
            var message = Message(args, out var error);
            if (message == null) return error;
            if ((string)message["user"] != UserId) return Error("cant_update_message");
            if (!Empty(args, "text"))
            {
                message["text"] = args["text"];
                message["edited"] = new JObject { ["user"] = UserId, ["ts"] = NextTs() };
            }
            return Ok(new JObject { ["channel"] = args["channel"], ["ts"] = message["ts"], ["text"] = message["text"], ["message"] = message });
        }

        private JObject DeleteMessage(JObject args)
        {
            var message = Message(args, out var error);
            if (message == null) return error;
            if ((string)message["user"] != UserId) return Error("cant_delete_message");
            _messages[(string)args["channel"]].Remove(message);
            return Ok(new JObject { ["channel"] = args["channel"], ["ts"] = message["ts"] });
        }

        private JObject ListChannels(JObject args)
        {
            var types = (Empty(args, "types") ? "public_channel" : (string)args["types"]).Split(',');
            var channels = _channels.Where(c => types.Contains(TypeOf(c))
                && !(Flag(args, "exclude_archived") && (bool)c["is_archived"])
                && (Empty(args, "team_id") || (string)args["team_id"] == TeamId));
            return Page(args, "channels", channels.Select(Public));
        }

        private JObject ChannelInfo(JObject args)
        {
            var channel = Channel((string)args["channel"]);
            if (channel == null) return Error("channel_not_found");
            var result = Public(channel);
            if (Flag(args, "include_num_members")) result["num_members"] = ((JArray)channel["members"]).Count;
            return Ok(new JObject { ["channel"] = result });
        }

        private JObject CreateChannel(JObject args)
        {
            var name = (string)args["name"] ?? "";
            if (name.Length == 0 || name.Length > 80) return Error("invalid_name_required");
            if (!Regex.IsMatch(name, "^[a-z0-9_-]+$")) return Error("invalid_name_specials");
            if (_channels.Any(c => (string)c["name"] == name)) return Error("name_taken");
            if (!Empty(args, "team_id") && (string)args["team_id"] != TeamId) return Error("team_not_found");
            var id = AddChannel(name, Flag(args, "is_private"), UserId);
            return Ok(new JObject { ["channel"] = Public(Channel(id)) });
        }

        private JObject ArchiveChannel(JObject args)
        {
            var channel = Channel((string)args["channel"]);
            if (channel == null) return Error("channel_not_found");
            if ((bool)channel["is_general"]) return Error("cant_archive_general");
            if ((bool)channel["is_archived"]) return Error("already_archived");
            channel["is_archived"] = true;
            return Ok(new JObject());
        }

        private JObject CloseChannel(JObject args)
        {
            var channel = Channel((string)args["channel"]);
            if (channel == null) return Error("channel_not_found");
            if (!(bool)channel["is_im"] && !(bool)channel["is_mpim"]) return Error("method_not_supported_for_channel_type");
            var wasOpen = (bool)channel["is_open"];
            channel["is_open"] = false;
            return Ok(wasOpen ? new JObject() : new JObject { ["no_op"] = true, ["already_closed"] = true });
        }

        private JObject OpenChannel(JObject args)
        {
            JObject channel;
            if (!Empty(args, "channel"))
            {
                channel = Channel((string)args["channel"]);
                if (channel == null || !((bool)channel["is_im"] || (bool)channel["is_mpim"])) return Error("channel_not_found");
            }
            else
            {
                if (Empty(args, "users")) return Error("users_list_not_supplied");
                var others = ((string)args["users"]).Split(',').Where(u => u != UserId).Distinct().OrderBy(u => u).ToList();
                if (others.Any(u => _users.All(x => (string)x["id"] != u))) return Error("user_not_found");
                if (others.Count == 0) return Error("cannot_dm_bot");
                var members = new JArray(others.Concat(new[] { UserId }).OrderBy(u => u));
                channel = _channels.FirstOrDefault(c => ((bool)c["is_im"] || (bool)c["is_mpim"]) && JToken.DeepEquals(c["members"], members));
                if (channel == null)
                {
                    var im = others.Count == 1;
                    var id = (im ? "D" : "G") + NextId();
                    channel = new JObject
                    {
                        ["id"] = id, ["name"] = im ? id : "mpdm-" + string.Join("--", members), ["created"] = Now(), ["creator"] = UserId,
                        ["is_channel"] = false, ["is_group"] = false, ["is_im"] = im, ["is_mpim"] = !im, ["is_private"] = true,
                        ["is_archived"] = false, ["is_general"] = false, ["is_member"] = true, ["user"] = im ? others[0] : null,
                        ["members"] = members,
                    };
                    _channels.Add(channel);
                    _messages[id] = new List<JObject>();
                }
            }
            var alreadyOpen = (bool?)channel["is_open"] ?? false;
            channel["is_open"] = true;
            var result = Flag(args, "return_im") ? Public(channel) : new JObject { ["id"] = channel["id"] };
            return Ok(new JObject { ["no_op"] = alreadyOpen, ["already_open"] = alreadyOpen, ["channel"] = result });
        }

        private JObject History(JObject args)
        {
            var channel = Channel((string)args["channel"]);
            if (channel == null) return Error("channel_not_found");
            // Scheduled messages are posted only when conversations.history is called, and then
            // for every channel at once; Slack posts them at their post_at whatever method is
            // called.
            Deliver();
            var inclusive = Flag(args, "inclusive");
            var oldest = Empty(args, "oldest") ? 0m : decimal.Parse((string)args["oldest"], CultureInfo.InvariantCulture);
            var latest = Empty(args, "latest") ? decimal.MaxValue : decimal.Parse((string)args["latest"], CultureInfo.InvariantCulture);
            var messages = _messages[(string)channel["id"]]
                .Where(m => m["thread_ts"] == null || (string)m["thread_ts"] == (string)m["ts"] || (string)m["subtype"] == "thread_broadcast")
                .Where(m =>
                {
                    var ts = decimal.Parse((string)m["ts"], CultureInfo.InvariantCulture);
                    return inclusive ? ts >= oldest && ts <= latest : ts > oldest && ts < latest;
                })
                .OrderByDescending(m => (string)m["ts"], StringComparer.Ordinal);
            var page = Page(args, "messages", messages);
            if (!(bool)page["ok"]) return page;
            page["has_more"] = (string)page["response_metadata"]["next_cursor"] != "";
            return page;
        }

        private JObject Replies(JObject args)
        {
            var channel = Channel((string)args["channel"]);
            if (channel == null) return Error("channel_not_found");
            var thread = (string)args["ts"];
            var messages = _messages[(string)channel["id"]]
                .Where(m => (string)m["ts"] == thread || (string)m["thread_ts"] == thread)
                .OrderBy(m => (string)m["ts"], StringComparer.Ordinal).ToList();
            if (messages.Count == 0) return Error("thread_not_found");
            var page = Page(args, "messages", messages);
            if (!(bool)page["ok"]) return page;
            page["has_more"] = (string)page["response_metadata"]["next_cursor"] != "";
            return page;
        }

        private JObject ListUserGroups(JObject args)
        {
            if (!Empty(args, "team_id") && (string)args["team_id"] != TeamId) return Error("team_not_found");
            var groups = _userGroups.Where(g => Flag(args, "include_disabled") || (long)g["date_delete"] == 0).Select(g =>
            {
                var group = (JObject)g.DeepClone();
                var users = (JArray)group["users"];
                if (Flag(args, "include_count")) group["user_count"] = users.Count;
                if (!Flag(args, "include_users")) group.Remove("users");
                return group;
            });
            return Ok(new JObject { ["usergroups"] = new JArray(groups) });
        }

        private JObject TeamInfo(JObject args)
        {
            if (!Empty(args, "team") && (string)args["team"] != TeamId) return Error("team_not_found");
            return Ok(new JObject
            {
                ["team"] = new JObject
                {
                    ["id"] = TeamId, ["name"] = "Stand-in Workspace", ["domain"] = "stand-in", ["email_domain"] = "example.com",
                    ["icon"] = new JObject { ["image_34"] = "http://127.0.0.1/icon-34.png", ["image_132"] = "http://127.0.0.1/icon-132.png" },
                },
            });
        }

        /// <summary>Posts the scheduled messages whose time has come.</summary>
        private void Deliver()
        {
            foreach (var due in _scheduled.Where(s => (long)s["post_at"] <= Now()).ToList())
            {
                var message = (JObject)due["message"];
                message["ts"] = NextTs();
                _messages[(string)due["channel"]].Add(message);
                _scheduled.Remove(due);
            }
        }

        /// <summary>One page of records from the offset the cursor names, with the next cursor ("" on the last page).</summary>
        private static JObject Page(JObject args, string name, IEnumerable<JObject> records)
        {
            var all = records.ToList();
            var offset = 0;
            if (!Empty(args, "cursor"))
            {
                var cursor = (string)args["cursor"];
                if (!cursor.StartsWith("next:", StringComparison.Ordinal) || !int.TryParse(cursor.Substring(5), out offset)) return Error("invalid_cursor");
            }
            var limit = Empty(args, "limit") || (int)args["limit"] <= 0 ? 100 : Math.Min(1000, (int)args["limit"]);
            var next = offset + limit < all.Count ? "next:" + (offset + limit) : "";
            return Ok(new JObject { [name] = new JArray(all.Skip(offset).Take(limit)), ["response_metadata"] = new JObject { ["next_cursor"] = next } });
        }

        private JObject Message(JObject args, out JObject error)
        {
            error = null;
            var channel = Channel((string)args["channel"]);
            if (channel == null)
            {
                error = Error("channel_not_found");
                return null;
            }
            var message = _messages[(string)channel["id"]].FirstOrDefault(m => (string)m["ts"] == (string)args["ts"]);
            if (message == null) error = Error("message_not_found");
            return message;
        }

        private JObject NewMessage(JObject args) => new JObject
        {
            ["type"] = "message", ["user"] = UserId, ["team"] = TeamId, ["text"] = args["text"], ["ts"] = NextTs(),
            ["bot_id"] = "B0000001", ["bot_profile"] = new JObject { ["id"] = "B0000001", ["name"] = "stand-in", ["team_id"] = TeamId, ["updated"] = Now() },
        };

        private static JObject Found(JObject record, string name, string error) =>
            record == null ? Error(error) : Ok(new JObject { [name] = record });

        private JObject Channel(string id) => _channels.FirstOrDefault(c => (string)c["id"] == id);

        private static JObject Public(JObject channel)
        {
            var result = (JObject)channel.DeepClone();
            result.Remove("members");
            return result;
        }

        private static string TypeOf(JObject channel) =>
            (bool)channel["is_im"] ? "im" : (bool)channel["is_mpim"] ? "mpim" : (bool)channel["is_private"] ? "private_channel" : "public_channel";

        private static bool Empty(JObject args, string name) => string.IsNullOrEmpty((string)args[name]);

        private static bool Flag(JObject args, string name) =>
            !Empty(args, name) && ((string)args[name] == "1" || bool.TryParse((string)args[name], out var value) && value);

        private static JObject Ok(JObject body)
        {
            body.AddFirst(new JProperty("ok", true));
            return body;
        }

        private static JObject Error(string code) => new JObject { ["ok"] = false, ["error"] = code };

        private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private string NextId() => (_nextId++).ToString("D7", CultureInfo.InvariantCulture);

        /// <summary>A message timestamp: Unix seconds and a six-digit sequence, rising with every call.</summary>
        private string NextTs()
        {
            var micros = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 1000, _lastTs + 1);
            _lastTs = micros;
            return (micros / 1000000).ToString(CultureInfo.InvariantCulture) + "." + (micros % 1000000).ToString("D6", CultureInfo.InvariantCulture);
        }
    }
}
