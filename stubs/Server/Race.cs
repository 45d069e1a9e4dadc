// Part of the in-process stand-in of the game's KBEngine server: the networked race of a matched room (its
// space on the cell) and its results, written from the client's KBEPVP, GameEnterInitialize, Character,
// CharacterControlOfServerPlayer, AIInteractiveType and PVPEndStat. Every event goes to the racers' clients
// on the entity of the racer that sent it (KBEPVP reads account.renderObj: the sender's racer on each
// client); a robot's events come from the race master and go on its entity, botID naming the robot.
//   reqTriggerEvent(eventID, botID, flag, param, tripTime) (cell): relayed as onTriggerEvent(eventID, botID,
//     param, lag), lag being the milliseconds the event is late (half the sender's round trip and half the
//     receiver's, as each last reported it). Jump 1 and JumpFinish 2 do not go back to the sender (it
//     already jumped; the echo would jump it twice); Skill 3 and Pet 4 do (the sender fires them only on the
//     echo: CharacterControlOfMianPlayer, AIInteractiveType), and so do OnDeath 1001 ("pos,style,rebornPos,
//     onlyID,skill,attackerPlot") and RebornStart 1002 (an owner ignores its own).
//   reqTriggerRoomEvent(eventID, botID, flag, param, onlyID) (base): relayed as onTriggerRoomEvent(eventID,
//     botID, param, onlyID) to every racer, the sender too: Ready 11 "plot,dbid" (a client's own racer is
//     placed when its own Ready comes back; the master sends one per robot), ReadyFinish 12 "dbid" (all
//     in: the clients count down and start), PVPLoading 10, OnEffect 1007 "pos,hs,num,num2,id" (onlyID the
//     skill object). When every human racer's Ready is in, onRoomCallBack(10, "") (loaded).
//   RUNFINISH 13 "dbid,pos,vel,spendTime" (a racer crossed the line; the master sends its robots'): answered
//     to everyone with GameFinish 13 "dbid,pos,vel,spendTime,rank,winCount", botID the finisher's dbid, rank
//     the order of arrival, winCount the finisher's wins in a row. The first finish starts rooms.json
//     race.finishWaitSeconds (the clients count 10 down and quit 5 later); at its end, or when everyone
//     left racing has finished, the results: onRoomCallBack(14, "<dbid>,<dbid>...;<reward>;<reward>...") in
//     rank order (finishers, then the others by plot), a reward being "k:v,..." (4 coins, 5 diamonds, 6
//     stamina by rooms.json awardKeys, 7 exp, 16 cups) and, in the arena, "&<pvpCredit before>,<change>".
//     Rewards: a friend room's by rank from rooms.json friendRoom; an arena game's sAwardValues group of the
//     rank (pvpgames.json), exp and cups from rooms.json arena, and the ladder change (Elo over the field's
//     points, factor arena.creditK); unfinished racers get no awards. The server applies what no client
//     does: exp, pvpCredit and cupNum (the client only reads them back), stamina (settings.json
//     serverGrants); each client adds its own coins and diamonds (PVPEndStat.StatData), which the server does
//     for a member without a client (rooms.json clientGrants). A first place in an arena counts for the
//     "first in PVP" activity.
//   A racer leaving (reqEnterScene(0), reqLeaveTeam, a dropped connection, not loading in time) is announced
//     with onRoomCallBack(15, "<dbid>[,<dbid>...]"), with the robots when it was the race master, and its
//     entity leaves the others' clients. After the results each racer going back to the lobby leaves the
//     room; the room closes when no member with a client is left.
// Hook for tests and the host: RaceEventFrom(account, eventID, param) makes a racer without a client jump, fire a skill
// or release its pet as its client would.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace StandIn.Server
{
    /// <summary>One racer of a race: a human member, or a robot the race master drives.</summary>
    public sealed class RaceRacer
    {
        public long Dbid;
        public string Name = "";
        public int Level;
        /// <summary>Ladder points (pvpCredit at the match; a robot's own).</summary>
        public int Point;
        /// <summary>RoleAttribute and MountData save texts.</summary>
        public string Character = "";
        public string Mount = "";
        public int Plot = -1;
        public bool IsRobot;
        /// <summary>The account (null for a robot).</summary>
        public AccountRecord Account;
        public bool Ready;
        public bool ReadyFinish;
        public bool Finished;
        public int Rank;
        public float FinishTime;
        public bool Left;

        /// <summary>The room player KBEPVP.AddPlayerInfo reads.</summary>
        public Dictionary<string, object> Dict()
        {
            return new Dictionary<string, object>
            {
                { "dbid", Dbid },
                { "name", Name },
                { "level", Level },
                { "point", Point },
                { "character", Character },
                { "mount", Mount },
            };
        }
    }

    public sealed class RaceRecord
    {
        /// <summary>The racer whose client places and drives the robots (the clients' PVPSystem.MasterDBID).</summary>
        public long MasterDbid;
        public readonly List<RaceRacer> Racers = new List<RaceRacer>();
        public int Theme, Difficulty, Length, Seed;
        public double MatchedAt, StartedAt;
        public int FinishedCount;
        public bool LoadedSent;
        /// <summary>Client dbid -> the entity ids of the other racers created on that client.</summary>
        public readonly Dictionary<long, HashSet<int>> Shown = new Dictionary<long, HashSet<int>>();

        public RaceRacer Find(long dbid) { return Racers.Find(x => x.Dbid == dbid); }

        public List<RaceRacer> Active { get { return Racers.FindAll(x => !x.Left); } }
    }

    public sealed partial class GameServer
    {
        // Event ids (the client's SkillProcessType, ServerEventType, EEventType).
        public const int EventJump = 1;
        public const int EventJumpFinish = 2;
        public const int EventPVPLoading = 10;
        public const int EventReady = 11;
        public const int EventReadyFinish = 12;
        /// <summary>EEventType.EventType_RUNFINISH, answered with ServerEventType.GameFinish (the same number).</summary>
        public const int EventRunFinish = 13;
        public const int EventGameFinish = 13;

        // Reward keys of the results (PVPPlayerResultBar.JudgeKey) the server writes itself.
        const int ResultExp = 7;
        const int ResultCups = 16;

        // ---- the racers' clients -----------------------------------------------------------------------

        /// <summary>The racers still in the race that have a client.</summary>
        static List<AccountRecord> RaceClients(RaceRecord race)
        {
            List<AccountRecord> list = new List<AccountRecord>();
            foreach (RaceRacer x in race.Racers)
                if (!x.Left && x.Account != null && x.Account.Session != null) list.Add(x.Account);
            return list;
        }

        /// <summary>The other human racers' Account entities appear on this client (as entering one space does): only their name and dbid,
        /// so no property callback of the client's own account fires for them.</summary>
        void ShowRaceEntities(RoomRecord room, AccountRecord client)
        {
            RaceRecord race = room.Race;
            HashSet<int> shown;
            if (!race.Shown.TryGetValue(client.Dbid, out shown)) race.Shown[client.Dbid] = shown = new HashSet<int>();
            foreach (RaceRacer x in race.Racers)
            {
                if (x.Left || x.Account == null || x.Account == client || shown.Contains(x.Account.EntityId)) continue;
                shown.Add(x.Account.EntityId);
                client.Session.Connection.Send(new ServerMessage
                {
                    Kind = MessageKind.CreateEntity,
                    EntityId = x.Account.EntityId,
                    ClassName = "Account",
                    Properties = new Dictionary<string, object> { { "name", x.Account.Name }, { "dbid", x.Account.Dbid } },
                });
                client.Session.Connection.Send(new ServerMessage { Kind = MessageKind.EnterWorld, EntityId = x.Account.EntityId });
            }
        }

        /// <summary>The other racers' entities leave this client.</summary>
        void HideRaceEntities(RoomRecord room, AccountRecord client)
        {
            RaceRecord race = room.Race;
            HashSet<int> shown;
            if (race == null || !race.Shown.TryGetValue(client.Dbid, out shown)) return;
            race.Shown.Remove(client.Dbid);
            if (client.Session == null) return;
            foreach (int id in shown) client.Session.Connection.Send(new ServerMessage { Kind = MessageKind.DestroyEntity, EntityId = id });
        }

        /// <summary>This racer's entity leaves the other clients.</summary>
        void HideFromOthers(RoomRecord room, AccountRecord leaver)
        {
            RaceRecord race = room.Race;
            if (race == null) return;
            foreach (KeyValuePair<long, HashSet<int>> p in race.Shown)
            {
                if (!p.Value.Remove(leaver.EntityId)) continue;
                AccountRecord c = FindByDbid(p.Key);
                if (c != null && c.Session != null) c.Session.Connection.Send(new ServerMessage { Kind = MessageKind.DestroyEntity, EntityId = leaver.EntityId });
            }
        }

        void RelayRoomEvent(RaceRecord race, AccountRecord on, int eventID, int botID, string param, int onlyID)
        {
            foreach (AccountRecord c in RaceClients(race)) c.Session.CallOn(on.EntityId, "onTriggerRoomEvent", eventID, botID, param, onlyID);
        }

        /// <summary>The sender's race, when it is racing in one (loading or racing); null otherwise.</summary>
        RaceRecord RaceOf(AccountRecord r, out RoomRecord room)
        {
            room = r.Room;
            if (room == null || !room.InRace) return null;
            RaceRacer me = room.Race.Find(r.Dbid);
            return me == null || me.Left ? null : room.Race;
        }

        /// <summary>May the sender speak for that racer: its own, or a robot when it is the race master.</summary>
        static bool Speaks(RaceRecord race, AccountRecord sender, RaceRacer racer)
        {
            if (racer == null || racer.Left) return false;
            return racer.IsRobot ? race.MasterDbid == sender.Dbid : racer.Account == sender;
        }

        // ---- requests ------------------------------------------------------------------------------------

        [Request("reqTriggerEvent", Cell = true)]
        void ReqTriggerEvent(Session s, Args a)
        {
            AccountRecord r = s.Account;
            int eventID = a.Int(0), botID = a.Int(1);
            string param = a.Str(3);
            if (a.Has(4)) r.TripMs = Math.Max(0f, a.Float(4));
            RoomRecord room;
            RaceRecord race = RaceOf(r, out room);
            if (race == null)
            {
                Debug.Log("[server] " + r + ": reqTriggerEvent " + eventID + " outside a race: ignored");
                return;
            }
            if (botID < 0 && !Speaks(race, r, race.Find(botID)))
            {
                Debug.Log("[server] " + r + ": reqTriggerEvent " + eventID + " for robot " + botID + ", which it does not drive: ignored");
                return;
            }
            RelayEvent(race, r, eventID, botID, param);
        }

        /// <summary>onTriggerEvent on the sender's entity to the racers' clients (a jump not back to its sender).</summary>
        void RelayEvent(RaceRecord race, AccountRecord r, int eventID, int botID, string param)
        {
            bool back = eventID != EventJump && eventID != EventJumpFinish;
            foreach (AccountRecord c in RaceClients(race))
            {
                if (c == r && !back) continue;
                float lag = r.TripMs / 2f + c.TripMs / 2f;
                c.Session.CallOn(r.EntityId, "onTriggerEvent", eventID, botID, param, lag);
            }
        }

        /// <summary>Hook for tests and the host: a racer without a client (a seeded online member) sends reqTriggerEvent(eventID,
        /// its dbid, 0, param) as a client would (1 jump "1"|"2", 3 skill "id", 4 pet ""), relayed like any racer's. False when it
        /// is unknown, has a client or is in no race.</summary>
        public static bool RaceEventFrom(string account, int eventID, string param)
        {
            GameServer server = Current;
            AccountRecord r = server.Find(account);
            if (r == null || r.Session != null) return false;
            RoomRecord room;
            RaceRecord race = server.RaceOf(r, out room);
            if (race == null) return false;
            server.RelayEvent(race, r, eventID, (int)r.Dbid, param);
            return true;
        }

        [Request("reqTriggerRoomEvent")]
        void ReqTriggerRoomEvent(Session s, Args a)
        {
            AccountRecord r = s.Account;
            int eventID = a.Int(0), botID = a.Int(1);
            string param = a.Str(3);
            int onlyID = a.Has(4) ? a.Int(4) : -1;
            RoomRecord room;
            RaceRecord race = RaceOf(r, out room);
            if (race == null)
            {
                Debug.Log("[server] " + r + ": reqTriggerRoomEvent " + eventID + " outside a race: ignored");
                return;
            }
            switch (eventID)
            {
                case EventReady:
                    OnReady(room, r, botID, param, onlyID);
                    break;
                case EventReadyFinish:
                    OnReadyFinish(room, r, botID, param, onlyID);
                    break;
                case EventRunFinish:
                    OnRunFinish(room, r, param, onlyID);
                    break;
                default:
                    if (botID < 0 && !Speaks(race, r, race.Find(botID)))
                    {
                        Debug.Log("[server] " + r + ": room event " + eventID + " for robot " + botID + ", which it does not drive: ignored");
                        return;
                    }
                    RelayRoomEvent(race, r, eventID, botID, param, onlyID);
                    break;
            }
        }

        // ---- loading and the start ---------------------------------------------------------------------

        /// <summary>A match was made: the race waits for its racers (members driven by nobody load by themselves).</summary>
        void RaceMatched(RoomRecord room)
        {
            RaceRecord race = room.Race;
            Dictionary<string, object> d = RoomSection("race");
            After(NumOf(d, "drivenLoadSeconds", 2), () =>
            {
                if (room.Race != race || room.State != RoomState.Loading) return;
                foreach (RaceRacer x in race.Active)
                {
                    if (x.IsRobot || x.Ready || x.Account.Session != null) continue;
                    x.Ready = true;
                    Debug.Log("[server] " + room + ": " + x.Account + " (driven by nobody) is loaded");
                    RelayRoomEvent(race, x.Account, EventReady, -1, x.Plot + "," + x.Dbid, -1);
                }
                CheckLoaded(room);
            });
            double timeout = NumOf(d, "loadTimeoutSeconds", 60);
            // Who has not loaded by then is not coming; who loaded but has not placed everyone by a second time is stuck.
            After(timeout, () =>
            {
                DropLateRacers(room, race, x => !x.Ready, "did not load in time");
                After(timeout, () => DropLateRacers(room, race, x => !x.ReadyFinish, "did not place every racer in time"));
            });
        }

        /// <summary>The late racers of a race still loading leave it (a late robot is one its master did not place).</summary>
        void DropLateRacers(RoomRecord room, RaceRecord race, Predicate<RaceRacer> late, string why)
        {
            if (room.Race != race || room.State != RoomState.Loading || !m_Rooms.Contains(room)) return;
            foreach (RaceRacer x in race.Active.FindAll(y => !y.IsRobot && y.Account.Session != null && late(y)))
            {
                if (room.Race != race || room.State != RoomState.Loading || !m_Rooms.Contains(room)) return;
                Debug.Log("[server] " + room + ": " + x.Account + " " + why);
                RacerLeaves(room, x.Account);
            }
            if (room.Race != race || room.State != RoomState.Loading || !m_Rooms.Contains(room)) return;
            List<long> robots = new List<long>();
            foreach (RaceRacer x in race.Active)
                if (x.IsRobot && late(x))
                {
                    x.Left = true;
                    robots.Add(x.Dbid);
                }
            if (robots.Count > 0)
            {
                Debug.Log("[server] " + room + ": robots " + string.Join(",", robots) + " " + why);
                TellLeft(race, robots);
            }
            CheckLoaded(room);
        }

        void OnReady(RoomRecord room, AccountRecord r, int botID, string param, int onlyID)
        {
            RaceRecord race = room.Race;
            string[] p = param.Split(',');
            long dbid;
            int plot;
            if (p.Length < 2 || !int.TryParse(p[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out plot)
                || !long.TryParse(p[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out dbid))
            {
                Debug.LogWarning("[server] " + r + ": Ready \"" + param + "\" is not \"plot,dbid\": ignored");
                return;
            }
            RaceRacer racer = race.Find(dbid);
            if (!Speaks(race, r, racer))
            {
                Debug.Log("[server] " + r + ": Ready for " + dbid + ", which it does not speak for: ignored");
                return;
            }
            if (plot != racer.Plot) Debug.LogWarning("[server] " + r + ": Ready places " + dbid + " at plot " + plot + ", its plot is " + racer.Plot);
            racer.Ready = true;
            RelayRoomEvent(race, r, EventReady, botID, param, onlyID);
            CheckLoaded(room);
        }

        void OnReadyFinish(RoomRecord room, AccountRecord r, int botID, string param, int onlyID)
        {
            RaceRecord race = room.Race;
            long dbid;
            if (!long.TryParse(param.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out dbid))
            {
                Debug.LogWarning("[server] " + r + ": ReadyFinish \"" + param + "\" is not a dbid: ignored");
                return;
            }
            RaceRacer racer = race.Find(dbid);
            if (!Speaks(race, r, racer))
            {
                Debug.Log("[server] " + r + ": ReadyFinish for " + dbid + ", which it does not speak for: ignored");
                return;
            }
            racer.ReadyFinish = true;
            RelayRoomEvent(race, r, EventReadyFinish, botID, param, onlyID);
            CheckStart(room);
        }

        /// <summary>Every human Ready in: onRoomCallBack(10); everyone placed: the members driven by nobody finish placing; then the start.</summary>
        void CheckLoaded(RoomRecord room)
        {
            RaceRecord race = room.Race;
            if (room.State != RoomState.Loading) return;
            List<RaceRacer> active = race.Active;
            if (!race.LoadedSent && active.TrueForAll(x => x.IsRobot || x.Ready))
            {
                race.LoadedSent = true;
                Debug.Log("[server] " + room + ": every racer has loaded");
                foreach (AccountRecord c in RaceClients(race)) c.Session.Call("onRoomCallBack", 10, "");
            }
            if (active.TrueForAll(x => x.Ready))
            {
                foreach (RaceRacer x in active)
                {
                    if (x.IsRobot || x.ReadyFinish || x.Account.Session != null) continue;
                    x.ReadyFinish = true;
                    RelayRoomEvent(race, x.Account, EventReadyFinish, -1, x.Dbid.ToString(CultureInfo.InvariantCulture), -1);
                }
            }
            CheckStart(room);
        }

        void CheckStart(RoomRecord room)
        {
            RaceRecord race = room.Race;
            if (room.State != RoomState.Loading || !race.Active.TrueForAll(x => x.ReadyFinish)) return;
            room.State = RoomState.Racing;
            race.StartedAt = RoomNow;
            Debug.Log("[server] " + room + ": the race starts");
            After(NumOf(RoomSection("race"), "raceTimeoutSeconds", 300), () =>
            {
                if (room.Race == race && room.State == RoomState.Racing)
                {
                    Debug.Log("[server] " + room + ": the race takes too long");
                    FinishRace(room);
                }
            });
        }

        // ---- the finish ----------------------------------------------------------------------------------

        void OnRunFinish(RoomRecord room, AccountRecord r, string param, int onlyID)
        {
            RaceRecord race = room.Race;
            string[] p = param.Split(',');
            long dbid;
            if (p.Length < 4 || !long.TryParse(p[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out dbid))
            {
                Debug.LogWarning("[server] " + r + ": RUNFINISH \"" + param + "\" is not \"dbid,pos,vel,time\": ignored");
                return;
            }
            RaceRacer racer = race.Find(dbid);
            if (!Speaks(race, r, racer) || racer.Finished)
            {
                Debug.Log("[server] " + r + ": RUNFINISH for " + dbid + (racer != null && racer.Finished ? ", which finished already" : ", which it does not speak for") + ": ignored");
                return;
            }
            float time;
            if (!float.TryParse(p[3], NumberStyles.Float, CultureInfo.InvariantCulture, out time) || time <= 0)
                time = (float)Math.Max(0.01, RoomNow - race.StartedAt);
            racer.Finished = true;
            racer.FinishTime = time;
            racer.Rank = ++race.FinishedCount;
            int winCount = 0;
            if (racer.Account != null)
            {
                if (racer.Rank == 1)
                {
                    racer.Account.PvpWins++;
                    racer.Account.PvpWinStreak++;
                }
                else racer.Account.PvpWinStreak = 0;
                winCount = racer.Account.PvpWinStreak;
            }
            Debug.Log("[server] " + room + ": " + racer.Name + " (" + dbid + ") finishes " + racer.Rank + " in " + time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
            string finish = dbid + "," + p[1] + "," + p[2] + "," + time.ToString("R", CultureInfo.InvariantCulture) + "," + racer.Rank + "," + winCount;
            RelayRoomEvent(race, racer.Account ?? r, EventGameFinish, (int)dbid, finish, onlyID);
            if (race.Active.TrueForAll(x => x.Finished))
            {
                FinishRace(room);
                return;
            }
            if (racer.Rank == 1)
            {
                After(NumOf(RoomSection("race"), "finishWaitSeconds", 10), () =>
                {
                    if (room.Race == race && (room.State == RoomState.Racing || room.State == RoomState.Loading)) FinishRace(room);
                });
            }
        }

        /// <summary>The results: ranks, rewards applied, onRoomCallBack(14) to the racers; the room is over.</summary>
        void FinishRace(RoomRecord room)
        {
            RaceRecord race = room.Race;
            List<RaceRacer> order = race.Active.FindAll(x => x.Finished);
            order.Sort((x, y) => x.Rank.CompareTo(y.Rank));
            List<RaceRacer> unfinished = race.Active.FindAll(x => !x.Finished);
            unfinished.Sort((x, y) => x.Plot.CompareTo(y.Plot));
            order.AddRange(unfinished);

            room.State = RoomState.Over;
            room.Version++;

            // The field's points now (a human's may have changed since the match).
            List<int> points = order.ConvertAll(x => x.Account != null ? x.Account.Int("pvpCredit") : x.Point);
            List<string> dbids = new List<string>();
            List<string> rewards = new List<string>();
            for (int i = 0; i < order.Count; i++)
            {
                dbids.Add(order[i].Dbid.ToString(CultureInfo.InvariantCulture));
                rewards.Add(Reward(room, order[i], i, points));
            }
            string results = string.Join(",", dbids) + ";" + string.Join(";", rewards);
            Debug.Log("[server] " + room + ": results " + results);
            foreach (AccountRecord c in RaceClients(race)) c.Session.Call("onRoomCallBack", 14, results);
            foreach (RaceRacer x in order)
                if (x.Account != null) TellFriendsStatus(x.Account);
        }

        /// <summary>The reward text of the racer at that place of the results, applied to its account.</summary>
        string Reward(RoomRecord room, RaceRacer racer, int index, List<int> points)
        {
            int rank = index + 1;
            bool arena = room.Kind == RoomKind.Arena;
            Dictionary<string, object> rules = RoomSection(arena ? "arena" : "friendRoom");
            string group = "";
            if (racer.Finished)
            {
                string all = "";
                if (arena)
                {
                    Dictionary<string, object> game = FindPvpGame(room.GameId);
                    if (game != null) all = Convert.ToString(game["sAwardValues"], CultureInfo.InvariantCulture);
                }
                else all = StrOf(rules, "awards", "");
                string[] groups = all.Split(';');
                if (index < groups.Length) group = groups[index];
            }
            List<KeyValuePair<int, int>> awards = new List<KeyValuePair<int, int>>();
            List<string> parts = new List<string>();
            Dictionary<string, object> keys = DictOf(m_RoomData, "awardKeys");
            foreach (string text in group.Split(','))
            {
                KeyValuePair<int, int> award;
                if (text.Trim() == "" || !TryAwardPair(text.Trim(), out award)) continue;
                int key = IntOf(keys, award.Key.ToString(CultureInfo.InvariantCulture), 0);
                if (key <= 0)
                {
                    Debug.Log("[server] race reward " + text + ": the results have no key for award type " + award.Key + ": left out");
                    continue;
                }
                awards.Add(award);
                parts.Add(key + ":" + award.Value);
            }
            int exp = racer.Finished ? ByRank(IntsOf(rules, "exp"), index) : IntOf(rules, "unfinishedExp", 0);
            parts.Add(ResultExp + ":" + exp);
            int cups = 0, change = 0, before = points[index];
            if (arena)
            {
                cups = racer.Finished ? ByRank(IntsOf(rules, "cups"), index) : 0;
                parts.Add(ResultCups + ":" + cups);
                change = CreditChange(points, index, NumOf(rules, "creditK", 32));
            }
            string reward = string.Join(",", parts);
            if (arena) reward += "&" + before + "," + change;

            AccountRecord r = racer.Account;
            if (r != null)
            {
                AddCounter(r, "exp", exp);
                if (arena)
                {
                    AddCounter(r, "cupNum", cups);
                    SetProperty(r, "pvpCredit", Math.Max(0, before + change));
                    if (racer.Finished && rank == 1 && r.Session != null) CountActivityProgress(r.Session, ActivityFirstInPvp, 1);
                }
                GrantServerAwards(r, awards, "a PVP race");
                if (r.Session == null)
                {
                    // Its client would add these itself (PVPEndStat.StatData); it has none.
                    Dictionary<string, object> clientGrants = DictOf(m_RoomData, "clientGrants");
                    foreach (KeyValuePair<int, int> award in awards)
                    {
                        string property = StrOf(clientGrants, award.Key.ToString(CultureInfo.InvariantCulture), null);
                        if (property != null && AccountRecord.TypeOf(property) == typeof(Int32)) AddCounter(r, property, award.Value);
                    }
                }
                if (!racer.Finished) r.PvpWinStreak = 0;
            }
            return reward;
        }

        /// <summary>The ladder change of the racer at that place: factor × (its score − its expected score), the score falling evenly from
        /// 1 (first) to 0 (last), the expected score the mean Elo chance against each other racer's points.</summary>
        static int CreditChange(List<int> points, int index, double k)
        {
            int n = points.Count;
            if (n < 2) return 0;
            double expected = 0;
            for (int j = 0; j < n; j++)
                if (j != index) expected += 1.0 / (1.0 + Math.Pow(10, (points[j] - points[index]) / 400.0));
            expected /= n - 1;
            double actual = (double)(n - 1 - index) / (n - 1);
            return (int)Math.Round(k * (actual - expected), MidpointRounding.AwayFromZero);
        }

        // ---- leaving -------------------------------------------------------------------------------------

        void TellLeft(RaceRecord race, List<long> dbids)
        {
            string param = string.Join(",", dbids.ConvertAll(x => x.ToString(CultureInfo.InvariantCulture)));
            foreach (AccountRecord c in RaceClients(race)) c.Session.Call("onRoomCallBack", 15, param);
        }

        /// <summary>A racer leaves a race before its results (with the robots, when it drove them).</summary>
        void RacerLeaves(RoomRecord room, AccountRecord r)
        {
            RaceRecord race = room.Race;
            RaceRacer racer = race.Find(r.Dbid);
            List<long> gone = new List<long> { r.Dbid };
            if (racer != null) racer.Left = true;
            if (race.MasterDbid == r.Dbid)
            {
                foreach (RaceRacer x in race.Racers)
                    if (x.IsRobot && !x.Left)
                    {
                        x.Left = true;
                        gone.Add(x.Dbid);
                    }
            }
            r.PvpWinStreak = 0;
            HideRaceEntities(room, r);
            HideFromOthers(room, r);
            RemoveMember(room, r);
            Debug.Log("[server] " + r + " leaves the race of " + room);
            TellLeft(race, gone);
            if (r.Session != null) TellFriendsStatus(r);
            if (RaceClients(race).Count == 0)
            {
                CloseRoom(room);
                return;
            }
            if (room.State == RoomState.Loading) CheckLoaded(room);
            else if (room.State == RoomState.Racing && race.FinishedCount > 0 && race.Active.TrueForAll(x => x.Finished)) FinishRace(room);
        }
    }
}
