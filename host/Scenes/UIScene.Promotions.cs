/*
 * Builds the promotions overlay. It sets up the panel with its button scroll and content area, the
 * gift box info window, and the list of promotion prefabs. Each LobbyPrefab call can take a
 * callback that wires that prefab's parts. Five task promotions share two helpers: PrmScroll gives
 * the scroll and its content, and PrmBar gives a bar prefab with three award sprites and counts.
 * The completion hint dot is placed on the main screen's PromotionBtn, so that screen must be
 * built before PromotionPanels runs.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The lobby's promotions overlay (PromotionManager): one button per promotion the server lists, and
    /// the promotion prefabs in the order of PromotionManager's names (sign-in, freshman login, buy diamonds,
    /// gifts to friends, pay diamonds, first win, join the group, questionnaire).</summary>
    public static partial class Scenes
    {
        static void PromotionPanels(GameObject root)
        {
            PromotionManager prm = Child<PromotionManager>(root, "PromotionManager");
            GameObject go = prm.gameObject;
            prm.panel = Child(go, "panel");
            // The panel starts at a fifth of its scale on each axis, so a scale of 1 becomes 0.2.
            prm.panel.transform.localScale = Vector3.one * 0.2f;
            prm.BtnScroll = Scroll(prm.panel, "BtnScroll");
            prm.BtnContent = prm.BtnScroll.contentContainer.transform;
            prm.panelContent = Child(prm.panel, "panelContent").transform;
            // The "no promotions" hint starts hidden.
            Child<TextMesh>(prm.panelContent.gameObject, "NoPrmHintText").gameObject.SetActive(false);
            prm.prmBtnPre = LobbyPrefab<tk2dUIItem>("PrmBtn", b =>
            {
                b.AddComponent<tk2dSprite>();
                At<tk2dSprite>(b, "Name");
                At<tk2dSprite>(b, "NewHint");
            });
            prm.getAwardEffectPre = LobbyPrefab<GetAwardEffect>("GetAwardEffect", null);
            prm.giftBoxInfoPanel = Child(go, "giftBoxInfoPanel").transform;
            // The three award slots are indexed 0 to 2. Each number lies inside its sprite, so the
            // path is Award_0/Num.
            for (int i = 0; i < 3; i++) At<TextMesh>(prm.giftBoxInfoPanel.gameObject, "AwardPanel/Award_" + i + "/Num");
            for (int i = 0; i < 3; i++) At<tk2dSprite>(prm.giftBoxInfoPanel.gameObject, "AwardPanel/Award_" + i);
            prm.giftBoxInfoCloseBtn = Child<tk2dUIItem>(prm.giftBoxInfoPanel.gameObject, "giftBoxInfoCloseBtn");
            prm.giftBoxInfoPanel.gameObject.SetActive(false);
            MainSceneManager main = (MainSceneManager)root.GetComponent<UISceneManager>().Sences[(int)EScene.main];
            prm.newCompleteHint = Dot(main.PromotionBtn.gameObject, "NewHint").transform;

            // Sign-in and questionnaire use named part methods. The five task promotions use
            // inline callbacks, and PrmNotice is the only entry with no callback.
            prm.prmPres = new Promotion[]
            {
                LobbyPrefab<PrmSignIn>("PrmSignIn", PrmSignInParts),
                LobbyPrefab<PrmFreshmanLogin>("PrmFreshmanLogin", p =>
                {
                    PrmFreshmanLogin task = p.GetComponent<PrmFreshmanLogin>();
                    // The out parameter writes task.barContent directly, so the scroll and its
                    // content are both set in one call.
                    task.scroll = PrmScroll(p, out task.barContent);
                    // Freshman login is the only task bar with an extra part (DayIndexText); the
                    // other task bars pass null.
                    task.loginBarPre = PrmBar<PrmFreshmanLoginTaskBar>(b => Child<TextMesh>(b, "DayIndexText"));
                }),
                LobbyPrefab<PrmBuyDiamond>("PrmBuyDiamond", p =>
                {
                    PrmBuyDiamond task = p.GetComponent<PrmBuyDiamond>();
                    task.scroll = PrmScroll(p, out task.barContent);
                    task.buyDiamondBarPre = PrmBar<PrmBuyDiamondTaskBar>(null);
                }),
                LobbyPrefab<PrmGiveGiftToFrd>("PrmGiveGiftToFrd", p =>
                {
                    PrmGiveGiftToFrd task = p.GetComponent<PrmGiveGiftToFrd>();
                    task.scroll = PrmScroll(p, out task.barContent);
                    task.giveGiftBarPre = PrmBar<PrmGiveGiftToFrdTaskBar>(null);
                }),
                LobbyPrefab<PrmPayDiamond>("PrmPayDiamond", p =>
                {
                    PrmPayDiamond task = p.GetComponent<PrmPayDiamond>();
                    task.scroll = PrmScroll(p, out task.barContent);
                    task.payDiamondBarPre = PrmBar<PrmPayDiamondTaskBar>(null);
                }),
                LobbyPrefab<PrmFirstInPVP>("PrmFirstInPVP", p =>
                {
                    PrmFirstInPVP task = p.GetComponent<PrmFirstInPVP>();
                    task.scroll = PrmScroll(p, out task.barContent);
                    task.getFirstBarPre = PrmBar<PrmFirstInPVPTaskBar>(null);
                }),
                LobbyPrefab<PrmNotice>("PrmNotice", null),
                LobbyPrefab<PrmQuestion>("PrmQuestion", PrmQuestionParts),
            };
        }

        /// <summary>
        /// Wires the sign-in prefab: the day button prefab, the selection circle, and the get-award
        /// and re-sign buttons, each given a tk2dSprite and a TextSprite. The re-sign confirmation
        /// panel is hidden until opened.
        /// </summary>
        static void PrmSignInParts(GameObject go)
        {
            PrmSignIn sign = go.GetComponent<PrmSignIn>();
            sign.cubeBtnPre = LobbyPrefab<PrmSignInBtn>("PrmSignInBtn", null);
            sign.selectCircle = Child<tk2dSprite>(go, "selectCircle").transform;
            sign.getSignInAwardBtn = Child<tk2dUIItem>(go, "getSignInAwardBtn");
            sign.getSignInAwardBtn.gameObject.AddComponent<tk2dSprite>();
            At<tk2dSprite>(sign.getSignInAwardBtn.gameObject, "TextSprite");
            sign.reSignInBtn = Child<tk2dUIItem>(go, "reSignInBtn");
            sign.reSignInBtn.gameObject.AddComponent<tk2dSprite>();
            At<tk2dSprite>(sign.reSignInBtn.gameObject, "TextSprite");
            sign.reSignPanel = Child(go, "reSignPanel").transform;
            // The pay value text sits inside the pay type sprite, so it is reached through
            // Info/PayTypeSprite.
            At<TextMesh>(sign.reSignPanel.gameObject, "Info/PayTypeSprite/PayValueText");
            At<tk2dSprite>(sign.reSignPanel.gameObject, "Info/PayTypeSprite");
            At<TextMesh>(sign.reSignPanel.gameObject, "Info/ReSignTextSprite/ReSignText");
            sign.reSignPanelConfirmBtn = Child<tk2dUIItem>(sign.reSignPanel.gameObject, "reSignPanelConfirmBtn");
            sign.reSignPanelCancelBtn = Child<tk2dUIItem>(sign.reSignPanel.gameObject, "reSignPanelCancelBtn");
            // The re-sign confirmation panel starts hidden.
            sign.reSignPanel.gameObject.SetActive(false);
        }

        /// <summary>A task promotion's scroll of task bars.</summary>
        static UIScrollableArea_zh PrmScroll(GameObject go, out Transform content)
        {
            // Every task promotion uses the same child name, "scroll".
            UIScrollableArea_zh scroll = Scroll(go, "scroll");
            content = scroll.contentContainer.transform;
            return scroll;
        }

        /// <summary>A task promotion's bar prefab: its award sprites and numbers.</summary>
        static TBar PrmBar<TBar>(System.Action<GameObject> make) where TBar : PrmTaskBarMod
        {
            // The prefab name is the bar's type name, so PrmBar<PrmBuyDiamondTaskBar> loads
            // "PrmBuyDiamondTaskBar". A bar type and its prefab must share that name.
            return LobbyPrefab<TBar>(typeof(TBar).Name, b =>
            {
                TBar bar = b.GetComponent<TBar>();
                bar.awardSprites = new tk2dSprite[3];
                bar.awardNumTexts = new TextMesh[3];
                for (int i = 0; i < 3; i++)
                {
                    bar.awardSprites[i] = Child<tk2dSprite>(b, "Award_" + i);
                    // Each count is looked up under its own award sprite, giving Award_0/Num up to
                    // Award_2/Num.
                    bar.awardNumTexts[i] = Child<TextMesh>(bar.awardSprites[i].gameObject, "Num");
                }
                // make runs after the award arrays are filled, so it can rely on them. A null make
                // adds nothing.
                if (make != null) make(b);
            });
        }

        /// <summary>
        /// Wires the questionnaire prefab: its scroll of question bars, three totals of award
        /// sprite and value, a hidden get-all button, a complete mark whose renderer is off, the
        /// introduction, and the question bar prefab with its own option prefab.
        /// </summary>
        static void PrmQuestionParts(GameObject go)
        {
            PrmQuestion question = go.GetComponent<PrmQuestion>();
            question.scroll = Scroll(go, "scroll");
            question.PrmQuestionBarContent = question.scroll.contentContainer.transform;
            question.awardSpriteTotal = new tk2dSprite[3];
            question.awardValueTotal = new TextMesh[3];
            for (int i = 0; i < 3; i++)
            {
                question.awardSpriteTotal[i] = Child<tk2dSprite>(go, "AwardTotal_" + i);
                question.awardValueTotal[i] = Child<TextMesh>(question.awardSpriteTotal[i].gameObject, "Value");
            }
            question.GetAllAwardBtn = Child<tk2dUIItem>(go, "GetAllAwardBtn");
            question.GetAllAwardBtn.gameObject.SetActive(false);
            question.completeSprite = Child<tk2dSprite>(go, "completeSprite").transform;
            // Only the renderer is switched off; the object stays active.
            question.completeSprite.renderer.enabled = false;
            question.introduction = Child<tk2dSprite>(go, "introduction").transform;
            // The option prefab is assigned from inside the bar prefab's callback, so it is wired
            // whenever the bar prefab is. Each option's selectDot also starts with its renderer
            // off.
            question.PrmQuestionBarPre = LobbyPrefab<PrmQuestionBar>("PrmQuestionBar", b =>
                b.GetComponent<PrmQuestionBar>().prmQuestionOptionPre = LobbyPrefab<PrmQuestionOption>("PrmQuestionOption", o =>
                {
                    PrmQuestionOption option = o.GetComponent<PrmQuestionOption>();
                    option.selectDot = Child<tk2dSprite>(o, "selectDot").transform;
                    option.selectDot.renderer.enabled = false;
                }));
        }
    }
}
