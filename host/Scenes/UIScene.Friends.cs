/*
 * Adds the friend overlay's three page managers to its page objects and wires each one's scroll,
 * prefabs and buttons. The pages array drives two parallel arrays, panels and panelSwitchBtns.
 * Index 0, 1 and 2 mean the list, the requests and the search in both, and the managers are later
 * added by those same indices. The main screen is read from UISceneManager for the FriendBtn hint
 * dot, so that screen must be built first.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The lobby's friends overlay (FriendPanelControl): the friend list (FriendManager), the requests
    /// (FriendApplyManager) and the search (FriendAddManager), each with its tab.</summary>
    public static partial class Scenes
    {
        static void FriendPanels(GameObject root)
        {
            FriendPanelControl friends = Child<FriendPanelControl>(root, "FriendPanel");
            GameObject go = friends.gameObject;
            friends.friendFrame = Child(go, "friendFrame");
            GameObject frame = friends.friendFrame;
            string[] pages = { "FriendList", "FriendApply", "FriendAdd" };
            friends.panels = new Transform[pages.Length];
            friends.panelSwitchBtns = new tk2dUIItem[pages.Length];
            for (int i = 0; i < pages.Length; i++)
            {
                // One name serves both the page and its tab: "FriendApply" finds the page
                // FriendApply and the button FriendApplyBtn.
                friends.panels[i] = Child(frame, pages[i]).transform;
                friends.panelSwitchBtns[i] = Child<tk2dUIItem>(frame, pages[i] + "Btn");
                At<tk2dSprite>(friends.panelSwitchBtns[i].gameObject, "BG");
                At<tk2dSprite>(friends.panelSwitchBtns[i].gameObject, "Sprite");
            }

            FriendManager list = friends.panels[0].gameObject.AddComponent<FriendManager>();
            list.scroll = Scroll(list.gameObject, "Scroll");
            // This reads list.scroll, so it must follow the scroll assignment.
            list.Content = list.scroll.contentContainer.transform;
            list.friendBarPre = LobbyPrefab<FriendBar>("FriendBar", null);
            list.headMaterial = new Material(Shader.Find("Unlit/Transparent"));
            list.inviteAllBtn = Child<tk2dUIItem>(list.gameObject, "inviteAllBtn");
            At<tk2dSprite>(list.inviteAllBtn.gameObject, "Sprite");
            // Out of invite mode only the button that starts it shows.
            list.inviteSendBtn = Child<tk2dUIItem>(list.gameObject, "inviteSendBtn");
            list.inviteCancelBtn = Child<tk2dUIItem>(list.gameObject, "inviteCancelBtn");
            foreach (tk2dUIItem b in new[] { list.inviteAllBtn, list.inviteSendBtn, list.inviteCancelBtn }) b.gameObject.SetActive(false);

            FriendApplyManager apply = friends.panels[1].gameObject.AddComponent<FriendApplyManager>();
            apply.scroll = Scroll(apply.gameObject, "Scroll");
            apply.Content = apply.scroll.contentContainer.transform;
            apply.BarPre = LobbyPrefab<FriendApplyBar>("FriendApplyBar", null);
            // New requests show in two places: a dot on the requests tab (panelSwitchBtns[1]) and
            // a dot on the main menu's FriendBtn.
            apply.newApplyHint = Dot(friends.panelSwitchBtns[1].gameObject, "NewHint").transform;
            MainSceneManager main = (MainSceneManager)root.GetComponent<UISceneManager>().Sences[(int)EScene.main];
            apply.newApplyHint_MainMenu = Dot(main.FriendBtn.gameObject, "NewHint").transform;

            // The search page only gets its component here; none of its fields are set.
            friends.panels[2].gameObject.AddComponent<FriendAddManager>();
        }
    }
}
