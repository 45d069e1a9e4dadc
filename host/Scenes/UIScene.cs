/*
 * Builds the lobby scene from code: a tagged camera, a root that carries the music source and
 * UISceneManager, one object per screen parked at its own off-view slot, and the shared bars,
 * hints and panels. UIScene fills the manager's Sences array by EScene value, so each screen
 * builder has to return the SenceModuleMove for its own slot. Screens go through LobbyScreen,
 * which positions them with ScreenSlot and gives each a single "Scene" module that the builder
 * then fills. The At helpers find a child by path or create it, and LobbyPrefab builds objects
 * inside Engine.AsAsset and runs Filler.FillTree on them before returning the component.
 */
using System;
using StandIn;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The lobby (UIScene): UISceneManager on the root with the screens (EScene order) under it, the top bar,
    /// the hints, the naming panel, the player card and the overlays the screens open. Each area has its own
    /// file (UIScene.Shop.cs, .Mail.cs...); this one holds the shell and the helpers.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>Where a screen waits while another is shown: off view, one slot per screen.</summary>
        static Vector3 ScreenSlot(EScene scene) { return new Vector3(20f * ((int)scene + 1), 0f, 0f); }

        /// <summary>
        /// Builds the whole lobby in one pass: camera, root and manager first, then the eight
        /// screens, the GameSystem object and the bars and panels last. Several panels are switched
        /// off or scaled to zero right after they are wired, so they start hidden.
        /// </summary>
        static void UIScene()
        {
            // Tagged MainCamera so that Camera.main finds it; the camera object is not parented to
            // the root.
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            // The root carries the lobby music (SettingSenceManager takes it from transform.root).
            GameObject root = new GameObject("UIRoot");
            AudioSource music = root.AddComponent<AudioSource>();
            // Set to loop, so the lobby track restarts when it ends; the same source is handed to
            // the manager as its audioSource.
            music.loop = true;
            UISceneManager manager = root.AddComponent<UISceneManager>();
            manager.audioSource = music;
            manager.BG = Child<tk2dSprite>(root, "BG");
            // The mask is created, or reused if the root already has a child at that path, but is
            // not stored on the manager.
            At<tk2dSlicedSprite>(root, "Mask");
            manager.refuseInputPanel = Child(root, "RefuseInputPanel");
            manager.refuseInputPanel.SetActive(false);
            // The exit hint is a prefab rather than a scene object; its setup callback stores the
            // TextMesh of its "text" child on the hint and sets the prompt shown on it.
            manager.exitHintPre = LobbyPrefab<ExitHint>("ExitHint", go =>
            {
                ExitHint hint = go.GetComponent<ExitHint>();
                hint.text = Child<TextMesh>(go, "text");
                hint.text.text = "再按一次退出游戏";
            });

            // Eight slots, one per EScene value indexed below; a screen whose EScene value fell
            // outside 0 to 7 would throw IndexOutOfRangeException here.
            manager.Sences = new SenceModuleMove[8];
            manager.Sences[(int)EScene.main] = MainScreen(root);
            manager.Sences[(int)EScene.character] = CharacterScreen(root);
            manager.Sences[(int)EScene.task] = TaskScreen(root);
            manager.Sences[(int)EScene.setting] = SettingScreen(root);
            manager.Sences[(int)EScene.shop] = ShopScreen(root);
            manager.Sences[(int)EScene.luckyDraw] = LuckyDrawScreen(root);
            manager.Sences[(int)EScene.pvpRoom] = RoomScreen(root);
            manager.Sences[(int)EScene.rank] = RankScreen(root);

            // Kicks and lost connections (onKicked, onDisableConnect).
            new GameObject("GameSystem").AddComponent<GameSystem>();

            // TopBar, Hints, NamePanel and PlayerCard below hang their objects directly on the
            // root, next to the screens.
            TopBar(root);
            Hints(root);
            NamePanel(root);
            PlayerCard(root);
            MailPanels(root);
            FriendPanels(root);
            ChatPanels(root);
            PromotionPanels(root);
        }

        /// <summary>A screen: its SenceModuleMove on an object parked off view, with one module ("Scene") that
        /// slides in from below when the screen is shown.</summary>
        static T LobbyScreen<T>(GameObject root, EScene scene, bool backButton) where T : SenceModuleMove
        {
            // The object is named from the enum name plus "Screen", so EScene.shop gives
            // "shopScreen"; ScreenSlot puts a scene with value 2 at x = 20 × 3 = 60.
            GameObject go = Child(root, scene + "Screen");
            go.transform.localPosition = ScreenSlot(scene);
            T screen = go.AddComponent<T>();
            // Back always leads to the main screen here; the caller only chooses whether the
            // screen has a back button.
            screen.HasBackButton = backButton;
            screen.PreviousScene = EScene.main;
            // The single module is the screen's "Scene" child, and TransOffset holds its offset,
            // five units down, at the same index; MoveTypes is left empty.
            screen.Modules = new[] { Child(go, "Scene") };
            screen.TransOffset = new[] { new Vector3(0f, -5f, 0f) };
            screen.MoveTypes = new int[0];
            return screen;
        }

        static SenceModuleMove MainScreen(GameObject root)
        {
            MainSceneManager main = LobbyScreen<MainSceneManager>(root, EScene.main, false);
            // Every lookup below starts from Modules[0], the "Scene" object LobbyScreen made, so
            // these controls belong to the module that moves.
            GameObject scene = main.Modules[0];
            main.CharacterPre = CharacterPrefab("MainCharacter");
            main.CharacterTrans = Child(scene, "CharacterTrans").transform;
            main.PetTrans = Child(scene, "PetTrans").transform;
            GameObject modes = Child(scene, "StartBtns");
            main.StartBtns = modes.transform;
            main.LevelModeBtn = Child<tk2dUIItem>(modes, "LevelModeBtn");
            main.NormalModeBtn = Child<tk2dUIItem>(modes, "NormalModeBtn");
            main.LadderModeBtn = Child<tk2dUIItem>(modes, "LadderModeBtn");
            main.ChallengeModeBtn = Child<tk2dUIItem>(modes, "ChallengeModeBtn");
            GameObject second = Child(scene, "CharacterBtns");
            main.CharacterBtn = Child<tk2dUIItem>(second, "CharacterBtn");
            main.ClothesBtn = Child<tk2dUIItem>(second, "ClothesBtn");
            main.PetBtn = Child<tk2dUIItem>(second, "PetBtn");
            main.TaskBtn = Child<tk2dUIItem>(second, "TaskBtn");
            GameObject third = Child(scene, "MenuBtns");
            main.RankBtn = Child<tk2dUIItem>(third, "RankBtn");
            main.MailBtn = Child<tk2dUIItem>(third, "MailBtn");
            main.FriendBtn = Child<tk2dUIItem>(third, "FriendBtn");
            main.PromotionBtn = Child<tk2dUIItem>(third, "PromotionBtn");
            main.ChatBtn = Child<tk2dUIItem>(third, "ChatBtn");
            main.LuckyDrawBtn = Child<tk2dUIItem>(third, "LuckyDrawBtn");
            main.SettingBtn = Child<tk2dUIItem>(scene, "SettingBtn");
            GameObject credit = Child(scene, "PvpCredit");
            main.pvpCreditText = Child<tk2dTextMesh>(credit, "pvpCreditText");
            main.pvpCreditLevelSprite = Child<tk2dSprite>(credit, "pvpCreditLevelSprite");
            main.pvpCreditLevelNameSprite = Child<tk2dSprite>(credit, "pvpCreditLevelNameSprite");
            main.pvpCreditLevelNumSprite = Child<tk2dSprite>(credit, "pvpCreditLevelNumSprite");
            // The level hint panel is made on the root, not inside the screen's module, so it does
            // not move with the screen.
            GameObject levelHint = Child(root, "LevelHintPanel");
            main.LevelHintPanel = levelHint.transform;
            // Its mask background and a "Panel" holder are found or created by path; the holder
            // starts at a fifth of its size.
            At<tk2dSlicedSprite>(levelHint, "MaskBG");
            GameObject panel = At(levelHint, "Panel");
            panel.transform.localScale = Vector3.one * 0.2f;
            main.LevelHintConfirmBtn = Child<tk2dUIItem>(panel, "LevelHintConfirmBtn");
            main.LevelHintCancelBtn = Child<tk2dUIItem>(panel, "LevelHintCancelBtn");
            return main;
        }

        static SenceModuleMove SettingScreen(GameObject root)
        {
            SettingSenceManager setting = LobbyScreen<SettingSenceManager>(root, EScene.setting, true);
            GameObject scene = setting.Modules[0];
            setting.MusicCheckBtn = Child<tk2dUIItem>(scene, "MusicCheckBtn");
            // Each check button gets a "Check" child sprite, made or reused by At and not stored
            // on the manager.
            At<tk2dSprite>(setting.MusicCheckBtn.gameObject, "Check");
            setting.SoundCheckBtn = Child<tk2dUIItem>(scene, "SoundCheckBtn");
            At<tk2dSprite>(setting.SoundCheckBtn.gameObject, "Check");
            setting.MusicSlider = Child<tk2dUIScrollbar>(scene, "MusicSlider");
            setting.SoundSlider = Child<tk2dUIScrollbar>(scene, "SoundSlider");
            // Both sliders report scrolling through tk2d's SendMessage hook to a method named
            // SetSliderVolume on the settings object, so that method must keep matching this
            // string.
            foreach (tk2dUIScrollbar slider in new[] { setting.MusicSlider, setting.SoundSlider })
            {
                slider.sendMessageTarget = setting.gameObject;
                slider.SendMessageOnScrollMethodName = "SetSliderVolume";
            }
            setting.QualityLeftBtn = Child<tk2dUIItem>(scene, "QualityLeftBtn");
            At<tk2dSprite>(setting.QualityLeftBtn.gameObject, "Arrow");
            setting.QualityRightBtn = Child<tk2dUIItem>(scene, "QualityRightBtn");
            At<tk2dSprite>(setting.QualityRightBtn.gameObject, "Arrow");
            setting.PushMsgBtn = Child<tk2dUIItem>(scene, "PushMsgBtn");
            // The push button carries a sprite of its own plus "DotSprite" and "Text" children.
            setting.PushMsgBtn.gameObject.AddComponent<tk2dSprite>();
            At<tk2dSprite>(setting.PushMsgBtn.gameObject, "DotSprite");
            At<tk2dSprite>(setting.PushMsgBtn.gameObject, "Text");
            setting.AboutUsPanel = Child(scene, "AboutUsPanel");
            setting.AboutUsPanelBtn = Child<tk2dUIItem>(setting.AboutUsPanel, "AboutUsPanelBtn");
            // The about panel is wired first and then switched off, so it starts closed.
            setting.AboutUsPanel.SetActive(false);
            return setting;
        }

        static void TopBar(GameObject root)
        {
            GameObject bar = Child(root, "UpBar");
            bar.transform.localPosition = new Vector3(0f, 1.6f, -1f);
            UpBarManager up = bar.AddComponent<UpBarManager>();
            GameObject head = Child(bar, "Head");
            up.HeadBtn = Child<tk2dUIItem>(head, "HeadBtn");
            up.HeadBtn.gameObject.AddComponent<tk2dSprite>();
            up.PlayerNameText = Child<TextMesh>(head, "PlayerNameText");
            up.PlayerLevelText = Child<TextMesh>(head, "PlayerLevelText");
            up.progressClip = Child<tk2dClippedSprite>(head, "progressClip");
            up.lightDot = Child(head, "lightDot").transform;
            // The back button is stored on the bar manager and starts hidden.
            up.BackBtn = Child<tk2dUIItem>(bar, "BackBtn");
            up.BackBtn.gameObject.SetActive(false);
            GameObject currency = Child(bar, "currencyBar");
            up.currencyBar = currency.transform;
            up.CoinValueText = Child<TextMesh>(currency, "CoinValueText");
            up.DiamondValueText = Child<TextMesh>(currency, "DiamondValueText");
            up.BuyManualBtn = Child<tk2dUIItem>(currency, "BuyManualBtn");
            up.BuyCoinBtn = Child<tk2dUIItem>(currency, "BuyCoinBtn");
            up.BuyDiamondBtn = Child<tk2dUIItem>(currency, "BuyDiamondBtn");
            // The "Manual" child carries its own ManualManager, wired here with its ManualText and
            // TimeText.
            ManualManager manual = Child<ManualManager>(currency, "Manual");
            manual.ManualText = Child<TextMesh>(manual.gameObject, "ManualText");
            manual.TimeText = Child<TextMesh>(manual.gameObject, "TimeText");
        }

        /// <summary>Toasts, request bars, message bars, the marquee, the shortage prompt, the sounds, the
        /// server-request blocker and the guide.</summary>
        static void Hints(GameObject root)
        {
            // Toasts, request bars, message bars and the marquee each get a manager under one
            // "Hints" object, and each manager is given a prefab built outside the scene by
            // LobbyPrefab.
            GameObject hints = Child(root, "Hints");
            UIHintManager toast = Child<UIHintManager>(hints, "UIHintManager");
            // The toast prefab only needs a TextMesh next to its UIHint.
            toast.hintPrefab = LobbyPrefab<UIHint>("UIHint", go => go.AddComponent<TextMesh>());
            ReqHintManager req = Child<ReqHintManager>(hints, "ReqHintManager");
            // A null make leaves the prefab with just its ReqHint, which LobbyPrefab allows.
            req.reqPre = LobbyPrefab<ReqHint>("ReqHint", null);
            MsgHintManager msg = Child<MsgHintManager>(hints, "MsgHintManager");
            msg.msgPre = LobbyPrefab<MsgHint>("MsgHint", go =>
            {
                At<tk2dSlicedSprite>(go, "BG");
                At<TextMesh>(go, "MsgText");
            });
            RollingMgr rolling = Child<RollingMgr>(hints, "RollingMgr");
            rolling.rollingBarPre = LobbyPrefab<RollingBar>("RollingBar", null);

            // The shortage prompt hangs on the root, not under "Hints"; its failure window is
            // wired and then switched off.
            BuyHint buy = Child<BuyHint>(root, "BuyHint");
            buy.windows_fail = Child(buy.gameObject, "windows_fail");
            At<TextMesh>(buy.windows_fail, "InfoText");
            buy.btn_fail = Child<tk2dUIItem>(buy.windows_fail, "btn_fail");
            buy.windows_fail.SetActive(false);
            // Its sprite's atlas also holds the coin, diamond and stamina icons the lucky draw shows.
            buy.btn_fail.gameObject.AddComponent<tk2dSprite>();

            UISoundMgr sound = Child<UISoundMgr>(root, "UISoundMgr");
            sound.audioSrc = sound.gameObject.AddComponent<AudioSource>();
            // Each clip field gets its own new AudioClip object, so none of the seven is null.
            sound.btnClip = new AudioClip();
            sound.upGradeClip = new AudioClip();
            sound.newHintClip = new AudioClip();
            sound.petHatchClip = new AudioClip();
            sound.openBoxClip = new AudioClip();
            sound.buyThingsClip = new AudioClip();
            sound.MatchSuccessClip = new AudioClip();

            // Added with no fields set.
            Child<PanelMoveCtrl>(root, "PanelMoveCtrl");
            SvrEventReceiver receiver = Child<SvrEventReceiver>(root, "SvrEventReceiver");
            // The connecting hint starts switched off.
            receiver.ConnetSvrHint = Child(receiver.gameObject, "ConnetSvrHint");
            receiver.ConnetSvrHint.SetActive(false);

            // The guide's panel (its dimmed background, spotlight mask, hand and the button over the highlighted
            // control) shows only while a guide runs; the guide character and its dialog show at each step.
            GuideUI guide = Child<GuideUI>(root, "GuideUI");
            guide.GuidePanel = Child(guide.gameObject, "Guide");
            At<tk2dSlicedSprite>(guide.GuidePanel, "Mask");
            guide.BG = Child<tk2dSlicedSprite>(guide.GuidePanel, "BG");
            guide.TargetBtn = Child<tk2dUIItem>(guide.GuidePanel, "TargetBtn");
            guide.clickHint = Child(guide.GuidePanel, "clickHint").transform;
            guide.Hand = Child<tk2dSprite>(guide.GuidePanel, "Hand").transform;
            guide.GuidePanel.SetActive(false);
            guide.persion = Child<tk2dSprite>(guide.gameObject, "persion").gameObject;
            guide.persion.SetActive(false);
            guide.DialogPanel = Child<tk2dSprite>(guide.gameObject, "DialogPanel").gameObject;
            // The "word" text and the "Arrow" are made or reused by path and not stored on the
            // guide.
            At<TextMesh>(guide.DialogPanel, "word");
            At(guide.DialogPanel, "Arrow");
            guide.DialogBtn = Child<tk2dUIItem>(guide.DialogPanel, "DialogBtn");
            guide.DialogBtn.gameObject.AddComponent<BoxCollider>();
            guide.DialogPanel.SetActive(false);
        }

        /// <summary>The new player's naming panel (parked off view until it opens).</summary>
        static void NamePanel(GameObject root)
        {
            GameObject go = Child(root, "GetPlayerName");
            // Parked 20 units to the right, off view, in the same way as the screens.
            go.transform.localPosition = new Vector3(20f, 0f, 0f);
            GetPlayerName names = go.AddComponent<GetPlayerName>();
            names.maskBG = Child<tk2dSlicedSprite>(go, "maskBG").gameObject;
            names.GetNameObj = Child(go, "GetNameObj");
            names.RandomNameBtn = Child<tk2dUIItem>(names.GetNameObj, "RandomNameBtn");
            names.ConfirmBtn = Child<tk2dUIItem>(names.GetNameObj, "ConfirmBtn");
            // The name input is a UITextInput_zh on "NameInput" with two labels: one for the typed
            // text and one shown while it is empty.
            names.textInput = Child<UITextInput_zh>(names.GetNameObj, "NameInput");
            names.textInput.inputLabel = Child<TextMesh>(names.textInput.gameObject, "InputLabel");
            names.textInput.emptyDisplayLabel = Child<TextMesh>(names.textInput.gameObject, "EmptyDisplayLabel");
        }

        /// <summary>Another player's card (ShowPlayerInfoMgr) and one's own (UserInfoManager).</summary>
        static void PlayerCard(GameObject root)
        {
            ShowPlayerInfoMgr card = Child<ShowPlayerInfoMgr>(root, "ShowPlayerInfo");
            card.MaskBG = Child<tk2dSlicedSprite>(card.gameObject, "MaskBG").gameObject;
            card.InfoPanel = Child(card.gameObject, "InfoPanel");
            // The card's panel starts at zero scale, so it is invisible until something scales it
            // up; UserInfo's panel below starts the same way.
            card.InfoPanel.transform.localScale = Vector3.zero;
            GameObject panel = card.InfoPanel;
            card.characterPre = CharacterPrefab("CardCharacter");
            card.characterTrans = Child(panel, "characterTrans").transform;
            card.accountNameText = Child<TextMesh>(panel, "accountNameText");
            card.addFriendBtn = Child<tk2dUIItem>(panel, "addFriendBtn");
            card.chatBtn = Child<tk2dUIItem>(panel, "chatBtn");
            card.closeBtn = Child<tk2dUIItem>(panel, "closeBtn");
            // Both lists come from Scroll, which also gives them the "Content" child their entries
            // go under.
            card.headScroll = Scroll(panel, "headScroll");
            card.petScroll = Scroll(panel, "petScroll");
            // The head and pet entry prefabs are sprites with a "LevelText" child each.
            card.headSpritePre = LobbyPrefab<tk2dSprite>("HeadSprite", go => At<tk2dTextMesh>(go, "LevelText"));
            card.petSpritePre = LobbyPrefab<tk2dSprite>("PetSprite", go => At<tk2dTextMesh>(go, "LevelText"));

            UserInfoManager user = Child<UserInfoManager>(root, "UserInfo");
            user.InfoPanel = Child(user.gameObject, "InfoPanel");
            user.InfoPanel.transform.localScale = Vector3.zero;
            GameObject heads = Child(user.InfoPanel, "Heads");
            user.HeadBtns = new tk2dUIItem[6];
            // Six buttons, named HeadBtn_0 to HeadBtn_5, filled in index order.
            for (int i = 0; i < user.HeadBtns.Length; i++) user.HeadBtns[i] = Child<tk2dUIItem>(heads, "HeadBtn_" + i);
        }

        /// <summary>The offline panel KBEMgr shows while the connection is lost (Resources "NetworkOffline/Offline"):
        /// its animation and its text.</summary>
        static GameObject OfflinePrefab()
        {
            // go is set inside the AsAsset callback and returned after it; the panel under it
            // carries an Animation and the text child.
            GameObject go = null;
            Engine.AsAsset(() =>
            {
                go = new GameObject("Offline");
                GameObject panel = Child(go, "Panel");
                panel.AddComponent<Animation>();
                Child<TextMesh>(panel, "Text").text = "网络连接中断，正在重新连接……";
            });
            return go;
        }

        // ---- helpers --------------------------------------------------------------------------------

        /// <summary>The object at the path under parent ("A/B/C"), made where missing.</summary>
        static GameObject At(GameObject parent, string path)
        {
            // Walks the path one segment at a time: At(root, "Panel/Close") finds "Panel" among
            // root's children, then looks for "Close" under it and creates it if missing, so
            // existing objects are reused and only missing ones are made.
            GameObject go = parent;
            foreach (string name in path.Split('/'))
            {
                // Find is given one name at a time, so it looks only at the current object's
                // direct children.
                Transform t = go.transform.Find(name);
                go = t != null ? t.gameObject : Child(go, name);
            }
            return go;
        }

        /// <summary>The component on the object at the path, added where missing.</summary>
        static T At<T>(GameObject parent, string path) where T : Component
        {
            // Reuses a component of type T if one is there, so calling At<T> twice on the same
            // path never adds a second one.
            GameObject go = At(parent, path);
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        /// <summary>A red dot (NewMsgHintDot): hidden (scale 0) until it has something to count.</summary>
        static NewMsgHintDot Dot(GameObject parent, string name)
        {
            NewMsgHintDot dot = Child<NewMsgHintDot>(parent, name);
            dot.gameObject.AddComponent<tk2dSprite>();
            // Zero scale hides the dot while leaving its object active, so its NewMsgHintDot keeps
            // running.
            dot.transform.localScale = Vector3.zero;
            return dot;
        }

        /// <summary>A scroll area with the "Content" child the scripts put their bars under.</summary>
        static UIScrollableArea_zh Scroll(GameObject parent, string name)
        {
            UIScrollableArea_zh scroll = Child<UIScrollableArea_zh>(parent, name);
            scroll.contentContainer = Child(scroll.gameObject, "Content");
            return scroll;
        }

        /// <summary>A prefab (outside the scene) carrying T, shaped by make, its engine-typed fields filled.</summary>
        static T LobbyPrefab<T>(string name, Action<GameObject> make) where T : Component
        {
            // The T component is added before make runs, so make can fetch it; FillTree then runs
            // on the finished object, and the T returned is the first one on it, the one added
            // here.
            GameObject go = null;
            Engine.AsAsset(() =>
            {
                go = new GameObject(name);
                go.AddComponent<T>();
                if (make != null) make(go);
            });
            Filler.FillTree(go);
            return go.GetComponent<T>();
        }
    }
}
