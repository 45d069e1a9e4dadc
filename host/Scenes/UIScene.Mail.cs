/*
 * Builds the lobby's mail overlay under a "Mail" child of the root, and the award panel beside it
 * under the root itself. MailManager gets its mask, its panel, one list, tab and empty hint per
 * mail source, and three new-mail dots. It also gets the system mail's reading panel and the
 * collected-award hint. The first dot hangs on the main screen's MailBtn, read from
 * UISceneManager.Sences, so the main screen must already be built with that button set.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The lobby's mail overlay (MailManager): the system and friend mail lists with their tabs and dots,
    /// the system mail's reading panel and the collected-award hint; and the award panel (GetAwardManager).</summary>
    public static partial class Scenes
    {
        static void MailPanels(GameObject root)
        {
            // The lists come before their manager, so that they have started when it fills them.
            GameObject go = Child(root, "Mail");
            GameObject mailPanel = Child(go, "MailPanel");
            MailManager mail = Child<MailManager>(go, "MailManager");
            mail.MaskBG = Child<tk2dSlicedSprite>(go, "MaskBG").gameObject;
            mail.MailPanel = mailPanel;
            // The mail panel starts at a fifth of full size (0.2 on every axis).
            mail.MailPanel.transform.localScale = Vector3.one * 0.2f;
            // A bar is touched as a whole: its own item is the mail button.
            SysMailBar sysBar = LobbyPrefab<SysMailBar>("SysMailBar", b =>
            {
                b.GetComponent<SysMailBar>().mailBtn = b.AddComponent<tk2dUIItem>();
                // Three award slots, Award_0 to Award_2, each with a Num text under its sprite;
                // every slot starts inactive.
                for (int i = 0; i < 3; i++)
                {
                    At<TextMesh>(b, "AwardPanel/Award_" + i + "/Num");
                    At<tk2dSprite>(b, "AwardPanel/Award_" + i).gameObject.SetActive(false);
                }
            });
            // A friend's mail (a gift) shows its sender's title and date only.
            MailBarBase frdBar = LobbyPrefab<MailBarBase>("FrdMailBar", b => b.GetComponent<MailBarBase>().mailBtn = b.AddComponent<tk2dUIItem>());
            // bars and sources pair by index: 0 is system mail, 1 is friend mail. MailPanels,
            // MailPanelSwitchBtns and hasNoMailHints share that index, and the dots below rely on
            // it too. For example, i = 1 makes "FrdMailPanel" with the FrdMailBar prefab and the
            // tab "FrdBtn".
            MailBarBase[] bars = { sysBar, frdBar };
            string[] sources = { "Sys", "Frd" };
            mail.MailPanels = new MailManagerBase[sources.Length];
            mail.MailPanelSwitchBtns = new tk2dUIItem[sources.Length];
            mail.hasNoMailHints = new GameObject[sources.Length];
            for (int i = 0; i < sources.Length; i++)
            {
                MailManagerBase list = Child<MailManagerBase>(mail.MailPanel, sources[i] + "MailPanel");
                list.mailPre = bars[i];
                list.scroll = Scroll(list.gameObject, "Scroll");
                // The list's bars go into its scroll's content container.
                list.mailContent = list.scroll.contentContainer.transform;
                mail.MailPanels[i] = list;
                mail.MailPanelSwitchBtns[i] = Child<tk2dUIItem>(mail.MailPanel, sources[i] + "Btn");
                mail.MailPanelSwitchBtns[i].gameObject.AddComponent<tk2dSprite>();
                At<tk2dSprite>(mail.MailPanelSwitchBtns[i].gameObject, "Sprite");
                mail.hasNoMailHints[i] = Child<TextMesh>(list.gameObject, "HasNoMailHint").gameObject;
            }
            // The dots: all mail (on the main screen's mail button), system mail, friend mail.
            MainSceneManager main = (MainSceneManager)root.GetComponent<UISceneManager>().Sences[(int)EScene.main];
            mail.mailHintDots = new[]
            {
                Dot(main.MailBtn.gameObject, "NewHint").gameObject,
                Dot(mail.MailPanelSwitchBtns[0].gameObject, "NewHint").gameObject,
                Dot(mail.MailPanelSwitchBtns[1].gameObject, "NewHint").gameObject,
            };
            // The system mail's reading panel has three award slots, a title, a content text and a
            // get button, and starts inactive.
            mail.InfoPanelOfSys = Child(go, "InfoPanelOfSys");
            GameObject info = mail.InfoPanelOfSys;
            for (int i = 0; i < 3; i++)
            {
                At<tk2dSprite>(info, "InfoPanel/AwardPanel/Award_" + i);
                At<TextMesh>(info, "InfoPanel/AwardPanel/Award_" + i + "/Num");
            }
            At<TextMesh>(info, "InfoPanel/TextContent/Title");
            At<TextMesh>(info, "InfoPanel/TextContent/Content");
            mail.SysInfoPanelGetBtn = At<tk2dUIItem>(info, "InfoPanel/SysInfoPanelGetBtn");
            At<tk2dSprite>(mail.SysInfoPanelGetBtn.gameObject, "Sprite");
            info.SetActive(false);
            // The collected-award hint has a mask, a panel of three sprites and its own button,
            // and starts hidden.
            mail.getAwardHint = Child(go, "getAwardHint");
            At<tk2dSlicedSprite>(mail.getAwardHint, "MaskBG");
            foreach (string part in new[] { "BG", "Text", "Dot" }) At<tk2dSprite>(mail.getAwardHint, "Panel/" + part);
            mail.getAwardHintBtn = Child<tk2dUIItem>(mail.getAwardHint, "getAwardHintBtn");
            mail.getAwardHint.SetActive(false);

            // GetAwardManager hangs on the root, not on the Mail object. Its three sprites and
            // value texts share one index, so slot i is Panel/Award_i with its Value text.
            GetAwardManager award = Child<GetAwardManager>(root, "GetAwardManager");
            award.awardSprites = new tk2dSprite[3];
            award.valueTexts = new TextMesh[3];
            for (int i = 0; i < 3; i++)
            {
                award.awardSprites[i] = At<tk2dSprite>(award.gameObject, "Panel/Award_" + i);
                award.valueTexts[i] = At<TextMesh>(award.awardSprites[i].gameObject, "Value");
            }
            // Panel is the object that the Award_ paths above run through.
            award.Panel = At(award.gameObject, "Panel").transform;
        }
    }
}
