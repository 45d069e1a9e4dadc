// Part of the in-process stand-in of the game's KBEngine server: matching (匹配), the arena queue (竞技场) and
// the robots that fill a race, on the room model of Rooms.cs:
//   reqMatch(masterDbid, 0): the master of a gathering friend room starts matching; the other members get
//     onUpdateRoomPlayer(8, master, []) (RoomControl's "matching" state). reqMatch(masterDbid, 1) cancels:
//     they get onUpdateRoomPlayer(9, master, []). Matching completes rooms.json matching.waitSeconds later.
//   reqEnterScene(1, gameID) (RoomRequests.cs), from an account not in a gathering friend room: the entry of
//     that arena game (PVPOptionMgr, after reqUseEvent("1:...") took or checked the fee): onPvpStartFailure(
//     0) and the account waits in that game's queue, which other players entering the same game join; else
//     onPvpStartFailure(error): 1 the game is unknown or closed, 2 the fee (coins, diamonds) is not there, 3
//     the account is racing. The queue is matched when it is full (sStartValues racers) or waitSeconds after
//     it opened, never sooner than minWaitSeconds after the last one joined. reqLeavePvpTeam() leaves it.
//   A completed match: robots (dbid -1, -2...: KBEPVP.GetRobotInfo takes dbid < 0 as a robot) fill the
//     race up to the room's size, with names, levels, points, characters and pets computed from rooms.json
//     "robots" and the human racers; every racer gets a plot (its place in the list below, shuffled); the
//     map is one of rooms.json "maps" with a new seed. Each member with a client is sent, in this order: the
//     robots (a friend room: onUpdateRoomPlayer(2, raceMaster, [robots])) or the whole field (an arena:
//     onUpdateRoomPlayer(1, raceMaster, [everyone]), its roster being empty), the other human racers' Account
//     entities (created on its client, as entering one space does, so their race events can come on them),
//     then onRoomCallBack(8, "<dbid of plot 0>,<plot 1>...;<theme>,<difficulty>,<length>,<seed>"). The race
//     master (the room master, or the first member with a client) places the robots and drives them.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        public const int MatchStart = 0;
        public const int MatchCancel = 1;

        public const int ArenaOk = 0;
        public const int ArenaClosed = 1;
        public const int ArenaCannotPay = 2;
        public const int ArenaBusy = 3;

        [Request("reqMatch")]
        void ReqMatch(Session s, Args a)
        {
            AccountRecord r = s.Account;
            RoomRecord room = r.Room;
            int status = a.Int(1);
            if (room == null || room.Kind != RoomKind.Friend || room.MasterDbid != r.Dbid)
            {
                Debug.Log("[server] " + r + ": reqMatch(" + a.Long(0) + ", " + status + "): not the master of a friend room");
                return;
            }
            if (status == MatchStart)
            {
                if (room.State != RoomState.Lobby)
                {
                    Debug.Log("[server] " + r + ": reqMatch: " + room + " is not gathering");
                    return;
                }
                StartMatching(room, r);
            }
            else if (status == MatchCancel)
            {
                if (room.State != RoomState.Matching)
                {
                    Debug.Log("[server] " + r + ": reqMatch cancel: " + room + " is not matching");
                    return;
                }
                room.State = RoomState.Lobby;
                room.Version++;
                Debug.Log("[server] " + room + ": matching cancelled");
                TellRoom(room, RoomMatchCancelled, room.MasterDbid, new List<object>(), r);
            }
            else Debug.LogWarning("[server] " + r + ": reqMatch: unknown status " + status);
        }

        [Request("reqLeavePvpTeam")]
        void ReqLeavePvpTeam(Session s, Args a)
        {
            AccountRecord r = s.Account;
            if (r.Room == null || r.Room.Kind != RoomKind.Arena || r.Room.State != RoomState.Matching)
            {
                Debug.Log("[server] " + r + ": reqLeavePvpTeam: in no arena queue");
                return;
            }
            LeaveRoomCore(r, LeaveWay.Deliberate);
        }

        /// <summary>A friend room starts matching (by: the one who asked, who is not told).</summary>
        void StartMatching(RoomRecord room, AccountRecord by)
        {
            double wait = NumOf(RoomSection("matching"), "waitSeconds", 5);
            room.State = RoomState.Matching;
            room.Version++;
            room.MatchAt = RoomNow + wait;
            Debug.Log("[server] " + room + " is matching");
            TellRoom(room, RoomMatching, room.MasterDbid, new List<object>(), by);
            AfterIfUnchanged(room, wait, () =>
            {
                if (room.State == RoomState.Matching) CompleteMatch(room);
            });
        }

        /// <summary>reqEnterScene(1, gameID) from an account not in a gathering friend room: into the queue of that arena game.</summary>
        void ArenaEnter(Session s, int gameId)
        {
            AccountRecord r = s.Account;
            Dictionary<string, object> game = FindPvpGame(gameId);
            int error = ArenaOk;
            if (game == null || Convert.ToInt32(game["nGameOpen"]) == 0) error = ArenaClosed;
            else
            {
                int entryType = Convert.ToInt32(game["nEntryType"]), fee = Convert.ToInt32(game["nEntryFee"]);
                // An energy fee was taken by reqUseEvent("1:2:fee"); coins and diamonds are taken by the client once matched.
                if (entryType == 1 && !CanAfford(r, "gold", fee)) error = ArenaCannotPay;
                else if (entryType == 2 && !CanAfford(r, "diamond", fee)) error = ArenaCannotPay;
            }
            if (error == ArenaOk && r.InRace) error = ArenaBusy;
            if (error != ArenaOk)
            {
                Debug.Log("[server] " + r + ": reqEnterScene(1, " + gameId + ") refused (" + error + ")");
                s.Call("onPvpStartFailure", error);
                return;
            }
            if (r.Room != null) LeaveRoomCore(r, LeaveWay.Deliberate);
            RoomRecord room = m_Rooms.Find(x => x.Kind == RoomKind.Arena && x.GameId == gameId && x.State == RoomState.Matching && x.Members.Count < RoomSize(x));
            if (room == null)
            {
                room = NewRoom(RoomKind.Arena, r, gameId);
                room.State = RoomState.Matching;
                room.MatchAt = RoomNow + NumOf(RoomSection("matching"), "waitSeconds", 5);
                Debug.Log("[server] " + r + " opens the queue of arena game " + gameId + ": " + room);
            }
            else
            {
                AddMember(room, r);
                Debug.Log("[server] " + r + " joins the queue of arena game " + gameId + ": " + room);
            }
            s.Call("onPvpStartFailure", ArenaOk);
            ScheduleMatch(room);
        }

        /// <summary>(Re)sets the match of an arena queue: at its time, or soon when it is full; never within minWaitSeconds of a join
        /// (the client clears its roster when it enters the room screen, a moment after onPvpStartFailure).</summary>
        void ScheduleMatch(RoomRecord room)
        {
            double now = RoomNow;
            double minWait = NumOf(RoomSection("matching"), "minWaitSeconds", 1.5);
            if (room.Members.Count >= RoomSize(room)) room.MatchAt = now + minWait;
            else room.MatchAt = Math.Max(room.MatchAt, now + minWait);
            room.Version++;
            AfterIfUnchanged(room, room.MatchAt - now, () =>
            {
                if (room.State == RoomState.Matching) CompleteMatch(room);
            });
        }

        /// <summary>The match is made: robots fill the race, plots and the map are drawn, every member's client is told.</summary>
        void CompleteMatch(RoomRecord room)
        {
            List<AccountRecord> humans = MembersOf(room);
            List<AccountRecord> clients = humans.FindAll(m => m.Session != null);
            if (clients.Count == 0)
            {
                CloseRoom(room);
                return;
            }
            AccountRecord master = FindByDbid(room.MasterDbid);
            AccountRecord raceMaster = master != null && master.Session != null ? master : clients[0];

            RaceRecord race = new RaceRecord { MasterDbid = raceMaster.Dbid, MatchedAt = RoomNow };
            foreach (AccountRecord h in humans)
            {
                if (h.EntityId == 0) h.EntityId = m_NextEntityId++;
                race.Racers.Add(new RaceRacer
                {
                    Dbid = h.Dbid,
                    Name = h.Name,
                    Level = h.Level,
                    Point = h.Int("pvpCredit"),
                    Character = CharacterInfo(h),
                    Mount = MountInfo(h),
                    Account = h,
                });
            }
            List<RaceRacer> robots = MakeRobots(RoomSize(room) - humans.Count, race.Racers);
            race.Racers.AddRange(robots);

            // Starting places: the racers in a shuffled order.
            List<RaceRacer> order = new List<RaceRacer>(race.Racers);
            for (int i = order.Count - 1; i > 0; i--)
            {
                int j = m_RoomRandom.Next(i + 1);
                RaceRacer t = order[i];
                order[i] = order[j];
                order[j] = t;
            }
            for (int i = 0; i < order.Count; i++) order[i].Plot = i;
            ChooseMap(race);

            room.State = RoomState.Loading;
            room.Race = race;
            room.Version++;

            List<string> dbids = order.ConvertAll(x => x.Dbid.ToString(CultureInfo.InvariantCulture));
            string matched = string.Join(",", dbids) + ";" + race.Theme + "," + race.Difficulty + "," + race.Length + "," + race.Seed;
            Debug.Log("[server] " + room + " is matched: " + matched + " (race master " + raceMaster + ")");
            foreach (AccountRecord c in clients)
            {
                if (room.Kind == RoomKind.Friend)
                {
                    if (robots.Count > 0 || raceMaster.Dbid != room.MasterDbid)
                        c.Session.Call("onUpdateRoomPlayer", RoomAdded, raceMaster.Dbid, Session.Values(robots.ConvertAll(x => (object)x.Dict())));
                }
                else
                {
                    c.Session.Call("onUpdateRoomPlayer", RoomRoster, raceMaster.Dbid, Session.Values(race.Racers.ConvertAll(x => (object)x.Dict())));
                }
                ShowRaceEntities(room, c);
                c.Session.Call("onRoomCallBack", 8, matched);
            }
            foreach (AccountRecord h in humans) TellFriendsStatus(h);
            RaceMatched(room);
        }

        /// <summary>Robots -1, -2... (in that order: the clients index their racers by -dbid-1) like the human racers.</summary>
        List<RaceRacer> MakeRobots(int count, List<RaceRacer> humans)
        {
            List<RaceRacer> robots = new List<RaceRacer>();
            if (count <= 0) return robots;
            Dictionary<string, object> d = RoomSection("robots");
            List<string> names = new List<string>();
            foreach (object o in ListOf(d, "names"))
                if (o is string && ((string)o).Trim() != "") names.Add((string)o);
            List<int> characters = IntsOf(d, "characters");
            if (characters.Count == 0) characters.Add(1);
            List<int> mounts = IntsOf(d, "mounts");
            if (mounts.Count == 0) mounts.Add(1);
            int levelSpread = Math.Max(0, IntOf(d, "levelSpread", 2));
            int pointSpread = Math.Max(0, IntOf(d, "pointSpread", 60));

            double level = 0, point = 0, roleLevel = 0, mountLevel = 0;
            HashSet<string> usedNames = new HashSet<string>();
            HashSet<int> usedCharacters = new HashSet<int>();
            foreach (RaceRacer h in humans)
            {
                level += h.Level;
                point += h.Point;
                roleLevel += SavedInt(h.Character, "level", 1);
                mountLevel += SavedInt(h.Mount, "level", 1);
                usedNames.Add(h.Name);
                usedCharacters.Add(SavedInt(h.Character, "baseCharacterID", 0));
            }
            int n = Math.Max(1, humans.Count);
            level /= n;
            point /= n;
            roleLevel /= n;
            mountLevel /= n;
            if (humans.Count == 0)
            {
                level = 1;
                point = IntOf(d, "point", 1000);
                roleLevel = 1;
                mountLevel = 1;
            }

            for (int i = 0; i < count; i++)
            {
                List<string> freeNames = names.FindAll(x => !usedNames.Contains(x));
                string name = freeNames.Count > 0 ? freeNames[m_RoomRandom.Next(freeNames.Count)] : "机器人" + (i + 1);
                usedNames.Add(name);
                List<int> freeCharacters = characters.FindAll(x => !usedCharacters.Contains(x));
                int character = freeCharacters.Count > 0 ? freeCharacters[m_RoomRandom.Next(freeCharacters.Count)] : characters[m_RoomRandom.Next(characters.Count)];
                usedCharacters.Add(character);
                // As GameEnterInitialize caps a racer's character level: 30 for the first character, 10 more for each next one.
                int maxRoleLevel = 30 + 10 * (character - 1);
                int robotRoleLevel = Math.Max(1, Math.Min(maxRoleLevel, (int)Math.Round(roleLevel) + m_RoomRandom.Next(-levelSpread, levelSpread + 1)));
                int robotMountLevel = Math.Max(1, (int)Math.Round(mountLevel) + m_RoomRandom.Next(-1, 2));
                robots.Add(new RaceRacer
                {
                    Dbid = -(i + 1),
                    Name = name,
                    Level = Math.Max(1, (int)Math.Round(level) + m_RoomRandom.Next(-levelSpread, levelSpread + 1)),
                    Point = Math.Max(0, (int)Math.Round(point) + m_RoomRandom.Next(-pointSpread, pointSpread + 1)),
                    Character = RoleText(character, robotRoleLevel, SkillLevels(robotRoleLevel)),
                    Mount = MountText(mounts[m_RoomRandom.Next(mounts.Count)], robotMountLevel, 1 + (robotMountLevel - 1) / 5),
                    IsRobot = true,
                });
            }
            return robots;
        }

        /// <summary>One of rooms.json "maps" ({theme (MapTheme number), difficulty, length}) and a new seed.</summary>
        void ChooseMap(RaceRecord race)
        {
            List<object> maps = ListOf(m_RoomData, "maps");
            Dictionary<string, object> map = maps.Count > 0 ? maps[m_RoomRandom.Next(maps.Count)] as Dictionary<string, object> : null;
            race.Theme = map == null ? 0 : IntOf(map, "theme", 0);
            race.Difficulty = map == null ? 2 : IntOf(map, "difficulty", 2);
            race.Length = map == null ? 500 : IntOf(map, "length", 500);
            race.Seed = m_RoomRandom.Next(1, int.MaxValue);
        }
    }
}
