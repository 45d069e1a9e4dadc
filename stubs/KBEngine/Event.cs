// Stand-in for the KBEngine client plugin's event bus (KBEngine.Event), written from the game's calls:
// registerIn/registerOut(name, obj, "method") bind a handler by method name, fireIn queues an event for the
// plugin (login, reLoginBaseapp...), fireOut queues one for the game (onLoginFailed, onFirstLogin...).
// Both queues are delivered on the main thread when KBEMain processes them each frame (KBEngineApp.Tick):
// every registered (obj, method) of that name is called, any visibility, with its arguments converted to
// the parameter types; a handler that throws is logged and the others still run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace KBEngine
{
    public static class Event
    {
        sealed class Pair
        {
            public object obj;
            public string funcname;
        }

        sealed class Fired
        {
            public string name;
            public object[] args;
        }

        static readonly Dictionary<string, List<Pair>> s_Out = new Dictionary<string, List<Pair>>();
        static readonly Dictionary<string, List<Pair>> s_In = new Dictionary<string, List<Pair>>();
        static readonly LinkedList<Fired> s_FiredOut = new LinkedList<Fired>();
        static readonly LinkedList<Fired> s_FiredIn = new LinkedList<Fired>();

        /// <summary>Events delivered in one pass at most, so a handler that fires its own event cannot hang the frame.</summary>
        const int MaxPerPass = 100000;

        // ---- registration ---------------------------------------------------------------------------

        public static bool registerOut(string eventname, object obj, string funcname) { return Register(s_Out, eventname, obj, funcname); }

        public static bool registerIn(string eventname, object obj, string funcname) { return Register(s_In, eventname, obj, funcname); }

        public static void deregisterOut(object obj) { Deregister(s_Out, null, obj, null); }

        public static void deregisterOut(string eventname, object obj, string funcname) { Deregister(s_Out, eventname, obj, funcname); }

        public static void deregisterIn(object obj) { Deregister(s_In, null, obj, null); }

        public static void deregisterIn(string eventname, object obj, string funcname) { Deregister(s_In, eventname, obj, funcname); }

        static bool Register(Dictionary<string, List<Pair>> table, string eventname, object obj, string funcname)
        {
            if (obj == null || string.IsNullOrEmpty(eventname) || string.IsNullOrEmpty(funcname))
            {
                Dbg.ERROR_MSG("Event::register: bad arguments (" + eventname + ", " + funcname + ")");
                return false;
            }
            MethodInfo method = Invoker.Find(obj.GetType(), funcname, -1);
            if (method == null)
            {
                Dbg.ERROR_MSG("Event::register: " + obj.GetType().Name + " has no method " + funcname + " (event " + eventname + ")");
                return false;
            }
            List<Pair> pairs;
            if (!table.TryGetValue(eventname, out pairs)) table[eventname] = pairs = new List<Pair>();
            foreach (Pair p in pairs)
                if (ReferenceEquals(p.obj, obj) && p.funcname == funcname) return true;
            pairs.Add(new Pair { obj = obj, funcname = funcname });
            return true;
        }

        static void Deregister(Dictionary<string, List<Pair>> table, string eventname, object obj, string funcname)
        {
            foreach (KeyValuePair<string, List<Pair>> e in table)
            {
                if (eventname != null && e.Key != eventname) continue;
                e.Value.RemoveAll(p => ReferenceEquals(p.obj, obj) && (funcname == null || p.funcname == funcname));
            }
        }

        // ---- firing -----------------------------------------------------------------------------------

        /// <summary>Queues an event for the game's handlers (delivered when the queues are processed).</summary>
        public static void fireOut(string eventname, params object[] args)
        {
            s_FiredOut.AddLast(new Fired { name = eventname, args = args ?? new object[] { null } });
        }

        /// <summary>Queues an event for the plugin's handlers (login, reLoginBaseapp...).</summary>
        public static void fireIn(string eventname, params object[] args)
        {
            s_FiredIn.AddLast(new Fired { name = eventname, args = args ?? new object[] { null } });
        }

        /// <summary>Delivers the queued out-events (and those their handlers fire); KBEMain calls it each frame.</summary>
        public static void processOutEvents() { Process(s_FiredOut, s_Out); }

        /// <summary>Delivers the queued in-events to the plugin.</summary>
        public static void processInEvents() { Process(s_FiredIn, s_In); }

        static void Process(LinkedList<Fired> queue, Dictionary<string, List<Pair>> table)
        {
            int n = 0;
            while (queue.Count > 0 && n++ < MaxPerPass)
            {
                Fired fired = queue.First.Value;
                queue.RemoveFirst();
                List<Pair> pairs;
                if (!table.TryGetValue(fired.name, out pairs) || pairs.Count == 0) continue;
                foreach (Pair p in pairs.ToArray())
                {
                    // A handler earlier in this event may have deregistered this one.
                    if (!pairs.Contains(p)) continue;
                    Invoker.Call(p.obj, Invoker.Find(p.obj.GetType(), p.funcname, fired.args.Length), fired.args);
                }
            }
        }

        // ---- reset ------------------------------------------------------------------------------------

        /// <summary>Forgets every registration and every queued event.</summary>
        public static void clear()
        {
            s_Out.Clear();
            s_In.Clear();
            s_FiredOut.Clear();
            s_FiredIn.Clear();
        }
    }
}
