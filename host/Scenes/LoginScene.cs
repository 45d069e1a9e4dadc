/*
 * Builds the login scene: the plugin's persistent objects on first entry, a main camera, the login
 * buttons and the notice manager. The two named buttons and the nine numbered ones all sit under
 * btnContent. The maintenance panel, the notice panel and the mask all start hidden.
 */
using StandIn;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void LoginScene()
        {
            // The plugin's object with the login system, the SDK initialiser and the server bridge live
            // across scene loads: made once.
            if (UnityEngine.Object.FindObjectOfType<ClientMain>() == null)
            {
                // FindObjectOfType finds only active objects. Boot does nothing until this
                // ClientMain exists.
                GameObject main = new GameObject("ClientMain");
                main.AddComponent<ClientMain>();
                main.AddComponent<LoginSystem>();
                // LORVOTEC and KBEMgr each get an object of their own; Boot reaches KBEMgr through
                // MonoSingleton<KBEMgr>.Instance.
                new GameObject("LORVOTEC").AddComponent<LORVOTEC>();
                new GameObject("KBEMgr").AddComponent<KBEMgr>();
            }

            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            GameObject ui = new GameObject("UILogin");
            UILogin login = ui.AddComponent<UILogin>();
            login.btnContent = Child(ui, "btnContent");
            login.Btn_other = Child<tk2dUIItem>(login.btnContent, "Btn_other");
            login.Btn_qudao = Child<tk2dUIItem>(login.btnContent, "Btn_qudao");
            GameObject tests = Child(login.btnContent, "TestAccounts");
            // Nine buttons named Btn_1 to Btn_9: each name adds one to the zero-based index.
            login.btns = new tk2dUIItem[9];
            for (int i = 0; i < login.btns.Length; i++)
            {
                login.btns[i] = Child<tk2dUIItem>(tests, "Btn_" + (i + 1));
                // The text is made but not stored in any field, so it is known only by its name
                // under its button.
                Child<TextMesh>(login.btns[i].gameObject, "Text");
            }

            GameObject notice = new GameObject("NoticeManager");
            NoticeManager manager = notice.AddComponent<NoticeManager>();
            manager.NoticeURL = StandIn.Server.Web.AnnouncementsUrl;
            manager.serverMaintenance = Child(notice, "serverMaintenance").transform;
            manager.serverMaintenanceTitleText = Child<TextMesh>(manager.serverMaintenance.gameObject, "Title");
            manager.serverMaintenanceContentText = Child<TextMesh>(manager.serverMaintenance.gameObject, "Content");
            manager.serverMaintenanceBtn = Child<tk2dUIItem>(manager.serverMaintenance.gameObject, "QuitBtn");
            manager.noticePanel = Child(notice, "noticePanel").transform;
            manager.noticeTitleText = Child<TextMesh>(manager.noticePanel.gameObject, "Title");
            manager.noticeContentText = Child<TextMesh>(manager.noticePanel.gameObject, "Content");
            manager.noticeCloseBtn = Child<tk2dUIItem>(manager.noticePanel.gameObject, "CloseBtn");
            manager.scroll = Child<UIScrollableArea_zh>(manager.noticePanel.gameObject, "Scroll");
            // Both panels are hidden only after their titles, texts and buttons are built under
            // them, so those children start inactive with them.
            manager.serverMaintenance.gameObject.SetActive(false);
            manager.noticePanel.gameObject.SetActive(false);
            manager.maskBG = Child<tk2dSlicedSprite>(notice, "maskBG");
            manager.maskBG.gameObject.SetActive(false);
        }
    }
}
