using System;
using StandIn;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The scene builders: each makes the objects its scene's components need and adds the real components
    /// from src, setting the Inspector fields the engine's filler does not (arrays, numbers, project
    /// components, children looked up with FindChild). They hold no game logic.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            Engine.SceneBuilders["LoginScene"] = LoginScene;
            Engine.SceneBuilders["PVELoadingScene"] = PVELoadingScene;
            Engine.SceneBuilders["PVPLoadingScene"] = PVPLoadingScene;
            Engine.SceneBuilders["UIScene"] = UIScene;
            Engine.SceneBuilders["GameScene"] = GameScene;
            Engine.SceneBuilders["GMCharacter"] = GMCharacter;
            Engine.SceneBuilders["GMMount"] = GMMount;
            Engine.RegisterPrefab("NetworkOffline/Offline", OfflinePrefab());
        }

        /// <summary>
        /// What the player does once, at its start, that no scene script does: the KBEngine client plugin is
        /// initialised (ClientMain.Init) and the game's server subsystems register their handlers
        /// (KBEMgr.Setup), and again after each disconnect.
        /// </summary>
        public static void Boot()
        {
            ClientMain client = UnityEngine.Object.FindObjectOfType<ClientMain>();
            if (client == null || client.gameapp != null) return;
            // KBEMgr's reconnect probes this host; here it is the local web stand-in.
            WWW.Hosts["www.baidu.com"] = StandIn.Server.Web.HostPort;
            client.Init();
            MonoSingleton<KBEMgr>.Instance.Setup();
            KBEngine.Event.registerOut("onDisableConnect", new SetupAfterDisconnect(), "onDisableConnect");
        }

        /// <summary>
        /// KBEMgr.onDisableConnect deregisters KBEMgr's handlers, its own among them: Setup runs again a frame after
        /// each disconnect, so the next one (a logout, a kick, a drop) reaches it too and the next login's player is
        /// looked up afresh.
        /// </summary>
        sealed class SetupAfterDisconnect
        {
            public void onDisableConnect() { MonoSingleton<KBEMgr>.Instance.Invoke("Setup", 0f); }
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static T Child<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }
    }
}
