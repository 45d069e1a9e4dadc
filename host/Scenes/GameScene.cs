using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The race: the camera that follows the main player, the race's managers (countdown and events, racers,
        /// track, ranks, results) and the HUD (race buttons, pet energy star, rank labels, kill notices, level
        /// goals). The prefabs the race's scripts load or spawn are registered by GamePrefabs.
        /// </summary>
        static void GameScene()
        {
            GamePrefabs.Register();

            // The main camera follows the main player; its trigger box meets the camera marks of the track
            // (Far, Close, Center, Finish, FinishJump), which reach it through a kinematic body.
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            BoxCollider cameraBox = camera.AddComponent<BoxCollider>();
            cameraBox.isTrigger = true;
            cameraBox.size = new Vector3(0.5f, 40f, 30f);
            camera.AddComponent<Rigidbody>().isKinematic = true;
            camera.transform.position = new Vector3(3.5f, 0f, -10f);
            camera.AddComponent<CameraMove_zh>();

            GameObject minimap = new GameObject("MinCamera");
            minimap.AddComponent<Camera>().enabled = false;
            Child<MeshRenderer>(minimap, "CameraBG").enabled = false;
            Child<MeshRenderer>(minimap, "CameraFrame").enabled = false;
            minimap.AddComponent<MinCamera_zh>();

            GameObject manager = new GameObject("GameManager");
            GameManager gameManager = manager.AddComponent<GameManager>();
            gameManager.timeFont = Child<LWFPlayerAnimatedSprite>(manager, "timeFont");
            gameManager.mainCamera = camera;

            // The HUD is made before the racers, so its scripts start before the tutorial's, which the main
            // player carries and which may start the race at once.
            Hud();

            // Racers, their registry and the main player's record live on one object, with the track.
            GameObject race = new GameObject("GameEnterInitialize");
            race.AddComponent<CharacterMessage>();
            race.AddComponent<CharacterAttributeOfMainPlayer>();
            GameEnterInitialize enter = race.AddComponent<GameEnterInitialize>();
            enter.positionInitial = new[]
            {
                new Vector3(3f, 0f, -1.2f), new Vector3(2f, 0f, -1.25f), new Vector3(1f, 0f, -1.3f), new Vector3(0f, 0f, -1.35f),
            };
            enter.gamePlayer = GamePrefabs.Racer();
            race.AddComponent<MapLoader>();
            race.AddComponent<CheckPointManager>();
        }

        /// <summary>The HUD: it sits far above the track, so its button colliders never meet a racer.</summary>
        static void Hud()
        {
            GameObject ui = new GameObject("UI");
            ui.transform.position = new Vector3(0f, 1000f, 0f);

            GameObject uiCamera = Child(ui, "UICamera");
            uiCamera.AddComponent<Camera>();
            UICameraShowInfo killInfo = uiCamera.AddComponent<UICameraShowInfo>();
            killInfo.CharacterKillInfoPre = GamePrefabs.KillInfo();
            UIAddStarEffect stars = uiCamera.AddComponent<UIAddStarEffect>();

            GameObject anchors = Child(ui, "Anchors");
            GameObject middle = Child(anchors, "MiddleCenter");
            GameObject lowerRight = Child(anchors, "LowerRight");
            GameObject lowerLeft = Child(anchors, "LowerLeft");
            GameObject upperLeft = Child(anchors, "UpperLeft");

            // Race buttons: the jump button is the whole screen, the skill buttons and the pet star sit in the
            // corners.
            GameObject input = Child(ui, "Input");
            CharacterMainPlayrtInputAndOutput buttons = input.AddComponent<CharacterMainPlayrtInputAndOutput>();
            buttons.MiddleCenter = middle;
            buttons.JumpBtn = Button(middle, "JumpBtn", new Vector3(0f, 0f, 0f));
            buttons.JumpBtnSprite = Child<tk2dSprite>(lowerLeft, "JumpBtnSprite");
            buttons.JumpBtnSprite.transform.localPosition = new Vector3(-6f, -3f, 0f);
            buttons.skillBtn = Button(lowerRight, "skillBtn", new Vector3(6f, -3f, 0f));
            buttons.skillSprite = Child<tk2dSprite>(buttons.skillBtn.gameObject, "skillSprite");
            Child<MeshRenderer>(buttons.skillBtn.gameObject, "ChenMo").enabled = false;
            buttons._SkillBtn = Button(lowerRight, "_SkillBtn", new Vector3(4.5f, -3f, 0f));
            buttons._SkillSprite = Child<tk2dSprite>(buttons._SkillBtn.gameObject, "_SkillSprite");
            Child<MeshRenderer>(buttons._SkillBtn.gameObject, "ChenMo").enabled = false;

            GameObject pet = Child(lowerRight, "PetEnergy");
            pet.transform.localPosition = new Vector3(6f, -1.5f, 0f);
            UIPetEnergyProgress energy = pet.AddComponent<UIPetEnergyProgress>();
            energy.petBtn = Button(pet, "PetBtn", Vector3.zero);
            energy.petBtn.sendMessageTarget = input;
            energy.petBtn.SendMessageOnClickMethodName = "PetReleaseBtn";
            buttons.PetBtn = energy.petBtn.gameObject;
            energy.PetSprite = Child<tk2dSprite>(energy.petBtn.gameObject, "PetSprite");
            energy.PetFrameSprite = Child<tk2dSprite>(energy.petBtn.gameObject, "PetFrameSprite");
            SetSerialized(stars, "target", energy.PetSprite.transform);
            GameObject light = Child(energy.petBtn.gameObject, "petLightAni");
            light.AddComponent<tk2dSprite>();
            energy.petLightAni = light.AddComponent<tk2dSpriteAnimator>();
            energy.PetStarEnergy_Add_M = Child<tk2dClippedSprite>(pet, "PetStarEnergy_Add");
            // The drain shows on its own bar, which is hidden while the pet is not out.
            GameObject timeBar = Child(pet, "TimeBar");
            energy.PetStarEnergy_Reduce = Child<SpriteRenderer>(timeBar, "PetStarEnergy_Reduce");
            energy.PetStarEnergy_Reduce.enabled = false;
            timeBar.SetActive(false);

            // Live ranks: one name label per racer, placed at the rank slots down the left side.
            GameObject ranks = Child(upperLeft, "RoleRank");
            ShowRoleRankInGame rank = ranks.AddComponent<ShowRoleRankInGame>();
            rank.roleNameTextPos = new Transform[4];
            rank.roleNameTexts = new TextMesh[4];
            for (int i = 0; i < 4; i++)
            {
                rank.roleNameTextPos[i] = Child(ranks, "RankPos_" + (i + 1)).transform;
                rank.roleNameTextPos[i].localPosition = new Vector3(-7f, 3f - 0.5f * i, 0f);
                Child(rank.roleNameTextPos[i].gameObject, "Star").SetActive(false);
                rank.roleNameTexts[i] = Child<TextMesh>(ranks, "RoleName_" + i);
                rank.roleNameTexts[i].transform.localPosition = rank.roleNameTextPos[i].localPosition;
            }

            // Level goals: the panel before the start, the progress during the race.
            GameObject tasks = Child(upperLeft, "TaskShow");
            TaskShowManager taskShow = tasks.AddComponent<TaskShowManager>();
            taskShow.taskPanel = Child(tasks, "taskPanel");
            taskShow.startBtn = Button(taskShow.taskPanel, "startBtn", Vector3.zero);
            taskShow.taskTexts = Texts(taskShow.taskPanel, "taskText_", 3);
            taskShow.taskProgress = Child(tasks, "taskProgress");
            taskShow.progressTexts = Texts(taskShow.taskProgress, "progressText_", 3);

            // Results: the count-down, the level result panel (success or failure) and its buttons.
            GameObject results = Child(middle, "StatResult");
            StatResultManager stat = results.AddComponent<StatResultManager>();
            stat.countDownPre = GamePrefabs.CountDown();
            stat.progress = Child(upperLeft, "progress").transform;
            PvpResults(middle);

            GameObject levelEnd = Child(middle, "LevelEndStat");
            LevelEndStat end = levelEnd.AddComponent<LevelEndStat>();
            GameObject panel = Child(levelEnd, "Panel");
            Child<tk2dSlicedSprite>(panel, "BG");
            end.GameResult = Child<tk2dSprite>(panel, "GameResult");
            end.starPanel = Child(panel, "starPanel").transform;
            end.StarSprite = new tk2dSprite[3];
            end.StarSpriteTrans = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                end.StarSprite[i] = Child<tk2dSprite>(end.starPanel.gameObject, "Star_" + (i + 1));
                end.StarSprite[i].renderer.enabled = false;
                end.StarSpriteTrans[i] = Child(end.starPanel.gameObject, "StarPos_" + (i + 1)).transform;
            }
            end.starPanel.gameObject.SetActive(false);
            end.resultPanelBGParticle = Child<ParticleSystem>(panel, "resultPanelBGParticle");
            end.starParticlePre = GamePrefabs.Particle("StarParticle");
            end.RankNumSprite = Child<tk2dSprite>(panel, "RankNumSprite");
            end.SuccessfulTextSprite = Child<tk2dSprite>(panel, "SuccessfulTextSprite");
            end.LineSprite = Child<tk2dSprite>(panel, "LineSprite");
            end.DownLineSprite = Child<tk2dSprite>(panel, "DownLineSprite");
            end.btnPanel = Child(panel, "btnPanel").transform;
            end.FailedPanel = Child(panel, "FailedPanel");
            end.FailedCup = Child<tk2dSprite>(end.FailedPanel, "FailedCup").gameObject;
            end.FailedBtnPanel = Child(end.FailedPanel, "FailedBtnPanel").transform;
            end.resultBtn = new[]
            {
                Button(end.btnPanel.gameObject, "ConfirmBtn", Vector3.zero),
                Button(end.FailedBtnPanel.gameObject, "FailedConfirmBtn", Vector3.zero),
            };
            end.FailedPanel.SetActive(false);
            panel.SetActive(false);
        }

        /// <summary>A tk2d button with its collider, as the HUD's buttons are.</summary>
        static tk2dUIItem Button(GameObject parent, string name, Vector3 localPosition)
        {
            tk2dUIItem item = Child<tk2dUIItem>(parent, name);
            item.transform.localPosition = localPosition;
            item.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            return item;
        }

        /// <summary>Sets a private [SerializeField] field, as the Inspector does.</summary>
        static void SetSerialized(Component component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }

        static TextMesh[] Texts(GameObject parent, string prefix, int count)
        {
            TextMesh[] texts = new TextMesh[count];
            for (int i = 0; i < count; i++)
            {
                texts[i] = Child<TextMesh>(parent, prefix + (i + 1));
                texts[i].transform.localPosition = new Vector3(0f, -0.5f * i, 0f);
            }
            return texts;
        }
    }
}
