// Stand-in for the KBEngine client plugin's application object (KBEngine.KBEngineApp), written from the
// game's calls: the static app, player(), entity_uuid, serverErr(code), serverdatas(), getInitArgs().ip/.port,
// login and reLoginBaseapp (fired in by the game as events), the entity table, and process(), which applies
// what the in-process server (stubs/Server, GameServer) sent since the last frame: entities created, client
// methods called by name (Account.onFirstLogin...), defined properties changed (then set_<name>(old)),
// refusals, kicks and disconnections, which it fires out as onLoginFailed, onKicked, onDisableConnect.
// onConnectStatus is fired out when a login connects.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn.Server;
using UnityEngine;

namespace KBEngine
{
    /// <summary>Where the client connects (KBEMain fills it from KBEMain.ipStr[0]).</summary>
    public class KBEngineArgs
    {
        public string ip = "127.0.0.1";
        public int port = GameServer.Port;
        public string persistentDataPath = "";
        public bool isMultiThreads = false;
    }

    public class KBEngineApp
    {
        public static KBEngineApp app = null;

        readonly KBEngineArgs _args;
        Connection _connection;
        byte[] _serverdatas = new byte[0];
        string _sessionAccount;

        public string username = "";
        public string password = "";
        public byte[] clientdatas = new byte[0];

        /// <summary>The session key the server gave at the last login.</summary>
        public UInt64 entity_uuid = 0;
        /// <summary>The player's entity id (0 when there is no player).</summary>
        public Int32 entity_id = 0;
        public string entity_type = "";

        public string serverVersion = "";
        public string clientVersion = "0.7.15";

        public readonly Dictionary<Int32, Entity> entities = new Dictionary<Int32, Entity>();

        static readonly Dictionary<string, Type> s_EntityTypes = new Dictionary<string, Type>();

        public KBEngineApp(KBEngineArgs args)
        {
            _args = args ?? new KBEngineArgs();
            if (app != null && !ReferenceEquals(app, this)) app.destroy();
            app = this;
        }

        public KBEngineArgs getInitArgs() { return _args; }

        /// <summary>True while the client has an open link to the server.</summary>
        public bool connected { get { return _connection != null && _connection.Open; } }

        public Entity player()
        {
            Entity e;
            return entity_id != 0 && entities.TryGetValue(entity_id, out e) ? e : null;
        }

        public Entity findEntity(Int32 id)
        {
            Entity e;
            return entities.TryGetValue(id, out e) ? e : null;
        }

        /// <summary>A readable name for a server error code (login refusals, kicks).</summary>
        public string serverErr(UInt16 id) { return ErrorCodes.Name(id); }

        /// <summary>The bytes the server sent with the last refusal (empty when none).</summary>
        public byte[] serverdatas() { return _serverdatas; }

        // ---- login --------------------------------------------------------------------------------------

        /// <summary>Logs in (the game fires the in-event "login" with account, password, client data).</summary>
        public void login(string username, string password, byte[] datas)
        {
            this.username = username ?? "";
            this.password = password ?? "";
            this.clientdatas = datas ?? new byte[0];
            Dbg.DEBUG_MSG("KBEngine::login: " + this.username);

            if (connected && player() != null && _sessionAccount != this.username)
            {
                // Another account on this link: the old connection drops before the new one is made.
                _connection.Close();
                _connection = null;
                Disconnected();
            }
            if (!Connect()) return;
            _connection.Server.Login(_connection, this.username, this.password, this.clientdatas);
        }

        /// <summary>Reconnects the last account (the game fires the in-event "reLoginBaseapp"); answered as a login is.</summary>
        public void reLoginBaseapp()
        {
            Dbg.DEBUG_MSG("KBEngine::reLoginBaseapp: " + username);
            if (!Connect()) return;
            _connection.Server.Relogin(_connection, username, password);
        }

        bool Connect()
        {
            if (connected) return true;
            GameServer server = GameServer.Current;
            _connection = server.Connect();
            if (_connection == null)
            {
                Dbg.WARNING_MSG("KBEngine::connect: " + _args.ip + ":" + _args.port + " is not reachable");
                Event.fireOut("onConnectStatus", false);
                return false;
            }
            Event.fireOut("onConnectStatus", true);
            return true;
        }

