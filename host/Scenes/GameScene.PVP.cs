/*
 * Builds the networked race's results object under the given parent, and the prefab for its
 * per-racer bars. Every object is made with Child or Button, so it starts at its parent's origin
 * unless moved. Each hidden part is switched off only after its children exist. The whole result
 * starts hidden: the background and the panel are inactive, and inside the panel the title
 * sprites, the EXP area and the three buttons are also switched off on their own.
 */
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The networked race's results (PVPEndStat): hidden until the results come, then its panel with one
        /// PVPPlayerResultBar per racer under Panel/MainInfo, the title, the EXP bar, and the confirm, add-all-friends and
        /// promotion buttons.</summary>
        static void PvpResults(GameObject parent)
        {
            PVPEndStat stat = Child<PVPEndStat>(parent, "PVPEndStat");
            GameObject go = stat.gameObject;
            stat.BG = Child<tk2dSlicedSprite>(go, "BG").transform;
            stat.BG.gameObject.SetActive(false);
            GameObject panel = Child(go, "Panel");
            stat.panel = panel.transform;
            Child(panel, "MainInfo");
            GameObject title = Child(panel, "Title");
            Child<TextMesh>(title, "AddGrade");
            stat.GameName = Child<TextMesh>(title, "GameName");
            stat.headSprite = Child<tk2dSprite>(title, "headSprite");
            stat.headSprite.gameObject.SetActive(false);
            stat.titleTextBG = Child<tk2dSprite>(title, "titleTextBG");
            stat.titleText = Child<tk2dSprite>(title, "titleText");
            stat.titleTextBGLight = Child<tk2dSprite>(title, "titleTextBGLight");
            // Only the renderers are disabled, so these sprites' objects stay active while nothing
            // is drawn.
            foreach (tk2dSprite sprite in new[] { stat.titleTextBG, stat.titleText, stat.titleTextBGLight }) sprite.renderer.enabled = false;
            stat.midInfo = Child(panel, "midInfo").transform;
            stat.midInfo.gameObject.SetActive(false);
            stat.midUpInfo = Child(stat.midInfo.gameObject, "midUpInfo").transform;
            Child<TextMesh>(stat.midUpInfo.gameObject, "Level");
            stat.expText = Child<TextMesh>(stat.midInfo.gameObject, "expText");
            stat.expClip = Child<tk2dClippedSprite>(stat.midInfo.gameObject, "expClip");
            stat.expClipLight = Child(stat.midInfo.gameObject, "expClipLight").transform;
            stat.confirmBtn = Button(panel, "confirmBtn", Vector3.zero);
            stat.addAllFriend = Button(panel, "addAllFriend", Vector3.zero);
            stat.PvpCreditDanBtn = Button(panel, "PvpCreditDanBtn", Vector3.zero);
            foreach (tk2dUIItem button in new[] { stat.confirmBtn, stat.addAllFriend, stat.PvpCreditDanBtn }) button.gameObject.SetActive(false);
            // Deactivating the panel keeps each child's own active flag. When the panel is shown
            // later, the head sprite, midInfo and the three buttons stay hidden until each is
            // switched on.
            panel.SetActive(false);

            stat.pvpPlayerResultBarPre = LobbyPrefab<PVPPlayerResultBar>("PVPPlayerResultBar", bar =>
            {
                PVPPlayerResultBar b = bar.GetComponent<PVPPlayerResultBar>();
                // The ladder points and the cups are shown or hidden with their parents.
                b.pvpCreditText = Child<TextMesh>(Child(bar, "PvpCredit"), "pvpCreditText");
                b.cupNumText = Child<TextMesh>(Child(bar, "CupNum"), "cupNumText");
                // Three award slots; the loop runs over the array's length, so the slots are named
                // Award_0 to Award_2.
                b.awardSprite = new tk2dSprite[3];
                b.awardNumText = new TextMesh[3];
                for (int i = 0; i < b.awardSprite.Length; i++)
                {
                    b.awardSprite[i] = Child<tk2dSprite>(bar, "Award_" + i);
                    // Each number is a child of its award sprite, so hiding the sprite hides the
                    // number with it.
                    b.awardNumText[i] = Child<TextMesh>(b.awardSprite[i].gameObject, "Num");
                    b.awardSprite[i].gameObject.SetActive(false);
                }
                b.infoBtn = Button(bar, "infoBtn", Vector3.zero);
                b.addFriendBtn = Button(bar, "addFriendBtn", Vector3.zero);
            });
        }
    }
}
