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
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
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

    }
}
