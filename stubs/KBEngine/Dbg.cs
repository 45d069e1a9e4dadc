// Stand-in for the KBEngine client plugin's logger (KBEngine.Dbg): the levels write through UnityEngine.Debug.
using System;

namespace KBEngine
{
    public enum DEBUGLEVEL
    {
        DEBUG = 0,
        INFO,
        WARNING,
        ERROR,
        NOLOG,
    }

    public static class Dbg
    {
        /// <summary>Messages below this level are dropped.</summary>
        public static DEBUGLEVEL debugLevel = DEBUGLEVEL.DEBUG;

        public static void DEBUG_MSG(object s)
        {
            if (debugLevel <= DEBUGLEVEL.DEBUG) UnityEngine.Debug.Log(s);
        }

        public static void INFO_MSG(object s)
        {
            if (debugLevel <= DEBUGLEVEL.INFO) UnityEngine.Debug.Log(s);
        }

        public static void WARNING_MSG(object s)
        {
            if (debugLevel <= DEBUGLEVEL.WARNING) UnityEngine.Debug.LogWarning(s);
        }

        public static void ERROR_MSG(object s)
        {
            if (debugLevel <= DEBUGLEVEL.ERROR) UnityEngine.Debug.LogError(s);
        }
    }
}
