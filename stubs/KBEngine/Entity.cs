// Stand-in for the KBEngine client plugin's entity base class (KBEngine.Entity), written from how the game's
// entity class KBEngine.Account uses it: id, className, position/direction, renderObj, isPlayer(),
// baseCall/cellCall (handed to the in-process server, see stubs/Server), getDefinedPropterty (the plugin's
// own spelling) over the defined properties the server sent, the lifecycle hooks (__init__, onEnterWorld,
// onLeaveWorld, onEnterSpace, onLeaveSpace, onDestroy) and the set_<property>(old) callbacks the plugin calls
// by name after the server changes a defined property (Account hides some of them with `new`).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KBEngine
{
    public class Entity
    {
        public Int32 id = 0;
        public string className = "";
        public Vector3 position = Vector3.zero;
        public Vector3 direction = Vector3.zero;
        public float velocity = 0f;
        public bool isOnGround = true;

        /// <summary>The game object that shows this entity (the game sets it).</summary>
        public object renderObj = null;

        public bool inWorld = false;
        public bool inited = false;

        /// <summary>The defined properties as the server last sent them, by name.</summary>
        internal readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Entity()
        {
        }

        /// <summary>Called once the entity has its id and its properties.</summary>
        public virtual void __init__()
        {
        }

        public virtual void onDestroy()
        {
        }

        public bool isPlayer()
        {
            KBEngineApp app = KBEngineApp.app;
            return app != null && ReferenceEquals(app.player(), this);
        }

        /// <summary>The value of a defined property (null when the server defined none of that name).</summary>
        public object getDefinedPropterty(string name)
        {
            object v;
            return m_Properties.TryGetValue(name, out v) ? v : null;
        }

        /// <summary>The names of the defined properties the server sent.</summary>
        public ICollection<string> definedPropertyNames { get { return m_Properties.Keys; } }

        /// <summary>Calls a method of this entity's part on the server's base (a request).</summary>
        public void baseCall(string methodname, params object[] arguments)
        {
            Call(false, methodname, arguments);
        }

        /// <summary>Calls a method of this entity's part in the server's space (cell).</summary>
        public void cellCall(string methodname, params object[] arguments)
        {
            Call(true, methodname, arguments);
        }

        void Call(bool cell, string methodname, object[] arguments)
        {
            KBEngineApp app = KBEngineApp.app;
            string what = (cell ? "cellCall" : "baseCall") + "(" + className + "." + methodname + ")";
            if (app == null)
            {
                Dbg.ERROR_MSG("Entity::" + what + ": no KBEngineApp");
                return;
            }
            if (!ReferenceEquals(app.findEntity(id), this))
            {
                Dbg.ERROR_MSG("Entity::" + what + ": entity " + id + " is not on this client any more");
                return;
            }
            app.sendEntityCall(this, cell, methodname, arguments ?? new object[] { null });
        }

        public virtual void onEnterWorld()
        {
            inWorld = true;
        }

        public virtual void onLeaveWorld()
        {
            inWorld = false;
        }

        public virtual void onEnterSpace()
        {
            inWorld = true;
        }

        public virtual void onLeaveSpace()
        {
            inWorld = false;
        }

        // The plugin calls set_<name>(old) after the server changes the defined property <name>; the value
        // itself is read back with getDefinedPropterty. These are the ones the game's Account declares.
        public virtual void set_position(object old) { }
        public virtual void set_direction(object old) { }
        public virtual void set_name(object old) { }
        public virtual void set_headImg(object old) { }
        public virtual void set_signature(object old) { }
        public virtual void set_level(object old) { }
        public virtual void set_exp(object old) { }
        public virtual void set_energy(object old) { }
        public virtual void set_energyCd(object old) { }
        public virtual void set_gold(object old) { }
        public virtual void set_diamond(object old) { }
        public virtual void set_pvpCredit(object old) { }
        public virtual void set_cupNum(object old) { }
    }
}
