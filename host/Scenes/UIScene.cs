using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The lobby.</summary>
        static void UIScene()
        {
        }
    }
}
