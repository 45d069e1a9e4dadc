/*
 * Wires the PVP room screen. It sets up the room player prefab, four stage slots each with a
 * background and a light particle, the room control buttons under RoomInfoPanel, a 3D camera with
 * six state points, and the arena option list with its item prefab. roomPlayerPos and
 * lightParticles are filled together, so slot i in one matches slot i in the other. The room
 * player prefab's role part comes from CharacterPrefabParts applied to its Role child.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The lobby's PVP room screen (RoomPlayerManager, RoomControl): four player slots on a stage, the
    /// room's buttons, the 3D camera that replaces the background there, and the arena option panel the main
    /// screen opens (PVPOptionMgr).</summary>
    public static partial class Scenes
    {
        static SenceModuleMove RoomScreen(GameObject root)
        {
            RoomPlayerManager room = LobbyScreen<RoomPlayerManager>(root, EScene.pvpRoom, true);
            GameObject go = room.gameObject;
            room.roomPlayerPrefab = LobbyPrefab<RoomPlayerObj>("RoomPlayer", player =>
            {
                RoomPlayerObj obj = player.GetComponent<RoomPlayerObj>();
                obj.kickFriendBtn = Child<tk2dUIItem>(player, "kickFriendBtn");
                // Of the buttons wired here, only the kick button gets a BoxCollider added.
                obj.kickFriendBtn.gameObject.AddComponent<BoxCollider>();
                At<tk2dSprite>(obj.kickFriendBtn.gameObject, "Sprite");
                obj.roleObj = CharacterPrefabParts(Child(player, "Role"));
            });
            // The slots are found by path under Stage, then named Pos_0 to Pos_3.
            GameObject slots = At(go, "Stage/Slots");
            room.roomPlayerPos = new Transform[4];
            room.lightParticles = new ParticleSystem[4];
            for (int i = 0; i < 4; i++)
            {
                room.roomPlayerPos[i] = Child(slots, "Pos_" + i).transform;
                At<tk2dSprite>(room.roomPlayerPos[i].gameObject, "BG");
                room.lightParticles[i] = Child<ParticleSystem>(room.roomPlayerPos[i].gameObject, "Light");
            }
            room.tempStoragePos = Child(go, "TempStorage").transform;
            // TempStorage starts inactive.
            room.tempStoragePos.gameObject.SetActive(false);

            GameObject info = Child(go, "RoomInfoPanel");
            At(info, "Buttons");
            RoomControl control = info.AddComponent<RoomControl>();
            control.countDownEffectPre = LobbyPrefab<CountDownEffect>("CountDownEffect", null);
            control.cancelMatchBtn = At<tk2dUIItem>(info, "Buttons/cancelMatchBtn");
            // The cancel button carries a clipped sprite named CDSprite.
            At<tk2dClippedSprite>(control.cancelMatchBtn.gameObject, "CDSprite");
            control.matchPlayerBtn = At<tk2dUIItem>(info, "Buttons/RoomOwnerBtnContent/matchPlayerBtn");
            // matchPlayerBtn lives inside this group, which is also kept as a field of its own.
            control.RoomOwnerBtnContent = At(info, "Buttons/RoomOwnerBtnContent");

            GameObject camera3D = Child(root, "Camera3D");
            Camera3DCtrl ctrl = camera3D.AddComponent<Camera3DCtrl>();
            // The Camera is added at runtime to the same object as Camera3DCtrl.
            ctrl.camera3D = camera3D.AddComponent<Camera>();
            ctrl.roomScene = Child(camera3D, "RoomScene");
            ctrl.statePoints = new Transform[6];
            // Point names come from ROOMSTATE: index i is cast to the enum, so statePoints[0] is
            // the child named "StatePoint_" plus the name of the state with value 0.
            for (int i = 0; i < ctrl.statePoints.Length; i++) ctrl.statePoints[i] = Child(camera3D, "StatePoint_" + (ROOMSTATE)i).transform;

            PVPOptionMgr option = Child<PVPOptionMgr>(root, "PVPOption");
            option.scroll = Scroll(option.gameObject, "Scroll");
            option.content = option.scroll.contentContainer.transform;
            // Each option item has three award bars, each with BG, PriceSprite and ValueText. Its
            // enter button has four sprites and a price text.
            option.optionItemPre = LobbyPrefab<PVPOptionItem>("PVPOptionItem", item =>
            {
                PVPOptionItem opt = item.GetComponent<PVPOptionItem>();
                opt.awardBars = new Transform[3];
                for (int i = 0; i < opt.awardBars.Length; i++)
                {
                    opt.awardBars[i] = Child(item, "AwardBar_" + i).transform;
                    At<tk2dSprite>(opt.awardBars[i].gameObject, "BG");
                    At<tk2dSprite>(opt.awardBars[i].gameObject, "PriceSprite");
                    At<tk2dTextMesh>(opt.awardBars[i].gameObject, "ValueText");
                }
                opt.enterBtn = Child<tk2dUIItem>(item, "enterBtn");
                foreach (string sprite in new[] { "BG", "PriceSprite", "NameSprite", "Shuxian" })
                    At<tk2dSprite>(opt.enterBtn.gameObject, sprite);
                At<tk2dTextMesh>(opt.enterBtn.gameObject, "PriceText");
            });
            return room;
        }
    }
}