        internal void sendEntityCall(Entity entity, bool cell, string method, object[] args)
        {
            if (!connected)
            {
                Dbg.ERROR_MSG("KBEngine::" + (cell ? "cellCall" : "baseCall") + "(" + method + "): not connected");
                return;
            }
            _connection.Server.EntityCall(_connection, entity.id, cell, method, Invoker.CopyAll(args));
        }

        // ---- the frame ------------------------------------------------------------------------------------

        /// <summary>One frame of the plugin: in-events, then what the server sent, then out-events (KBEMain.Update calls it).</summary>
        public static void Tick()
        {
            Event.processInEvents();
            if (app != null) app.process();
            Event.processOutEvents();
        }

        /// <summary>Applies the messages the server sent before this call (answers to requests made while applying them wait for the next call).</summary>
        public void process()
        {
            if (_connection == null) return;
            List<ServerMessage> messages = _connection.Take();
            foreach (ServerMessage m in messages)
            {
                try
                {
                    Apply(m);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void Apply(ServerMessage m)
        {
            Entity e;
            switch (m.Kind)
            {
                case MessageKind.LoginFailed:
                    _serverdatas = m.Datas ?? new byte[0];
                    Dbg.WARNING_MSG("KBEngine::login failed: " + serverErr(m.Code));
                    Event.fireOut("onLoginFailed", m.Code);
                    break;
                case MessageKind.CreatePlayer:
                    CreatePlayer(m);
                    break;
                case MessageKind.CreateEntity:
                    e = findEntity(m.EntityId);
                    if (e == null)
                    {
                        e = NewEntity(m.ClassName);
                        if (e == null) return;
                        e.id = m.EntityId;
                        e.className = m.ClassName;
                        entities[e.id] = e;
                    }
                    e.position = m.Position;
                    e.direction = m.Direction;
                    Init(e, m.Properties);
                    break;
                case MessageKind.DestroyEntity:
                    e = findEntity(m.EntityId);
                    if (e == null) return;
                    if (e.inWorld) e.onLeaveWorld();
                    e.onDestroy();
                    entities.Remove(e.id);
                    if (e.id == entity_id) entity_id = 0;
                    break;
                case MessageKind.EnterWorld:
                    e = findEntity(m.EntityId);
                    if (e != null) e.onEnterWorld();
                    break;
                case MessageKind.LeaveWorld:
                    e = findEntity(m.EntityId);
                    if (e != null) e.onLeaveWorld();
                    break;
                case MessageKind.EnterSpace:
                    e = findEntity(m.EntityId);
                    if (e != null) e.onEnterSpace();
                    break;
                case MessageKind.LeaveSpace:
                    e = findEntity(m.EntityId);
                    if (e != null) e.onLeaveSpace();
                    break;
                case MessageKind.Call:
                    e = findEntity(m.EntityId);
                    if (e == null)
                    {
                        Dbg.ERROR_MSG("KBEngine::" + m.Name + ": entity " + m.EntityId + " not found");
                        return;
                    }
                    MethodInfo method = Invoker.Find(e.GetType(), m.Name, m.Args == null ? 0 : m.Args.Length);
                    if (method == null)
                    {
                        Dbg.ERROR_MSG("KBEngine::" + e.className + " has no method " + m.Name);
                        return;
                    }
                    Invoker.Call(e, method, m.Args);
                    break;
                case MessageKind.SetProperty:
                    e = findEntity(m.EntityId);
                    if (e != null) SetProperty(e, m.Name, m.Value);
                    break;
                case MessageKind.SetPosition:
                    e = findEntity(m.EntityId);
                    if (e == null) return;
                    Vector3 oldPos = e.position, oldDir = e.direction;
                    e.position = m.Position;
                    e.direction = m.Direction;
                    if (oldPos != e.position) e.set_position(oldPos);
                    if (oldDir != e.direction) e.set_direction(oldDir);
                    break;
                case MessageKind.Kicked:
                    Dbg.WARNING_MSG("KBEngine::kicked: " + serverErr(m.Code));
                    Event.fireOut("onKicked", m.Code);
                    break;
                case MessageKind.Disconnect:
                    _connection = null;
                    Disconnected();
                    break;
            }
        }

        void CreatePlayer(ServerMessage m)
        {
            Entity e = findEntity(m.EntityId);
            entity_uuid = m.Uuid;
            _sessionAccount = m.Name;
            if (e != null && e.className == m.ClassName)
            {
                // The same account again (a reconnect): the entity stays, changed values come through set_<name>.
                entity_id = e.id;
                foreach (KeyValuePair<string, object> p in m.Properties) SetProperty(e, p.Key, p.Value);
                return;
            }
            // A new session: entities of the last one are gone.
            ClearEntities();
            e = NewEntity(m.ClassName);
            if (e == null) return;
            e.id = m.EntityId;
            e.className = m.ClassName;
            entities[e.id] = e;
            entity_id = e.id;
            entity_type = m.ClassName;
            Init(e, m.Properties);
        }

        /// <summary>Gives a new entity its properties, calls __init__, then set_<name>(old) for each, old being the type's empty value.</summary>
        static void Init(Entity e, Dictionary<string, object> properties)
        {
            if (properties != null)
                foreach (KeyValuePair<string, object> p in properties) e.m_Properties[p.Key] = p.Value;
            e.inited = true;
            e.__init__();
            if (properties == null) return;
            foreach (KeyValuePair<string, object> p in properties)
            {
                MethodInfo setter = Invoker.Find(e.GetType(), "set_" + p.Key, 1);
                if (setter != null) Invoker.Call(e, setter, new object[] { EmptyOf(p.Value) });
            }
        }

        static object EmptyOf(object value)
        {
            if (value == null) return null;
            if (value is string) return "";
            Type t = value.GetType();
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        static void SetProperty(Entity e, string name, object value)
        {
            object old;
            bool had = e.m_Properties.TryGetValue(name, out old);
            if (had && Equals(old, value)) return;
            e.m_Properties[name] = value;
            MethodInfo setter = Invoker.Find(e.GetType(), "set_" + name, 1);
            if (setter != null) Invoker.Call(e, setter, new object[] { had ? old : EmptyOf(value) });
        }

        void ClearEntities()
        {
            foreach (Entity e in new List<Entity>(entities.Values))
            {
                try
                {
                    if (e.inWorld) e.onLeaveWorld();
                    e.onDestroy();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            entities.Clear();
            entity_id = 0;
            entity_type = "";
        }

        void Disconnected()
        {
            _sessionAccount = null;
            Dbg.WARNING_MSG("KBEngine::disconnected");
            ClearEntities();
            Event.fireOut("onDisableConnect");
        }

        static Entity NewEntity(string className)
        {
            Type type = FindEntityType(className);
            if (type == null)
            {
                Dbg.ERROR_MSG("KBEngine: no entity class KBEngine." + className + " in the loaded assemblies");
                return null;
            }
            return (Entity)Activator.CreateInstance(type, true);
        }

        static Type FindEntityType(string className)
        {
            Type found;
            if (s_EntityTypes.TryGetValue(className, out found)) return found;
            string full = "KBEngine." + className;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(full, false);
                if (t != null && typeof(Entity).IsAssignableFrom(t)) { found = t; break; }
            }
            if (found == null)
            {
                // The game's assembly may not be loaded yet: try the ones the program references.
                Assembly entry = Assembly.GetEntryAssembly();
                if (entry != null)
                    foreach (AssemblyName n in entry.GetReferencedAssemblies())
                    {
                        try
                        {
                            Type t = Assembly.Load(n).GetType(full, false);
                            if (t != null && typeof(Entity).IsAssignableFrom(t)) { found = t; break; }
                        }
                        catch (Exception) { }
                    }
            }
            if (found != null) s_EntityTypes[className] = found;
            return found;
        }

        // ---- end ----------------------------------------------------------------------------------------------

        /// <summary>Closes the link and forgets the entities (KBEMain.OnDestroy calls it).</summary>
        public void destroy()
        {
            if (_connection != null) _connection.Close();
            _connection = null;
            entities.Clear();
            entity_id = 0;
            if (ReferenceEquals(app, this)) app = null;
        }

        /// <summary>Forgets everything of the plugin and the server stand-ins: the app, every event registration and
        /// queued event, the server's accounts (read again from its data file) and the web stand-in's overrides.
        /// Tests call it between runs, beside StandIn.Engine.Reset().</summary>
        public static void Reset()
        {
            if (app != null) app.destroy();
            app = null;
            Event.clear();
            KBEMain.ResetFrame();
            GameServer.Reset();
            Web.ResetOverrides();
        }
    }
}
