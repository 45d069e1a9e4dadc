// Part of the in-process stand-in of the game's KBEngine server: the "network" between the client plugin
// stand-in (stubs/KBEngine, KBEngineApp) and the server. Requests go straight into the server (GameServer.
// Login, BaseCall...); the server's answers are ServerMessages queued here, which the client takes and
// applies once a frame has gone by (a round trip takes at least one whole frame, as over a socket: an answer
// never arrives in the frame a request was sent from, nor in the next one). Taking them also
// lets the server do its clock-driven work (GameServer.Poll: energy refills, a new day, a new week).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Server
{
    public enum MessageKind
    {
        /// <summary>A login was refused: Code, Datas.</summary>
        LoginFailed,
        /// <summary>The client's own entity (the account): EntityId, ClassName, Properties, Uuid.</summary>
        CreatePlayer,
        /// <summary>Another entity appears on the client: EntityId, ClassName, Properties, Position, Direction.</summary>
        CreateEntity,
        DestroyEntity,
        EnterWorld,
        LeaveWorld,
        EnterSpace,
        LeaveSpace,
        /// <summary>The server calls a client method of an entity: EntityId, Name, Args.</summary>
        Call,
        /// <summary>A defined property changed: EntityId, Name, Value.</summary>
        SetProperty,
        /// <summary>An entity moved: EntityId, Position, Direction.</summary>
        SetPosition,
        /// <summary>The server kicked the client: Code. The connection closes after it.</summary>
        Kicked,
        /// <summary>The connection closed (logout, kick, network drop).</summary>
        Disconnect,
    }

    public sealed class ServerMessage
    {
        public MessageKind Kind;
        public int EntityId;
        public string ClassName;
        public string Name;
        public object[] Args;
        public object Value;
        public Dictionary<string, object> Properties;
        public UInt16 Code;
        public byte[] Datas;
        public UInt64 Uuid;
        public Vector3 Position;
        public Vector3 Direction;
        /// <summary>The frame it was sent in.</summary>
        internal int SentFrame;

        public override string ToString()
        {
            switch (Kind)
            {
                case MessageKind.Call: return "Call " + EntityId + "." + Name + "(" + (Args == null ? 0 : Args.Length) + " args)";
                case MessageKind.SetProperty: return "SetProperty " + EntityId + "." + Name + " = " + Value;
                case MessageKind.LoginFailed:
                case MessageKind.Kicked: return Kind + " " + Code;
                default: return Kind + " " + EntityId;
            }
        }
    }

    /// <summary>One client's link to the server: what the server sent and the client has not taken yet.</summary>
    public sealed class Connection
    {
        readonly List<ServerMessage> m_Queue = new List<ServerMessage>();

        internal Connection(GameServer server)
        {
            Server = server;
        }

        public GameServer Server { get; private set; }

        /// <summary>The logged-in session on this connection (null before a login succeeds).</summary>
        public Session Session { get; internal set; }

        /// <summary>False once either side closed it; nothing more is sent or accepted.</summary>
        public bool Open { get; private set; } = true;

        internal void Send(ServerMessage message)
        {
            if (!Open) return;
            message.SentFrame = Time.frameCount;
            m_Queue.Add(message);
        }

        /// <summary>The messages that have arrived (sent two frames ago or earlier), in order; they leave the queue.
        /// The server's clock-driven work (GameServer.Poll) runs first.</summary>
        public List<ServerMessage> Take()
        {
            if (Open)
            {
                try
                {
                    Server.Poll();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            int arrived = m_Queue.FindIndex(m => m.SentFrame > Time.frameCount - 2);
            if (arrived < 0) arrived = m_Queue.Count;
            List<ServerMessage> taken = m_Queue.GetRange(0, arrived);
            m_Queue.RemoveRange(0, arrived);
            return taken;
        }

        public int Pending { get { return m_Queue.Count; } }

        /// <summary>The server closes it: the client is told (Disconnect) a frame after what was sent before it (a kick
        /// is read before the close, as over a socket) and the session ends.</summary>
        internal void CloseFromServer()
        {
            if (!Open) return;
            int after = m_Queue.Count > 0 ? m_Queue[m_Queue.Count - 1].SentFrame + 1 : Time.frameCount;
            m_Queue.Add(new ServerMessage { Kind = MessageKind.Disconnect, SentFrame = Math.Max(Time.frameCount, after) });
            Open = false;
            Server.ConnectionClosed(this);
        }

        /// <summary>The client closes it (the app is destroyed or connects again): the session ends quietly.</summary>
        public void Close()
        {
            if (!Open) return;
            Open = false;
            m_Queue.Clear();
            Server.ConnectionClosed(this);
        }
    }
}
