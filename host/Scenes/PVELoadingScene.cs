/*
 * Builds the PVE loading scene: a single object with LevelLoading.
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void PVELoadingScene()
        {
            new GameObject("LevelLoading").AddComponent<LevelLoading>();
        }
    }
}
