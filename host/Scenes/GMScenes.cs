using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The developer test scene for characters: the UI root it hides, the camera, the test panel with its
        /// buttons (the filler makes them), the racer prefab, the skill prefabs by skill number, and the race's
        /// managers and ground as the "other" prefab it instantiates; and the debug window with its log file.
        /// </summary>
        static void GMCharacter()
        {
            GamePrefabs.Register();
            new GameObject("UILogin");
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<tk2dCamera>();

            // The debug window, and its log file.
            new GameObject("DebugergerManager").AddComponent<DebugergerManager>().m_isEnableSaveInText = true;

            GMCharacter gm = new GameObject("GMCharacter").AddComponent<GMCharacter>();
            // A racer of this scene is not a networked player.
            gm.rolePrefab = GamePrefabs.Racer().gameObject;
            Object.DestroyImmediate(gm.rolePrefab.GetComponent<PlayerEntity>());
            gm.otherPrefab = GamePrefabs.RaceRoom();
            gm.roleID = BaseCharacterID.Dust;
            gm.playerName = "GM";
            gm.playerLevel = 1;
            gm.roleLevel = 1;
            gm.mountLevel = 1;
            gm.skillLevels = new List<int> { 1, 1, 1, 1, 1, 1 };
            gm.skillObj = new GameObject[(int)SkillName.Mount];
            for (int i = 0; i < gm.skillObj.Length; i++)
                gm.skillObj[i] = Resources.Load("Skill/" + (SkillName)(i + 1)) as GameObject;
        }

        /// <summary>The developer test scene for mounts: its panel with the spawn and animation buttons, and the
        /// log file of the run.</summary>
        static void GMMount()
        {
            GamePrefabs.Register();
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            new GameObject("GMMount").AddComponent<GMMount>();
            // The log file of the run.
            new GameObject("TJDebug").AddComponent<TJDebug>();
        }
    }
}
