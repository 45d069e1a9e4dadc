// Part of the in-process stand-in of the game's KBEngine server: a logged-in client (its connection and its
// account) and what the server sends it: calls of the client methods of its Account entity (onFirstLogin,
// onHasPropInfo...) and of other entities, and the request arguments, read with the types the request has.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace StandIn.Server
{
    public sealed class Session
    {
        internal Session(GameServer server, Connection connection, AccountRecord account)
        {
            Server = server;
            Connection = connection;
            Account = account;
        }

        public GameServer Server { get; private set; }
        public Connection Connection { get; private set; }
        public AccountRecord Account { get; private set; }

        /// <summary>Calls a client method of the player's Account entity; it runs on the client's next process().</summary>
        public void Call(string method, params object[] args)
        {
            CallOn(Account.EntityId, method, args);
        }

        /// <summary>Calls a client method of any entity the client has.</summary>
        public void CallOn(int entityId, string method, params object[] args)
        {
            Connection.Send(new ServerMessage
            {
                Kind = MessageKind.Call,
                EntityId = entityId,
                Name = method,
                Args = KBEngine.Invoker.CopyAll(args ?? new object[] { null }),
            });
        }

        /// <summary>Wraps a list the way the client's list callbacks unwrap it: {"values": [...]}.</summary>
        public static Dictionary<string, object> Values(List<object> list)
        {
            return new Dictionary<string, object> { { "values", list ?? new List<object>() } };
        }
    }

    /// <summary>The arguments of a request, read with the types the request has.</summary>
    public sealed class Args
    {
        readonly object[] m_Args;

        public Args(string method, object[] args)
        {
            Method = method;
            m_Args = args ?? new object[0];
        }

        public string Method { get; private set; }
        public int Count { get { return m_Args.Length; } }
        public object this[int i] { get { return Get(i); } }

        object Get(int i)
        {
            if (i >= m_Args.Length) throw new ArgumentException(Method + ": argument " + i + " is missing (" + m_Args.Length + " given)");
            return m_Args[i];
        }

        public int Int(int i) { return Convert.ToInt32(Get(i), CultureInfo.InvariantCulture); }
        public long Long(int i) { return Convert.ToInt64(Get(i), CultureInfo.InvariantCulture); }
        public float Float(int i) { return Convert.ToSingle(Get(i), CultureInfo.InvariantCulture); }
        public string Str(int i) { object v = Get(i); return v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture); }
        public bool Has(int i) { return i < m_Args.Length; }
    }
}
