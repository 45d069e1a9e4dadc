using UnityEngine;

namespace Host
{
    /// <summary>The lobby's lucky draw screen ("寻宝"): the normal and higher pools, their buttons, award list and
    /// award panel.</summary>
    public static partial class Scenes
    {
        static SenceModuleMove LuckyDrawScreen(GameObject root)
        {
            LuckyDrawManager draw = LobbyScreen<LuckyDrawManager>(root, EScene.luckyDraw, true);
            GameObject go = draw.gameObject;
            At<TextMesh>(go, "Panel/NormalPanel/Text");
            At<TextMesh>(go, "Panel/HigherPanel/Text");
            draw.awardPanel = Child(go, "awardPanel").transform;
            At(draw.awardPanel.gameObject, "NormalAwardPanel");
            At(draw.awardPanel.gameObject, "HigherAwardPanel");
            // The prize list opens with AwardListBtn and closes with its own button.
            draw.AwardListCloseBtn = Child<tk2dUIItem>(draw.awardPanel.gameObject, "AwardListCloseBtn");
            draw.awardPanel.gameObject.SetActive(false);
            // One button per price (normal once, normal ten times, higher once, higher ten times).
            draw.LuckyDrawBtns = new tk2dUIItem[4];
            for (int i = 0; i < draw.LuckyDrawBtns.Length; i++)
            {
                draw.LuckyDrawBtns[i] = At<tk2dUIItem>(go, "Panel/LuckyDrawBtn_" + i);
                At<tk2dSprite>(draw.LuckyDrawBtns[i].gameObject, "PriceSprite");
                At<tk2dTextMesh>(draw.LuckyDrawBtns[i].gameObject, "PriceSprite/Value");
                At<TextMesh>(draw.LuckyDrawBtns[i].gameObject, "Text");
            }
            draw.LuckyDrawBtnArr = draw.LuckyDrawBtns;
            draw.itemPre = LobbyPrefab<LuckyDrawAwardItem>("LuckyDrawAwardItem", item =>
            {
                At<tk2dSprite>(item, "Sprite");
                At<TextMesh>(item, "Value");
            });
            draw.hintDots = Dot(go, "hintDots");
            draw.awardSprite = At<tk2dSprite>(go, "AwardShow/awardSprite");
            At<tk2dSprite>(go, "AwardShow/Frame");
            draw.valueText = At<TextMesh>(go, "AwardShow/valueText");
            draw.effectBox_tong = LobbyPrefab<Transform>("effectBox_tong", null).gameObject;
            draw.effectBox_jin = LobbyPrefab<Transform>("effectBox_jin", null).gameObject;
            return draw;
        }
    }
}
