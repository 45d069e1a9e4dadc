// Stand-in for the KBEngine client plugin's main component (global KBEMain), the base of the game's
// ClientMain: the server choice (ip, IP.Range = the internal test server), the addresses (ipStr), the
// in-events the plugin handles (installEvents), the app (initKBEngine), and each frame the queues
// (in-events, the server's answers, out-events). Every address points at this machine: [0] the in-process
// game server stand-in (stubs/Server), [1] the small HTTP stand-in (StandIn.Server.Web), which starts
// listening when this class is first used.
using System;
using KBEngine;
using StandIn.Server;
using UnityEngine;

public class KBEMain : MonoBehaviour
{
    /// <summary>Which server the build talks to. Here all of them are the stand-in on this machine.</summary>
    public enum IP
    {
        /// <summary>This machine (the stand-ins): the default.</summary>
        Local,
        /// <summary>The internal test server (the game shows a test-build label for it).</summary>
        Range,
        /// <summary>The public server.</summary>
        Public,
    }

    public IP ip = IP.Local;

    /// <summary>host:port strings: [0] the game server, [1] the HTTP server the game probes.</summary>
    public static string[] ipStr;

    public KBEngineApp gameapp = null;

    static KBEMain()
    {
        ipStr = new string[] { "127.0.0.1:" + GameServer.Port, Web.HostPort };
    }

    protected virtual void Awake()
    {
        // The plugin's object lives across scene loads.
        DontDestroyOnLoad(transform.gameObject);
    }

    /// <summary>Registers the in-events the plugin handles.</summary>
    public virtual void installEvents()
    {
        KBEngine.Event.registerIn("login", this, "login");
        KBEngine.Event.registerIn("reLoginBaseapp", this, "reLoginBaseapp");
    }

    /// <summary>Creates KBEngineApp.app (replacing an older one) pointed at ipStr[0].</summary>
    public virtual void initKBEngine()
    {
        KBEngineArgs args = new KBEngineArgs();
        string address = ipStr[0] ?? "";
        int colon = address.LastIndexOf(':');
        if (colon > 0)
        {
            args.ip = address.Substring(0, colon);
            int port;
            if (int.TryParse(address.Substring(colon + 1), out port)) args.port = port;
        }
        gameapp = new KBEngineApp(args);
    }

    static int s_LastFrame = -1;

    protected virtual void Update()
    {
        // Once a frame, however many KBEMain objects a scene has.
        if (Time.frameCount == s_LastFrame) return;
        s_LastFrame = Time.frameCount;
        KBEngineApp.Tick();
    }

    /// <summary>Forgets the last processed frame (KBEngineApp.Reset calls it, as the frame count restarts).</summary>
    internal static void ResetFrame()
    {
        s_LastFrame = -1;
    }

    protected virtual void OnDestroy()
    {
        KBEngine.Event.deregisterIn(this);
        if (gameapp != null && ReferenceEquals(KBEngineApp.app, gameapp)) gameapp.destroy();
        gameapp = null;
    }

    // ---- in-event handlers -----------------------------------------------------------------------------

    void login(string username, string password, byte[] datas)
    {
        if (KBEngineApp.app == null)
        {
            Dbg.ERROR_MSG("KBEMain::login: initKBEngine() was not called");
            return;
        }
        KBEngineApp.app.login(username, password, datas);
    }

    void reLoginBaseapp()
    {
        if (KBEngineApp.app == null)
        {
            Dbg.ERROR_MSG("KBEMain::reLoginBaseapp: initKBEngine() was not called");
            return;
        }
        KBEngineApp.app.reLoginBaseapp();
    }
}
