using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One run of the program, as `dotnet run --project host` starts it: the game, the stand-ins and the host
    /// are loaded afresh in their own load context (so no static state leaks from one test to the next) and
    /// driven through the host's typed commands; the test reads what the program printed.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        readonly AssemblyLoadContext context;
        readonly StringWriter output = new StringWriter();
        readonly object player;
        readonly MethodInfo execute;
        readonly string dataPath;
        int mark;

        sealed class FreshContext : AssemblyLoadContext
        {
            readonly string folder;

            public FreshContext(string folder) : base("game", true) { this.folder = folder; }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(folder, name.Name + ".dll");
                return name.Name == "Game" || name.Name == "Stubs" || name.Name == "Host" ? LoadFromAssemblyPath(path) : null;
            }
        }

        public GameSession(string scene = "LoginScene", Action<GameSession> beforeStart = null)
        {
            string folder = AppContext.BaseDirectory;
            context = new FreshContext(folder);
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            SetStatic("StandIn.Engine", "DataPath", dataPath);
            if (beforeStart != null) beforeStart(this);
            Type playerType = Type("Host.Player");
            player = Activator.CreateInstance(playerType, output);
            execute = playerType.GetMethod("Execute");
            playerType.GetMethod("Start").Invoke(player, new object[] { scene });
        }

        /// <summary>Starts the program, logs in with a login-screen button (a test account: Btn_1 is January) and
        /// waits in the lobby; beforeLogin may set the server's state first.</summary>
        public static GameSession Lobby(string button = "Btn_1", Action<GameSession> beforeLogin = null)
        {
            GameSession game = new GameSession();
            if (beforeLogin != null) beforeLogin(game);
            game.Do("click " + button);
            game.WaitForScene("UIScene");
            game.Do("wait 1");
            return game;
        }

        /// <summary>The game server stand-in of this run.</summary>
        public static dynamic Server(GameSession game) { return game.GetStatic("StandIn.Server.GameServer", "Current"); }

        public Type Type(string fullName)
        {
            foreach (string name in new[] { "Host", "Game", "Stubs" })
            {
                Type t = context.LoadFromAssemblyName(new AssemblyName(name)).GetType(fullName);
                if (t != null) return t;
            }
            throw new ArgumentException("no type " + fullName);
        }

        /// <summary>Calls a static method of the loaded program (a test hook of a stand-in, for example).</summary>
        public object CallStatic(string type, string method, params object[] args)
        {
            MethodInfo m = Type(type).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length);
            return m.Invoke(null, args);
        }

        public object GetStatic(string type, string member)
        {
            Type t = Type(type);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            FieldInfo f = t.GetField(member, flags);
            return f != null ? f.GetValue(null) : t.GetProperty(member, flags).GetValue(null);
        }

        public void SetStatic(string type, string member, object value)
        {
            Type t = Type(type);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            FieldInfo f = t.GetField(member, flags);
            if (f != null) f.SetValue(null, value);
            else t.GetProperty(member, flags).SetValue(null, value);
        }

        /// <summary>Types one command line; returns what the program printed meanwhile.</summary>
        public string Do(string line)
        {
            try
            {
                execute.Invoke(player, new object[] { line });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            return Since();
        }

        /// <summary>Everything printed since the last Do or Since.</summary>
        public string Since()
        {
            string all = output.ToString();
            string part = all.Substring(mark);
            mark = all.Length;
            return part;
        }

        public string All { get { return output.ToString(); } }

        /// <summary>The screen's visible text.</summary>
        public string Show() { return Do("show"); }

        public string Scene { get { return (string)GetStatic("StandIn.Engine", "LoadedScene"); } }

        /// <summary>Waits (in game time) until the scene is the named one, or fails.</summary>
        public void WaitForScene(string scene, float seconds = 10f)
        {
            for (float t = 0; t < seconds && Scene != scene; t += 0.5f) Do("wait 0.5");
            Assert.Equal(scene, Scene);
        }

        /// <summary>No exception was logged by the game so far.</summary>
        public void AssertNoExceptions()
        {
            Assert.DoesNotContain("[exception]", All);
        }

        public void Dispose()
        {
            try { CallStatic("StandIn.Server.Web", "Stop"); } catch (Exception) { }
            context.Unload();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
