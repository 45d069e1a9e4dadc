// Stand-in for Unity's Screen and SystemInfo: a landscape phone screen the host may resize, and a device id
// made once and kept in the data folder.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout { get; set; }
        public static float dpi { get { return 320f; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Engine.DataPath, "device-id");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Engine.DataPath);
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file).Trim();
            }
        }

        public static string deviceModel { get { return "StandIn"; } }
        public static string deviceName { get { return "StandIn"; } }
        public static string operatingSystem { get { return "Android OS"; } }
    }
}
