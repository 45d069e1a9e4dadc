using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The race.</summary>
        static void GameScene()
        {
        }
    }
}
