// Part of the in-process stand-in of the game's KBEngine server: login, reconnect and logout. A login checks
// the name and password (an unknown name makes a new account), then creates the client's Account entity with
// its defined properties, calls onAccountInfo and onFirstLogin, and pushes the lists the client loads at
// login (props, special data, selection, tasks, mounts, eggs, mail, friends, arena games, pay state,
// characters, costumes, activities), each built from the account's state by its feature file; then what
// waited for it (friend applications, notes), and its online friends get onFriendStatus. A logout (or any end
// of the session) leaves its room and tells its friends.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        /// <summary>fireIn("login", account, password, datas): refused with onLoginFailed(code), or a session starts.</summary>
        public void Login(Connection c, string accountName, string password, byte[] datas)
        {
            LoginCore(c, accountName, password, false);
        }

        /// <summary>fireIn("reLoginBaseapp"): the same account again; answered as a login, but never makes an account.</summary>
        public void Relogin(Connection c, string accountName, string password)
        {
            LoginCore(c, accountName, password, true);
        }

        void LoginCore(Connection c, string accountName, string password, bool relogin)
        {
            if (!c.Open) return;
            password = password ?? "";
            if (string.IsNullOrEmpty(accountName))
            {
                Refuse(c, relogin ? ErrorCodes.IllegalLogin : ErrorCodes.WrongName);
                return;
            }
            AccountRecord r = Find(accountName);
            if (r == null)
            {
                if (relogin)
                {
                    Refuse(c, ErrorCodes.IllegalLogin);
                    return;
                }
                r = CreateAccount(accountName, password);
            }
            else if (r.Password != password)
            {
                Refuse(c, ErrorCodes.WrongPassword);
                return;
            }
            if (r.Frozen)
            {
                Refuse(c, ErrorCodes.AccountFrozen);
                return;
            }
            // One client per account: a session on another connection is kicked.
            if (r.Session != null && !ReferenceEquals(r.Session.Connection, c))
            {
                Connection other = r.Session.Connection;
                other.Send(new ServerMessage { Kind = MessageKind.Kicked, Code = ErrorCodes.LoggedInElsewhere });
                other.CloseFromServer();
            }
            // This connection's former session (another account, or this one again) ends.
            if (c.Session != null) EndSession(c.Session);

            // What accrued while the account was offline (energy refills) is settled before its values are sent.
            RefillEnergy(r);
            Session s = StartSession(c, r);
            int flag = r.LoginCount == 0 ? 0 : 1;
            r.LoginCount++;
            Debug.Log("[server] " + (relogin ? "relogin " : "login ") + r + ", login " + r.LoginCount);

            c.Send(new ServerMessage
            {
                Kind = MessageKind.CreatePlayer,
                EntityId = r.EntityId,
                ClassName = "Account",
                Name = r.AccountName,
                Properties = r.CopyProperties(),
                Uuid = NextUuid(),
            });
            s.Call("onAccountInfo", ServerVersion);
            s.Call("onFirstLogin", flag);
            PushLoginLists(s);
            AfterLogin(s);
        }

        /// <summary>After the login lists: what waited for the account (friend applications, notes) and its friends learn it is online.</summary>
        void AfterLogin(Session s)
        {
            FriendsAfterLogin(s);
        }

        /// <summary>The account's session ended (logout, kick, a dropped connection, another login).</summary>
        void AfterLogout(AccountRecord r)
        {
            LeaveRoom(r);
            TellFriendsStatus(r);
        }

        void Refuse(Connection c, UInt16 code)
        {
            Debug.Log("[server] login refused: " + ErrorCodes.Name(code));
            c.Send(new ServerMessage { Kind = MessageKind.LoginFailed, Code = code, Datas = new byte[0] });
        }

        /// <summary>The lists a login pushes, in this order.</summary>
        void PushLoginLists(Session s)
        {
            AccountRecord r = s.Account;
            s.Call("onHasPropInfo", Session.Values(PropList(r)));
            s.Call("onSpecialData", r.SpecialData);
            s.Call("onSelectItem", r.SelectedCharacter, r.SelectedMount);
            s.Call("onTaskInfo", TaskInfo(r, DailyTaskGroup), TaskInfo(r, GrowthTaskGroup));
            s.Call("onMountList", Session.Values(IdInfoList(r.Mounts)));
            s.Call("onMountEggsList", r.MountEggs);
            s.Call("onMailInfoReq", Session.Values(MailList(r)));
            s.Call("onFriendListResp", Session.Values(FriendList(r)), FriendErrorNone);
            s.Call("onPvpAllGameParam", Session.Values(PvpGameList()));
            s.Call("onUpdatePayState", r.PayState);
            s.Call("onCharacterList", Session.Values(IdInfoList(r.Characters)));
            s.Call("onCostumeList", Session.Values(CostumeList(r)));
            s.Call("onActivityInfoReq", Session.Values(ActivityList(r)));
        }

        /// <summary>reqLogout: the server ends the session and closes the connection (the client gets onDisableConnect).</summary>
        [Request("reqLogout")]
        void ReqLogout(Session s, Args a)
        {
            Debug.Log("[server] logout " + s.Account);
            s.Connection.CloseFromServer();
        }
    }
}
