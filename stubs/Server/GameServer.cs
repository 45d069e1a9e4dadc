// The in-process stand-in of the game's KBEngine server (its base and cell scripts), written from the
// requests the game's KBEngine/Account.cs sends (baseCall/cellCall names) and the client methods the game
// expects back. It keeps accounts in memory, seeded from accounts.json beside it, and computes every answer
// from its state and the request. This file holds the core: the accounts, the connections and sessions, the
// dispatcher from a request name to its handler (methods marked [Request("name")] in the feature files
// Login.cs, Player.cs, Energy.cs, SaveData.cs, Mail.cs, Friends.cs, Chat.cs, PlayerCard.cs, Ranks.cs,
// Lottery.cs, UseEvent.cs, Activity.cs, Pvp.cs, and the PVP rooms: Rooms.cs, RoomRequests.cs,
// Matching.cs, Race.cs; ServerClock.cs runs the clock-driven
// work, Settings.cs reads the server-wide rules and grants awards) and the hooks tests and the host use to
// push server-side events to a logged-in client (Kick, Disconnect, SetPayState, CallClient, Announce).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace StandIn.Server
{
    /// <summary>Marks a GameServer method as the handler of a base (or, with Cell, cell) request. Signature: void (Session, Args).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class RequestAttribute : Attribute
    {
        public RequestAttribute(string name) { Name = name; }
        public string Name { get; private set; }
        public bool Cell { get; set; }
    }

    public sealed partial class GameServer
    {
        /// <summary>The port the client is told (KBEMain.ipStr[0]); nothing listens: the server is in-process.</summary>
        public const int Port = 20013;

        /// <summary>Folder of accounts.json and the other data files (copied beside the program).</summary>
        public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Server");

        static GameServer s_Current;

        /// <summary>The running server (made, and its data read, on first use).</summary>
        public static GameServer Current
        {
            get
            {
                if (s_Current == null) s_Current = new GameServer();
                return s_Current;
            }
        }

        /// <summary>Drops the running server; the next use reads the data files again.</summary>
        public static void Reset()
        {
            if (s_Current != null)
                foreach (Connection c in s_Current.m_Connections.ToArray()) c.Close();
            s_Current = null;
        }

        readonly Dictionary<string, AccountRecord> m_Accounts = new Dictionary<string, AccountRecord>();
        readonly Dictionary<long, AccountRecord> m_ByDbid = new Dictionary<long, AccountRecord>();
        readonly List<Connection> m_Connections = new List<Connection>();
        readonly HashSet<string> m_Unknown = new HashSet<string>();
        readonly Dictionary<string, object> m_NewAccount = new Dictionary<string, object>();
        readonly System.Random m_Random = new System.Random(20130101);
        int m_NextEntityId = 1;
        long m_NextDbid = 1;

        /// <summary>False: connecting fails (the client fires onConnectStatus(false)).</summary>
        public bool Reachable = true;

        /// <summary>Sent with onAccountInfo.</summary>
        public string ServerVersion = "0.7.15";

        /// <summary>The server's clock (UTC): the time the server started, running on with the engine's unscaled time as
        /// the client's clock (KBEMgr.NetTime) does, so a wait passes for both; tests may fix it.</summary>
        public Func<DateTime> Clock = RunningClock(DateTime.UtcNow, Time.realtimeSinceStartup);

        static Func<DateTime> RunningClock(DateTime start, float since)
        {
            return () => start.AddSeconds(Time.realtimeSinceStartup - since);
        }

        /// <summary>Seconds since 1970-01-01 UTC by Clock.</summary>
        public uint UnixTime
        {
            get { return (uint)Math.Max(0, (Clock() - s_Epoch).TotalSeconds); }
        }

        public GameServer()
        {
            LoadServerData();
            LoadAccounts();
            LoadFeatureData();
        }

        // ---- accounts ---------------------------------------------------------------------------------

        public IEnumerable<AccountRecord> Accounts { get { return m_Accounts.Values; } }

        public AccountRecord Find(string accountName)
        {
            AccountRecord r;
            return accountName != null && m_Accounts.TryGetValue(accountName, out r) ? r : null;
        }

        public AccountRecord FindByDbid(long dbid)
        {
            AccountRecord r;
            return m_ByDbid.TryGetValue(dbid, out r) ? r : null;
        }

        /// <summary>A new account with the starting values of accounts.json "newAccount" (nickname = account name).</summary>
        public AccountRecord CreateAccount(string accountName, string password)
        {
            AccountRecord r = new AccountRecord { AccountName = accountName, Password = password ?? "", Dbid = m_NextDbid++ };
            foreach (KeyValuePair<string, Type> p in AccountRecord.Defined)
            {
                object v;
                r.Properties[p.Key] = m_NewAccount.TryGetValue(p.Key, out v) ? ConvertProperty(v, p.Value) : Empty(p.Value);
            }
            r.Properties["name"] = accountName;
            r.Properties["dbid"] = r.Dbid;
            Add(r);
            Debug.Log("[server] new account " + r);
            return r;
        }

        void Add(AccountRecord r)
        {
            m_Accounts[r.AccountName] = r;
            m_ByDbid[r.Dbid] = r;
            if (r.Dbid >= m_NextDbid) m_NextDbid = r.Dbid + 1;
        }

        /// <summary>Changes a defined property; the client of a logged-in account gets it (then set_&lt;name&gt;). False when unchanged.</summary>
        public bool SetProperty(AccountRecord r, string property, object value)
        {
            Type type = AccountRecord.TypeOf(property);
            if (type == null) throw new ArgumentException("no defined property " + property);
            value = ConvertProperty(value, type);
            object old;
            if (r.Properties.TryGetValue(property, out old) && Equals(old, value)) return false;
            r.Properties[property] = value;
            if (r.Session != null)
                r.Session.Connection.Send(new ServerMessage { Kind = MessageKind.SetProperty, EntityId = r.EntityId, Name = property, Value = value });
            return true;
        }

        static object ConvertProperty(object value, Type type)
        {
            if (value == null) return Empty(type);
            if (type == typeof(string)) return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        static object Empty(Type type) { return type == typeof(string) ? "" : Activator.CreateInstance(type); }

        // ---- connections and sessions -------------------------------------------------------------------

        /// <summary>A new link for a client; null while the server is not Reachable.</summary>
        public Connection Connect()
        {
            if (!Reachable) return null;
            Connection c = new Connection(this);
            m_Connections.Add(c);
            return c;
        }

        internal void ConnectionClosed(Connection c)
        {
            if (c.Session != null) EndSession(c.Session);
            m_Connections.Remove(c);
        }

        Session StartSession(Connection c, AccountRecord r)
        {
            Session s = new Session(this, c, r);
            c.Session = s;
            r.Session = s;
            if (r.EntityId == 0) r.EntityId = m_NextEntityId++;
            return s;
        }

        void EndSession(Session s)
        {
            bool wasCurrent = ReferenceEquals(s.Account.Session, s);
            if (wasCurrent) s.Account.Session = null;
            if (ReferenceEquals(s.Connection.Session, s)) s.Connection.Session = null;
            Debug.Log("[server] " + s.Account + " is offline");
            if (wasCurrent) AfterLogout(s.Account);
        }

        /// <summary>The session key a login hands out.</summary>
        ulong NextUuid()
        {
            byte[] b = new byte[8];
            m_Random.NextBytes(b);
            return BitConverter.ToUInt64(b, 0) | 1UL;
        }

        // ---- requests ----------------------------------------------------------------------------------

        static Dictionary<string, MethodInfo> s_BaseHandlers;
        static Dictionary<string, MethodInfo> s_CellHandlers;

        static void FindHandlers()
        {
            if (s_BaseHandlers != null) return;
            s_BaseHandlers = new Dictionary<string, MethodInfo>();
            s_CellHandlers = new Dictionary<string, MethodInfo>();
            foreach (MethodInfo m in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (RequestAttribute a in m.GetCustomAttributes<RequestAttribute>())
                    (a.Cell ? s_CellHandlers : s_BaseHandlers)[a.Name] = m;
        }

        /// <summary>A baseCall/cellCall from the client: runs its handler now; the answers reach the client on its next process().</summary>
        public void EntityCall(Connection c, int entityId, bool cell, string method, object[] args)
        {
            if (!c.Open) return;
            Session s = c.Session;
            if (s == null)
            {
                Debug.LogWarning("[server] " + method + " before a login: ignored");
                return;
            }
            if (entityId != s.Account.EntityId)
            {
                Debug.LogWarning("[server] " + method + " on entity " + entityId + ", which is not the caller's account: ignored");
                return;
            }
            FindHandlers();
            MethodInfo handler;
            if (!(cell ? s_CellHandlers : s_BaseHandlers).TryGetValue(method, out handler))
            {
                if (m_Unknown.Add((cell ? "cell." : "base.") + method))
                    Debug.LogWarning("[server] no handler for the " + (cell ? "cell" : "base") + " request " + method + " (ignored from now on)");
                return;
            }
            try
            {
                handler.Invoke(this, new object[] { s, new Args(method, args) });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        // ---- hooks for tests and the host -------------------------------------------------------------

        /// <summary>Kicks a logged-in account: its client gets onKicked(code), then the connection closes (onDisableConnect).</summary>
        public static bool Kick(string accountName, UInt16 code)
        {
            AccountRecord r = Current.Find(accountName);
            if (r == null || r.Session == null) return false;
            Connection c = r.Session.Connection;
            c.Send(new ServerMessage { Kind = MessageKind.Kicked, Code = code });
            c.CloseFromServer();
            return true;
        }

        /// <summary>Drops a logged-in account's connection, as a network failure would (onDisableConnect).</summary>
        public static bool Disconnect(string accountName)
        {
            AccountRecord r = Current.Find(accountName);
            if (r == null || r.Session == null) return false;
            r.Session.Connection.CloseFromServer();
            return true;
        }

        /// <summary>Sets an account's pay flag; a logged-in client gets onUpdatePayState(state).</summary>
        public static bool SetPayState(string accountName, int state)
        {
            AccountRecord r = Current.Find(accountName);
            if (r == null) return false;
            r.PayState = state;
            if (r.Session != null) r.Session.Call("onUpdatePayState", state);
            return true;
        }

        /// <summary>Calls any client method of a logged-in account's entity (onShowText, onUpdateVersion...).</summary>
        public static bool CallClient(string accountName, string method, params object[] args)
        {
            AccountRecord r = Current.Find(accountName);
            if (r == null || r.Session == null) return false;
            r.Session.Call(method, args);
            return true;
        }

        // ---- data -----------------------------------------------------------------------------------

        // Each feature file seeds its part of an account and reads its own data files; a new feature adds its line here.

        /// <summary>The server-wide data files the accounts' seeds refer to (read before the accounts).</summary>
        void LoadServerData()
        {
            LoadSettings();
            LoadActivities();
        }

        /// <summary>An account's own seed data (its entry in accounts.json).</summary>
        void SeedFeatures(AccountRecord r, Dictionary<string, object> seed)
        {
            SeedMails(r, seed);
            SeedActivities(r, seed);
            SeedRooms(r, seed);
            SeedSlots(r.Mounts, seed, "mounts");
            SeedSlots(r.Characters, seed, "characters");
            SeedEggs(r, seed);
        }

        /// <summary>Seed data that names other accounts (read once every account exists).</summary>
        void SeedLinks(AccountRecord r, Dictionary<string, object> seed)
        {
            SeedFriends(r, seed);
        }

        /// <summary>The server-wide data files of the features (read once the accounts exist).</summary>
        void LoadFeatureData()
        {
            LoadPvpGames();
            LoadShop();
            LoadLottery();
            LoadRanks();
            LoadRooms();
        }

        static JsonDocument ReadData(string file)
        {
            string path = Path.Combine(DataFolder, file);
            if (!File.Exists(path))
            {
                Debug.LogError("[server] data file not found: " + file);
                return null;
            }
            try
            {
                return JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            }
            catch (JsonException e)
            {
                Debug.LogError("[server] " + file + ": " + e.Message);
                return null;
            }
        }

        /// <summary>A JSON value as the plain objects the server sends: string, long/double, bool, lists, dictionaries.</summary>
        internal static object Plain(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) list.Add(Plain(item));
                    return list;
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Plain(p.Value);
                    return dict;
                default: return null;
            }
        }

        static int IntOf(Dictionary<string, object> d, string key, int otherwise)
        {
            object v;
            return d.TryGetValue(key, out v) && v != null ? Convert.ToInt32(v) : otherwise;
        }

        static string StrOf(Dictionary<string, object> d, string key, string otherwise)
        {
            object v;
            return d.TryGetValue(key, out v) && v != null ? Convert.ToString(v) : otherwise;
        }

        static bool BoolOf(Dictionary<string, object> d, string key)
        {
            object v;
            return d.TryGetValue(key, out v) && v is bool && (bool)v;
        }

        void LoadAccounts()
        {
            using (JsonDocument doc = ReadData("accounts.json"))
            {
                if (doc == null) return;
                Dictionary<string, object> root = Plain(doc.RootElement) as Dictionary<string, object>;
                if (root == null) return;
                ServerVersion = StrOf(root, "serverVersion", ServerVersion);
                object v;
                if (root.TryGetValue("newAccount", out v) && v is Dictionary<string, object>)
                    foreach (KeyValuePair<string, object> p in (Dictionary<string, object>)v) m_NewAccount[p.Key] = p.Value;
                List<Dictionary<string, object>> seeds = new List<Dictionary<string, object>>();
                if (root.TryGetValue("accounts", out v) && v is List<object>)
                    foreach (object o in (List<object>)v)
                        if (o is Dictionary<string, object>) seeds.Add((Dictionary<string, object>)o);
                foreach (Dictionary<string, object> seed in seeds)
                {
                    string account = StrOf(seed, "account", null);
                    if (string.IsNullOrEmpty(account)) continue;
                    AccountRecord r = new AccountRecord
                    {
                        AccountName = account,
                        Password = StrOf(seed, "password", account),
                        Dbid = IntOf(seed, "dbid", 0),
                        LoginCount = IntOf(seed, "logins", 0),
                        PayState = IntOf(seed, "payState", 0),
                        Frozen = BoolOf(seed, "frozen"),
                        SeedOnline = BoolOf(seed, "online"),
                        SpecialData = StrOf(seed, "specialData", ""),
                        SelectedCharacter = IntOf(seed, "selectedCharacter", 1),
                        SelectedMount = IntOf(seed, "selectedMount", 0),
                    };
                    if (r.Dbid == 0) r.Dbid = m_NextDbid;
                    foreach (KeyValuePair<string, Type> p in AccountRecord.Defined)
                    {
                        object given;
                        if (!seed.TryGetValue(p.Key, out given) && !m_NewAccount.TryGetValue(p.Key, out given)) given = null;
                        r.Properties[p.Key] = ConvertProperty(given, p.Value);
                    }
                    if (r.Str("name") == "") r.Properties["name"] = account;
                    r.Properties["dbid"] = r.Dbid;
                    Add(r);
                    SeedFeatures(r, seed);
                }
                foreach (Dictionary<string, object> seed in seeds)
                {
                    AccountRecord r = Find(StrOf(seed, "account", null));
                    if (r != null) SeedLinks(r, seed);
                }
            }
        }
    }
}
