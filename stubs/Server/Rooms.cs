// Part of the in-process stand-in of the game's KBEngine server: the PVP rooms (好友战 friend rooms and the
// 竞技场 arena queue) and the races they start, the room model the other room files work on. Written from
// how the game's client uses them (KBEngine/Account.cs, KBEPVP, RoomPlayerManager, RoomControl,
// GameEnterInitialize, PVPEndStat...). The rules (room size, waits, robots, maps, rewards) are read from
// rooms.json beside this file; the requests are in RoomRequests.cs (friend rooms and invitations),
// Matching.cs (matching, the arena, robots) and Race.cs (the race and its results).
//   A room has an id, a kind (friend or arena), a master (the client's PVPSystem.MasterDBID) and its human
//   members (dbids, the master first), all in one room at most. States: Lobby (a friend room gathering),
//   Matching (reqMatch, or an arena queue filling up), Loading (matched: the clients load the race),
//   Racing (every racer said ReadyFinish), Over (results sent; the members go back to the lobby).
//   A member with a connected client plays its own part; a member without one (a seeded account that is
//   "online" but driven by nobody) follows the rules accounts.json "room" gives it: it answers invitations
//   by itself, a room it owns starts matching by itself, and in a race it loads and stands (it never finishes).
//   onUpdateRoomPlayer(msgID, masterDbid, {"values": [player...]}) keeps the members' rosters in step; a
//   player is {dbid, name, level, point (pvpCredit), character (the RoleAttribute save text of its selected
//   character), mount (the MountData save text of its selected pet)}, which KBEPVP.AddPlayerInfo reads. msgID
//   1 the roster (room entered, or an arena match), 2 players added (to those already in), 3 players left,
//   4 disbanded, 5 new master, 7 "you joined" with the roster, 8 matching, 9 matching cancelled, 10 kicked.
// Chat.cs sends room chat to Members; UseEvent.cs ("2") calls OpenRoom; a session that ends calls LeaveRoom.
// Short waits (an invitation's answer, the match fill, the race's timeouts) are counted in game time
// (RoomClock: the engine's unscaled time, which the host and tests step), run by RunRoomTimers from Poll.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace StandIn.Server
{
    public enum RoomKind
    {
        /// <summary>好友战: opened by reqUseEvent("2") or an invitation; its master matches it with reqMatch.</summary>
        Friend,
        /// <summary>竞技场: the queue of an arena game (reqEnterScene(1, gameID)); matched when full or after the wait.</summary>
        Arena,
    }

    public enum RoomState
    {
        Lobby,
        Matching,
        Loading,
        Racing,
        Over,
    }

    public sealed class RoomRecord
    {
        public int Id;
        public RoomKind Kind;
        /// <summary>The arena game (pvpgames.json nGameID); 0 for a friend room.</summary>
        public int GameId;
        public long MasterDbid;
        /// <summary>Members' dbids, the master first (robots are not members: they are racers of the race).</summary>
        public readonly List<long> Members = new List<long>();
        public RoomState State = RoomState.Lobby;
        /// <summary>When matching completes (RoomClock seconds).</summary>
        public double MatchAt;
        /// <summary>The race once matched.</summary>
        public RaceRecord Race;
        /// <summary>Bumped whenever the state or the members change: a timer set before does nothing.</summary>
        internal int Version;

        public bool InRace { get { return Race != null && (State == RoomState.Loading || State == RoomState.Racing); } }

        public override string ToString() { return (Kind == RoomKind.Friend ? "friend room " : "arena room ") + Id + " (master " + MasterDbid + ", " + State + ")"; }
    }

    /// <summary>accounts.json "room": how a member without a client (a seeded online account) behaves.</summary>
    public sealed class RoomRule
    {
        /// <summary>"accept" or "refuse": its answer to an invitation; "" never answers.</summary>
        public string Answer = "";
        /// <summary>Seconds before it answers.</summary>
        public double AnswerSeconds = 2;
        /// <summary>A friend room it owns starts matching this long after someone joins it (below 0: never).</summary>
        public double StartsMatchAfterSeconds = -1;
    }

    /// <summary>An invitation an account got and has not answered.</summary>
    public sealed class RoomInvite
    {
        /// <summary>The onlyID sent with onFriendInvite.</summary>
        public int Id;
        public long InviterDbid;
        public int RoomId;
        public double Expires;
    }

    public sealed partial class AccountRecord
    {
        /// <summary>The room the account is in (null when none).</summary>
        public RoomRecord Room { get; internal set; }
        /// <summary>accounts.json "room" (null: none; an account with a client needs none).</summary>
        public RoomRule RoomRule;
        /// <summary>Invitations not answered yet.</summary>
        internal readonly List<RoomInvite> RoomInvites = new List<RoomInvite>();
        /// <summary>Races won (first place), and won in a row up to the last race.</summary>
        public int PvpWins;
        public int PvpWinStreak;
        /// <summary>The round trip (ms) the client reported with its last reqTriggerEvent.</summary>
        internal float TripMs;

        /// <summary>In a race (loading or racing) and still in it.</summary>
        public bool InRace
        {
            get
            {
                if (Room == null || !Room.InRace) return false;
                RaceRacer racer = Room.Race.Find(Dbid);
                return racer != null && !racer.Left;
            }
        }
    }

    public sealed partial class GameServer
    {
        // onUpdateRoomPlayer message ids (RoomPlayerManager.onUpdateRoomPlayer, KBEPVP.onUpdateRoomPlayer).
        public const int RoomRoster = 1;
        public const int RoomAdded = 2;
        public const int RoomLeft = 3;
        public const int RoomDisbanded = 4;
        public const int RoomNewMaster = 5;
        public const int RoomJoined = 7;
        public const int RoomMatching = 8;
        public const int RoomMatchCancelled = 9;
        public const int RoomKicked = 10;

        readonly List<RoomRecord> m_Rooms = new List<RoomRecord>();
        int m_NextRoomId = 1;
        int m_NextInviteId = 1;
        System.Random m_RoomRandom = new System.Random(20151118);

        /// <summary>The server's seconds for the rooms' short waits (game time by default; tests may replace it).</summary>
        public Func<double> RoomClock = () => Time.realtimeSinceStartup;

        // ---- rooms.json -------------------------------------------------------------------------------

        Dictionary<string, object> m_RoomData = new Dictionary<string, object>();

        void LoadRooms()
        {
            using (JsonDocument doc = ReadData("rooms.json"))
            {
                if (doc == null) return;
                Dictionary<string, object> root = Plain(doc.RootElement) as Dictionary<string, object>;
                if (root == null) return;
                m_RoomData = root;
            }
            m_RoomRandom = new System.Random(IntOf(m_RoomData, "randomSeed", 20151118));
        }

        Dictionary<string, object> RoomSection(string name) { return DictOf(m_RoomData, name); }

        static double NumOf(Dictionary<string, object> d, string key, double otherwise)
        {
            object v;
            return d != null && d.TryGetValue(key, out v) && v != null && !(v is string) && !(v is bool) && !(v is List<object>) && !(v is Dictionary<string, object>)
                ? Convert.ToDouble(v, CultureInfo.InvariantCulture) : otherwise;
        }

        static List<int> IntsOf(Dictionary<string, object> d, string key)
        {
            List<int> list = new List<int>();
            foreach (object o in ListOf(d, key))
                if (o != null && !(o is string)) list.Add(Convert.ToInt32(o, CultureInfo.InvariantCulture));
            return list;
        }

        /// <summary>The list's value at index, its last value past the end, 0 when empty.</summary>
        static int ByRank(List<int> list, int index)
        {
            if (list.Count == 0) return 0;
            return list[Math.Min(index, list.Count - 1)];
        }

        /// <summary>Racers of a race: a friend room's size, an arena game's sStartValues; at most rooms.json maxRacers (the game's four starting places).</summary>
        int RoomSize(RoomRecord room)
        {
            int max = Math.Max(1, IntOf(m_RoomData, "maxRacers", 4));
            int size = IntOf(RoomSection("friendRoom"), "size", max);
            if (room.Kind == RoomKind.Arena)
            {
                Dictionary<string, object> game = FindPvpGame(room.GameId);
                int n;
                if (game != null && int.TryParse(Convert.ToString(game["sStartValues"], CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) size = n;
            }
            return Math.Max(1, Math.Min(max, size));
        }

        /// <summary>accounts.json "room": {"answer": "accept"|"refuse", "answerSeconds", "startsMatchAfterSeconds"}.</summary>
        void SeedRooms(AccountRecord r, Dictionary<string, object> seed)
        {
            object v;
            if (!seed.TryGetValue("room", out v) || !(v is Dictionary<string, object>)) return;
            Dictionary<string, object> d = (Dictionary<string, object>)v;
            r.RoomRule = new RoomRule
            {
                Answer = StrOf(d, "answer", ""),
                AnswerSeconds = Math.Max(0, NumOf(d, "answerSeconds", 2)),
                StartsMatchAfterSeconds = NumOf(d, "startsMatchAfterSeconds", -1),
            };
        }

        // ---- timers --------------------------------------------------------------------------------------

        readonly List<KeyValuePair<double, Action>> m_RoomTimers = new List<KeyValuePair<double, Action>>();

        double RoomNow { get { return RoomClock(); } }

        /// <summary>Runs the action once RoomClock has passed seconds from now (checked whenever a client takes its messages).</summary>
        void After(double seconds, Action action)
        {
            m_RoomTimers.Add(new KeyValuePair<double, Action>(RoomNow + Math.Max(0, seconds), action));
        }

        /// <summary>The rooms' due timers, oldest first (Poll calls it on every take).</summary>
        void RunRoomTimers()
        {
            if (m_RoomTimers.Count == 0) return;
            double now = RoomNow;
            List<KeyValuePair<double, Action>> due = m_RoomTimers.FindAll(t => t.Key <= now);
            if (due.Count == 0) return;
            m_RoomTimers.RemoveAll(t => t.Key <= now);
            due.Sort((a, b) => a.Key.CompareTo(b.Key));
            foreach (KeyValuePair<double, Action> t in due)
            {
                try
                {
                    t.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>A timer that acts only if the room has not changed since it was set.</summary>
        void AfterIfUnchanged(RoomRecord room, double seconds, Action action)
        {
            int version = room.Version;
            After(seconds, () =>
            {
                if (room.Version == version && m_Rooms.Contains(room)) action();
            });
        }

        // ---- the model -----------------------------------------------------------------------------------

        public IEnumerable<RoomRecord> Rooms { get { return m_Rooms; } }

        /// <summary>The room of that master; else the room that account is in (null when none).</summary>
        public RoomRecord FindRoom(long dbid)
        {
            RoomRecord room = m_Rooms.Find(x => x.MasterDbid == dbid);
            if (room != null) return room;
            AccountRecord r = FindByDbid(dbid);
            return r == null ? null : r.Room;
        }

        /// <summary>The room the account is in (null when none).</summary>
        public RoomRecord RoomOf(AccountRecord r) { return r.Room; }

        RoomRecord NewRoom(RoomKind kind, AccountRecord master, int gameId)
        {
            RoomRecord room = new RoomRecord { Id = m_NextRoomId++, Kind = kind, GameId = gameId, MasterDbid = master.Dbid };
            m_Rooms.Add(room);
            AddMember(room, master);
            return room;
        }

        void AddMember(RoomRecord room, AccountRecord r)
        {
            if (!room.Members.Contains(r.Dbid)) room.Members.Add(r.Dbid);
            r.Room = room;
            room.Version++;
        }

        void RemoveMember(RoomRecord room, AccountRecord r)
        {
            room.Members.Remove(r.Dbid);
            if (r.Room == room) r.Room = null;
            room.Version++;
        }

        void CloseRoom(RoomRecord room)
        {
            foreach (AccountRecord m in MembersOf(room)) m.Room = null;
            room.Members.Clear();
            room.Version++;
            m_Rooms.Remove(room);
            Debug.Log("[server] " + room + " is closed");
        }

        List<AccountRecord> MembersOf(RoomRecord room)
        {
            List<AccountRecord> list = new List<AccountRecord>();
            foreach (long dbid in room.Members)
            {
                AccountRecord m = FindByDbid(dbid);
                if (m != null) list.Add(m);
            }
            return list;
        }

        /// <summary>The members with a connected client.</summary>
        List<AccountRecord> ClientsOf(RoomRecord room)
        {
            return MembersOf(room).FindAll(m => m.Session != null);
        }

        /// <summary>The account opens its own friend room (leaving any other); it is its master and only member.</summary>
        public RoomRecord OpenRoom(AccountRecord master)
        {
            RoomRecord current = master.Room;
            if (current != null && current.Kind == RoomKind.Friend && current.MasterDbid == master.Dbid && current.State == RoomState.Lobby) return current;
            if (current != null) LeaveRoomCore(master, LeaveWay.Deliberate);
            RoomRecord room = NewRoom(RoomKind.Friend, master, 0);
            Debug.Log("[server] " + master + " opens " + room);
            return room;
        }

        /// <summary>The account joins the friend room of that master (leaving any other); false when there is no such room in its lobby or it is full.</summary>
        public bool JoinRoom(AccountRecord r, long masterDbid)
        {
            RoomRecord room = m_Rooms.Find(x => x.MasterDbid == masterDbid && x.Kind == RoomKind.Friend);
            if (room == null || room.State != RoomState.Lobby) return false;
            if (room.Members.Contains(r.Dbid)) return true;
            if (room.Members.Count >= RoomSize(room)) return false;
            JoinFriendRoom(r, room);
            return true;
        }

        /// <summary>The account's session ended: it leaves its room as a dropped connection does (a friend room passes to the next member with a client; a race goes on without it).</summary>
        public void LeaveRoom(AccountRecord r)
        {
            r.RoomInvites.Clear();
            if (r.Room != null) LeaveRoomCore(r, LeaveWay.Dropped);
        }

        enum LeaveWay
        {
            /// <summary>reqLeaveTeam, reqLeavePvpTeam, reqEnterScene(0): a master leaving disbands its friend room.</summary>
            Deliberate,
            /// <summary>The connection ended: a master's friend room passes to the next member.</summary>
            Dropped,
            /// <summary>reqSubFriendToTeam: the master put it out.</summary>
            Kicked,
        }

        void LeaveRoomCore(AccountRecord r, LeaveWay way)
        {
            RoomRecord room = r.Room;
            if (room == null) return;
            switch (room.State)
            {
                case RoomState.Lobby:
                case RoomState.Matching:
                    if (room.Kind == RoomKind.Friend) LeaveFriendRoom(room, r, way);
                    else LeaveArenaQueue(room, r);
                    break;
                case RoomState.Loading:
                case RoomState.Racing:
                    RacerLeaves(room, r);
                    break;
                case RoomState.Over:
                    LeaveFinishedRace(room, r);
                    break;
            }
        }

        void LeaveFriendRoom(RoomRecord room, AccountRecord r, LeaveWay way)
        {
            bool wasMaster = room.MasterDbid == r.Dbid;
            if (room.State == RoomState.Matching)
            {
                // The clients fall back to "ready" when someone leaves (RoomPlayerManager.PlayersLeaveRoom); so does the room.
                room.State = RoomState.Lobby;
                Debug.Log("[server] " + room + ": matching stops, " + r + " leaves");
            }
            if (way == LeaveWay.Kicked && r.Session != null)
                r.Session.Call("onUpdateRoomPlayer", RoomKicked, room.MasterDbid, Session.Values(new List<object>()));
            Dictionary<string, object> leaver = PlayerDict(r);
            RemoveMember(room, r);
            Debug.Log("[server] " + r + (way == LeaveWay.Kicked ? " is put out of " : " leaves ") + room);
            if (wasMaster)
            {
                List<AccountRecord> clients = ClientsOf(room);
                AccountRecord next = way == LeaveWay.Dropped && clients.Count > 0 ? clients[0] : null;
                if (next == null)
                {
                    TellRoom(room, RoomDisbanded, r.Dbid, new List<object>(), null);
                    CloseRoom(room);
                    return;
                }
                room.MasterDbid = next.Dbid;
                room.Members.Remove(next.Dbid);
                room.Members.Insert(0, next.Dbid);
                TellRoom(room, RoomLeft, room.MasterDbid, new List<object> { leaver }, null);
                TellRoom(room, RoomNewMaster, next.Dbid, new List<object>(), null);
                Debug.Log("[server] " + room + ": " + next + " is its master now");
                return;
            }
            TellRoom(room, RoomLeft, room.MasterDbid, new List<object> { leaver }, null);
            if (ClientsOf(room).Count == 0) CloseRoom(room);
            else ScheduleDrivenMaster(room);
        }

        void LeaveArenaQueue(RoomRecord room, AccountRecord r)
        {
            RemoveMember(room, r);
            Debug.Log("[server] " + r + " leaves the queue of " + room);
            if (room.Members.Count == 0)
            {
                CloseRoom(room);
                return;
            }
            if (room.MasterDbid == r.Dbid) room.MasterDbid = room.Members[0];
            ScheduleMatch(room);
        }

        void LeaveFinishedRace(RoomRecord room, AccountRecord r)
        {
            HideRaceEntities(room, r);
            HideFromOthers(room, r);
            RemoveMember(room, r);
            if (ClientsOf(room).Count == 0) CloseRoom(room);
        }

        // ---- what the clients are sent -----------------------------------------------------------------

        /// <summary>onUpdateRoomPlayer(msgID, dbid, {"values": players}) to every member with a client but one.</summary>
        void TellRoom(RoomRecord room, int msgID, long dbid, List<object> players, AccountRecord except)
        {
            foreach (AccountRecord m in ClientsOf(room))
                if (m != except) m.Session.Call("onUpdateRoomPlayer", msgID, dbid, Session.Values(players));
        }

        List<object> Roster(RoomRecord room)
        {
            List<object> list = new List<object>();
            foreach (AccountRecord m in MembersOf(room)) list.Add(PlayerDict(m));
            return list;
        }

        /// <summary>A room player as KBEPVP.AddPlayerInfo reads it.</summary>
        Dictionary<string, object> PlayerDict(AccountRecord r)
        {
            return new Dictionary<string, object>
            {
                { "dbid", r.Dbid },
                { "name", r.Name },
                { "level", r.Level },
                { "point", r.Int("pvpCredit") },
                { "character", CharacterInfo(r) },
                { "mount", MountInfo(r) },
            };
        }

        /// <summary>The save text of the selected character as the client uploaded it (reqUpdateCharacterInfo(id - 1, ...)), else a new one of that character.</summary>
        string CharacterInfo(AccountRecord r)
        {
            string info;
            if (r.Characters.TryGetValue(r.SelectedCharacter - 1, out info) && !string.IsNullOrEmpty(info)) return info;
            int id = Math.Max(1, r.SelectedCharacter);
            return RoleText(id, 1, SkillLevels(1));
        }

        /// <summary>The save text of the selected pet: the client's pet list is the uploaded non-empty slots in order, its
        /// selection (reqUpdateSelectedItem(2, n)) an index into it; none uploaded: rooms.json "defaultMount".</summary>
        string MountInfo(AccountRecord r)
        {
            int index = 0;
            foreach (KeyValuePair<int, string> slot in r.Mounts)
            {
                if (string.IsNullOrEmpty(slot.Value)) continue;
                if (index == r.SelectedMount) return slot.Value;
                index++;
            }
            Dictionary<string, object> d = RoomSection("defaultMount");
            return MountText(IntOf(d, "mountId", 1), IntOf(d, "level", 1), IntOf(d, "skillLevel", 1));
        }

        /// <summary>A RoleAttribute save text (ConvertToSavedDictionary's form): the character in its own base costume.</summary>
        static string RoleText(int characterId, int level, List<int> skills)
        {
            List<object> skillList = new List<object>();
            foreach (int s in skills) skillList.Add(s);
            return MiniJSON.Json.Serialize(new Dictionary<string, object>
            {
                { "baseCharacterID", characterId },
                { "level", level },
                { "level_skill", skillList },
                { "isUnlock", true },
                { "isBattle", true },
                // The base costumes share the character's number (ClothID/HeadAccessoryID/FaceAccessoryID "<name>Base").
                { "currentCloth", characterId },
                { "currentHead", characterId },
                { "currentFace", characterId },
                { "currentExhaust", 0 },
                { "currentMount", 0 },
            });
        }

        /// <summary>A MountData save text.</summary>
        static string MountText(int mountId, int level, int skillLevel)
        {
            return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "mountId", mountId }, { "level", level }, { "skillLevel", skillLevel } });
        }

        /// <summary>Skill levels of a character of that level: the first four from 1, the last two from level 5 (as a new character opens them), one more every 10 levels.</summary>
        static List<int> SkillLevels(int level)
        {
            List<int> skills = new List<int>();
            for (int i = 0; i < 6; i++)
                skills.Add(i < 4 ? 1 + level / 10 : (level >= 5 ? 1 + (level - 5) / 10 : 0));
            return skills;
        }

        /// <summary>A value of a save text ({"level": n...}), or otherwise.</summary>
        static int SavedInt(string info, string key, int otherwise)
        {
            Dictionary<string, object> d = MiniJSON.Json.Deserialize(info ?? "") as Dictionary<string, object>;
            return d == null ? otherwise : IntOf(d, key, otherwise);
        }
    }
}
