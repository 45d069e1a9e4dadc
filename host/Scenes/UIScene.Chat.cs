/*
 * Attaches the chat panel's scripts and wires them to their child objects and prefabs. It also
 * sets the slide positions of the chat panel and of the player info panel. The main screen is read
 * from the root's UISceneManager at EScene.main, so that screen and its ChatBtn must be set up
 * before ChatPanels runs.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The lobby's chat panel: it slides in from the left (PanelOnOffMove, ChatPanelManager with the world,
    /// room and friend tabs), the chat itself (ChatControl), the room's quick chat (QuickChatControl), and the
    /// older player info slide (PlayerInfoPanelMove).</summary>
    public static partial class Scenes
    {
        static void ChatPanels(GameObject root)
        {
            GameObject go = Child(root, "ChatPanel");
            PanelOnOffMove move = go.AddComponent<PanelOnOffMove>();
            // Both X values are negative, so the panel sits left of centre whether shown or
            // hidden. The player info panel below uses the same two values with the signs flipped.
            move.showOffPosX = -8f;
            move.showOnPosX = -2.5f;
            ChatPanelManager panel = go.AddComponent<ChatPanelManager>();
            panel.panelSwitchBtns = new tk2dUIItem[3];
            for (int i = 0; i < panel.panelSwitchBtns.Length; i++)
            {
                // Each button's name comes from ChatPanelState: index i is cast to the enum, so
                // slot 0 holds the button named after the enum's value 0 plus "Btn".
                panel.panelSwitchBtns[i] = Child<tk2dUIItem>(go, (ChatPanelState)i + "Btn");
                panel.panelSwitchBtns[i].gameObject.AddComponent<tk2dSprite>();
            }

            ChatControl chat = Child<ChatControl>(go, "ChatControl");
            chat.chatInput = Child<UITextInput_zh>(chat.gameObject, "chatInput");
            chat.chatInput.inputLabel = Child<TextMesh>(chat.chatInput.gameObject, "InputLabel");
            chat.chatInput.emptyDisplayLabel = Child<TextMesh>(chat.chatInput.gameObject, "EmptyDisplayLabel");
            chat.scroll = Scroll(chat.gameObject, "Scroll");
            // This reads chat.scroll, so it has to come after the scroll is assigned.
            chat.chatContent = chat.scroll.contentContainer.transform;
            chat.chatLinePre = LobbyPrefab<TextMesh>("ChatLine", null);
            chat.bubblePre = LobbyPrefab<RoomChatBubble>("RoomChatBubble", null);
            MainSceneManager main = (MainSceneManager)root.GetComponent<UISceneManager>().Sences[(int)EScene.main];
            // The new-message dot goes on the main screen's chat button, not inside this panel.
            chat.newMsgHint = Dot(main.ChatBtn.gameObject, "NewHint").transform;

            QuickChatControl quick = Child<QuickChatControl>(go, "QuickChat");
            quick.quickWordBtnPre = LobbyPrefab<tk2dUIItem>("QuickWordBtn", b => Child<TextMesh>(b, "Text"));
            quick.quickImgBtnPre = LobbyPrefab<tk2dUIItem>("QuickImgBtn", b => Child<tk2dSprite>(b, "Img"));

            PlayerInfoPanelMove info = Child<PlayerInfoPanelMove>(root, "PlayerInfoPanel");
            // These mirror the chat panel's X values: +8 and +2.5 against -8 and -2.5.
            info.showOffPosX = 8f;
            info.showOnPosX = 2.5f;
        }
    }
}
