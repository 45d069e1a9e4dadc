/*
 * Builds the PVP loading scene with the same single LevelLoading object.
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void PVPLoadingScene()
        {
            new GameObject("LevelLoading").AddComponent<LevelLoading>();
        }
    }
}
