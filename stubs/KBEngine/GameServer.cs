// Stand-in for the game's KBEngine server (plain, in-process): answers the client's requests with the
// calls the client expects, computed from the client's own shipped tables, and runs typed server lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace KBEngine
{
    public class GameServer
    {
        // Setting.
        public static int MatchSeconds = 120;
        private const int StartGold = 500;
        // Seconds from the match result to the space's entities entering; their placement follows.
        private const float EnterDelay = 1f;

        private const int MonsterTeam = 1, CarTeam = 0;
        private static readonly float[][] MonsterSlots = { new[] { -20f, -18f, 0f }, new[] { 0f, -18f, 0f } };
        private static readonly float[][] CarSlots = { new[] { 20f, 4f, 0f }, new[] { -20f, 4f, 0f }, new[] { 0f, 4f, 0f }, new[] { 10f, 0f, 0f } };
        private static readonly Dictionary<string, GameServer> servers = new Dictionary<string, GameServer>();
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal class Session
        {
            public GameServer server;
            public KBEngineApp app;
            public Account account;
            public bool closed;

            public void Post(Action message)
            {
                if (!closed)
                {
                    app.post(message);
                }
            }
        }

        internal class Account
        {
            public string Password;
            public SEntity Avatar;
            public Session Session;
            public bool NextMonster = true;
            public List<int> Owned = new List<int>();
        }

        internal class SEntity
        {
            public int Id;
            public string ClassName;
            public Dictionary<string, object> Props = new Dictionary<string, object>();
            public Vector3 Pos, Dir;
            public int Team;
            public Account Account;
            public Match Match;

            public int Get(string name)
            {
                object v;
                return Props.TryGetValue(name, out v) ? System.Convert.ToInt32(v) : 0;
            }
        }

        internal class Match
        {
            public SEntity Human;
            public List<SEntity> Entities = new List<SEntity>();
            public SortedDictionary<int, List<int>> Standing = new SortedDictionary<int, List<int>>();
            public int Total, Fallen, TimeLeft;
            public bool Over, ClockStopped, Placed;
        }

        private readonly Dictionary<int, Dictionary<string, string>> _players = new Dictionary<int, Dictionary<string, string>>();
        private readonly List<int> _playerOrder = new List<int>();
        private readonly List<Dictionary<string, string>> _mapRows;
        private readonly Dictionary<int, int> _entityScore = new Dictionary<int, int>();
        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
        private readonly List<Match> _matches = new List<Match>();
        private readonly List<KeyValuePair<float, Action>> _timers = new List<KeyValuePair<float, Action>>();
        private Session _current;
        private float _now;
        private int _nextId = 1;

        public GameServer(string ip, int port)
        {
            foreach (var row in ReadCsv("PlayerData"))
            {
                int id = I(row, "modelId");
                _players[id] = row;
                _playerOrder.Add(id);
            }
            _mapRows = ReadCsv("MapData");
            foreach (var row in ReadCsv("EntityData"))
            {
                _entityScore[I(row, "ModelId")] = I(row, "score");
            }
            servers[ip + ":" + port] = this;
        }

        internal static GameServer Find(string ip, int port)
        {
            GameServer s;
            return servers.TryGetValue(ip + ":" + port, out s) ? s : null;
        }

        internal static void TickAll(float dt)
        {
            foreach (var s in servers.Values.ToArray())
            {
                s.Tick(dt);
            }
        }

        private void Tick(float dt)
        {
            _now += dt;
            foreach (var t in _timers.Where(t => t.Key <= _now).ToArray())
            {
                _timers.Remove(t);
                t.Value();
            }
        }

        private void After(float seconds, Action action)
        {
            _timers.Add(new KeyValuePair<float, Action>(_now + seconds, action));
        }

        #region requests

        internal void Login(KBEngineApp app, string name, string password)
        {
            app.post(() => Event.fireOut("onConnectionState", true));
            Account acc;
            if (!_accounts.TryGetValue(name, out acc))
            {
                acc = new Account { Password = password };
                acc.Avatar = NewEntity("Avatar", CarTeam, acc);
                acc.Avatar.Props["playerName"] = name;
                acc.Avatar.Props["Gold"] = StartGold;
                acc.Owned.AddRange(_playerOrder.Where(id => I(_players[id], "price") == 0));
                _accounts[name] = acc;
            }
            else if (acc.Password != password)
            {
                app.post(() => Event.fireOut("onLoginFailed", (UInt16)4));
                return;
            }
            // Every login replaces the account's previous session (and the client's previous connection).
            if (acc.Session != null)
            {
                acc.Session.closed = true;
            }
            if (app.session != null)
            {
                app.session.closed = true;
            }
            var s = new Session { server = this, app = app, account = acc };
            acc.Session = app.session = _current = s;
            SEntity av = acc.Avatar;
            var props = Snapshot(av);
            s.Post(() => Event.fireOut("onLoginBaseapp"));
            s.Post(() => app.onLoggedIn(av.Id, av.ClassName, props));
            s.Post(() => Event.fireOut("onLoginSuccessfully"));
            Call(s, av.Id, "onReqAvatarList", new List<int>(acc.Owned));
            if (av.Match != null && !av.Match.Over)
            {
                Call(s, av.Id, "onReconnect");
            }
        }

        internal void OnCall(Session s, int entityId, string method, object[] args)
        {
            SEntity av = s.account.Avatar;
            switch (method)
            {
                case "reqMatch":
                    ReqMatch(s, (string)args[0], (int)args[1], (int)args[2]);
                    break;
                case "BuyAvatar":
                    Buy(s, (int)args[0]);
                    break;
                case "reqCheckCollision":
                    CheckCollision(av.Match, (int)args[0], (int)args[1], (int)args[2]);
                    break;
                case "reqAccelerate":
                    if (av.Match != null && !av.Match.Over)
                    {
                        Call(s, entityId, "OnAccelerate");
                        Accelerate(av);
                    }
                    break;
                case "onBackToMain":
                    LeaveMatch(av);
                    break;
                case "finishRating":
                case "newPlayerReward":
                    SetProp(av, "Gold", av.Get("Gold") + (method == "finishRating" ? 100 : 30));
                    break;
                default:
                    Debug.LogWarning("GameServer: unknown request " + method);
                    break;
            }
        }

        // The boost: the model's acceleration is added to the speed for its accelerateContinueTime seconds.
        private void Accelerate(SEntity av)
        {
            var row = _players[av.Get("modelId")];
            int speed = av.Get("Speed");
            SetProp(av, "Speed", speed + I(row, "acceleration"));
            After(I(row, "accelerateContinueTime"), () => SetProp(av, "Speed", speed));
        }

        private void Buy(Session s, int modelId)
        {
            Account acc = s.account;
            int gold = acc.Avatar.Get("Gold");
            int result;
            if (!_players.ContainsKey(modelId))
            {
                result = 2;
            }
            else if (acc.Owned.Contains(modelId))
            {
                result = 1;
            }
            else
            {
                int price = I(_players[modelId], "price");
                result = price < 0 || gold < price ? 3 : 0;
                if (result == 0)
                {
                    acc.Owned.Add(modelId);
                    SetProp(acc.Avatar, "Gold", gold - price);
                }
            }
            Call(s, acc.Avatar.Id, "onBuyAvatar", result, new List<int>(acc.Owned));
        }

        private void ReqMatch(Session s, string name, int carModelId, int monsterModelId)
        {
            Account acc = s.account;
            SEntity av = acc.Avatar;
            if (av.Match != null && !av.Match.Over)
            {
                // Back into the running match: the avatar (current values) and the standing buildings.
                Match running = av.Match;
                var snap = Snapshot(av);
                s.Post(() => s.app.applyProps(av.Id, snap));
                Call(s, av.Id, "reEnterWorld", StandingCopy(running));
                ScheduleEnter(running);
                return;
            }
            LeaveMatch(av);
            int team = acc.NextMonster ? MonsterTeam : CarTeam;
            int model = team == MonsterTeam ? monsterModelId : carModelId;
            if (!acc.Owned.Contains(model))
            {
                Call(s, av.Id, "matchFail");
                return;
            }
            acc.NextMonster = !acc.NextMonster;
            av.Props["playerName"] = name;

            var m = new Match { Human = av, TimeLeft = MatchSeconds };
            foreach (var map in _mapRows.GroupBy(row => I(row, "mapId")))
            {
                m.Standing[map.Key] = map.Select(row => I(row, "buildingId")).OrderBy(id => id).ToList();
            }
            m.Total = _mapRows.Count;
            int robot = 0;
            foreach (int t in new[] { MonsterTeam, CarTeam })
            {
                float[][] slots = t == MonsterTeam ? MonsterSlots : CarSlots;
                List<int> models = _playerOrder.Where(id => I(_players[id], "teamType") == t).ToList();
                for (int i = 0; i < slots.Length; i++)
                {
                    SEntity e;
                    if (i == 0 && t == team)
                    {
                        e = av;
                        e.Team = t;
                        e.Props["modelId"] = model;
                    }
                    else
                    {
                        e = NewEntity("Avatar", t, null);
                        e.Props["playerName"] = "Robot " + (++robot);
                        e.Props["isRobot"] = true;
                        e.Props["modelId"] = models[i % models.Count];
                    }
                    var row = _players[e.Get("modelId")];
                    e.Props["Hp"] = I(row, "hp");
                    e.Props["Speed"] = I(row, "speed");
                    e.Props["Score"] = 0;
                    e.Props["isAlive"] = true;
                    e.Pos = new Vector3(slots[i][0], 0, slots[i][1]);
                    e.Dir = new Vector3(0, slots[i][2], 0);
                    e.Match = m;
                    m.Entities.Add(e);
                }
            }
            SEntity center = NewEntity("Building", 0, null);
            center.Props["modelId"] = 0;
            center.Match = m;
            m.Entities.Add(center);
            _matches.Add(m);

            Call(s, av.Id, "matchResult", 0, StandingCopy(m));
            ScheduleEnter(m);
            After(EnterDelay + 1f, () => ClockTick(m));
        }

        private void ScheduleEnter(Match m)
        {
            Session s = m.Human.Account.Session;
            Func<bool> valid = () => !s.closed && m.Human != null && m.Human.Account.Session == s;
            After(EnterDelay, () =>
            {
                if (!valid())
                {
                    return;
                }
                foreach (var e in m.Entities)
                {
                    var snap = Snapshot(e);
                    s.Post(() => s.app.enterWorld(e.Id, e.ClassName, snap));
                }
            });
            After(EnterDelay + 0.5f, () =>
            {
                if (!valid())
                {
                    return;
                }
                foreach (var e in m.Entities)
                {
                    Vector3 pos = e.Pos, dir = e.Dir;
                    s.Post(() => s.app.setPose(e.Id, pos, dir, true));
                }
                m.Placed = true;
                Call(s, m.Human.Id, "notifyRoomMaster");
                RefreshRank(m);
            });
        }

        private void ClockTick(Match m)
        {
            if (m.Over || m.ClockStopped)
            {
                return;
            }
            Session s = HumanSession(m);
            Call(s, m.Human.Id, "setGameTime", (Int16)m.TimeLeft);
            var monsters = m.Entities.Where(e => e.ClassName == "Avatar" && e.Team == MonsterTeam).ToList();
            monsters.ForEach(Sync);
            Call(s, m.Human.Id, "broadcastMonsterPos", monsters.Select(e => e.Get("modelId")).ToList(),
                 monsters.Select(e => e.Pos.x).ToList(), monsters.Select(e => e.Pos.z).ToList());
            if (m.TimeLeft <= 0)
            {
                GameOver(m, CarTeam);
                return;
            }
            m.TimeLeft--;
            After(1f, () => ClockTick(m));
        }

        private void CheckCollision(Match m, int hitterId, int mapId, int buildingId)
        {
            List<int> ids;
            if (m == null || m.Over || !m.Standing.TryGetValue(mapId, out ids) || !ids.Remove(buildingId))
            {
                return;
            }
            m.Fallen++;
            Call(HumanSession(m), m.Human.Id, "BuildingDestroyByServer", mapId, buildingId, m.Fallen * 100 / m.Total);
            SEntity hitter = m.Entities.FirstOrDefault(e => e.Id == hitterId && e.ClassName == "Avatar");
            if (hitter != null)
            {
                var row = _mapRows.First(r => I(r, "mapId") == mapId && I(r, "buildingId") == buildingId);
                int score;
                _entityScore.TryGetValue(I(row, "modelId"), out score);
                SetProp(hitter, "Score", hitter.Get("Score") + score);
                RefreshRank(m);
            }
            if (m.Fallen == m.Total)
            {
                GameOver(m, MonsterTeam);
            }
        }

        private void GameOver(Match m, int winner)
        {
            m.Over = true;
            SEntity h = m.Human;
            Session s = HumanSession(m);
            int gold = (h.Team == winner ? 50 : 20) + h.Get("Score") / 10;
            Call(s, h.Id, "onGameOver", winner, gold, Ranked(m, MonsterTeam), Ranked(m, CarTeam));
            Call(s, h.Id, "notifyGameOver", winner);
            SetProp(h, "Gold", h.Get("Gold") + gold);
        }

        private void RefreshRank(Match m)
        {
            Call(HumanSession(m), m.Human.Id, "refreshRankInfo", Ranked(m, -1));
        }

        // The ids of a team's players (-1: all players), best score first.
        private static List<int> Ranked(Match m, int team)
        {
            return m.Entities.Where(e => e.ClassName == "Avatar" && (team < 0 || e.Team == team))
                .OrderByDescending(e => e.Get("Score")).Select(e => e.Id).ToList();
        }

        private void LeaveMatch(SEntity av)
        {
            Match m = av.Match;
            if (m == null)
            {
                return;
            }
            Session s = av.Account.Session;
            foreach (var e in m.Entities)
            {
                int id = e.Id;
                if (s != null)
                {
                    s.Post(() => s.app.leaveWorld(id));
                }
                e.Match = null;
            }
            m.Over = true;
            m.Human = null;
            _matches.Remove(m);
        }

        #endregion

        #region helpers

        private SEntity NewEntity(string className, int team, Account acc)
        {
            return new SEntity { Id = _nextId++, ClassName = className, Team = team, Account = acc };
        }

        private static Session HumanSession(Match m)
        {
            return m.Human != null ? m.Human.Account.Session : null;
        }

        // The client's own player writes its pose into its entity; that is what the server reads.
        private void Sync(SEntity e)
        {
            Session s = e.Account != null ? e.Account.Session : null;
            if (s == null || s.closed || e.Match == null || !e.Match.Placed)
            {
                return;
            }
            Entity c = s.app.player();
            if (c != null && c.id == e.Id && c.inWorld)
            {
                e.Pos = c.position;
                e.Dir = c.direction;
            }
        }

        private static Dictionary<string, object> Snapshot(SEntity e)
        {
            var props = new Dictionary<string, object>(e.Props);
            props["position"] = e.Pos;
            props["direction"] = e.Dir;
            return props;
        }

        private static Dictionary<int, List<int>> StandingCopy(Match m)
        {
            return m.Standing.ToDictionary(p => p.Key, p => new List<int>(p.Value));
        }

        private static void Call(Session s, int entityId, string method, params object[] args)
        {
            if (s != null)
            {
                s.Post(() => s.app.callMethod(entityId, method, args));
            }
        }

        private void SetProp(SEntity e, string name, object value)
        {
            e.Props[name] = value;
            var sessions = new[] { e.Account != null ? e.Account.Session : null, e.Match != null ? HumanSession(e.Match) : null };
            foreach (var s in sessions.Where(x => x != null).Distinct())
            {
                s.Post(() => s.app.setProperty(e.Id, name, value));
            }
        }

        private static int I(Dictionary<string, string> row, string key)
        {
            string v;
            return row.TryGetValue(key, out v) && v.Length > 0 ? (int)float.Parse(v, Inv) : 0;
        }

        private static List<Dictionary<string, string>> ReadCsv(string table)
        {
            var rows = new List<Dictionary<string, string>>();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", table + ".csv");
            if (!File.Exists(path))
            {
                Debug.LogError("GameServer: missing table " + path);
                return rows;
            }
            string[] lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray();
            string[] header = lines[0].Split(',');
            foreach (string line in lines.Skip(1))
            {
                string[] cells = line.Split(',');
                var row = new Dictionary<string, string>();
                for (int i = 0; i < header.Length && i < cells.Length; i++)
                {
                    row[header[i].Trim()] = cells[i].Trim();
                }
                rows.Add(row);
            }
            return rows;
        }

        #endregion

        #region typed lines

        // Runs one typed server line and returns a short reply.
        public string Command(string line)
        {
            List<string> t = PrefabLoader.Tokenize(line);
            if (t.Count == 0)
            {
                return "";
            }
            Session s = _current != null && !_current.closed ? _current : null;
            t[0] = t[0].ToLowerInvariant();
            switch (t[0])
            {
                case "help":
                    return "call <entityId|player> <method> <args...> | set <entityId|player> <prop> <value> | leave <entityId> | kick | drop | stopclock | list | help\n"
                         + "args: numbers, \"strings\", a Vector3 as three numbers, lists as 1,2,3 ([] empty), maps as 1:1,2;2:3";
                case "list":
                    return List();
                case "stopclock":
                    _matches.ForEach(m => m.ClockStopped = true);
                    return "clock stopped";
                case "leave":
                    int leaving = 0;
                    SEntity gone = t.Count > 1 && int.TryParse(t[1], out leaving)
                        ? _matches.SelectMany(m => m.Entities).FirstOrDefault(x => x.Id == leaving) : null;
                    if (gone == null)
                    {
                        return "no entity " + (t.Count > 1 ? t[1] : "") + " in a match";
                    }
                    Session hs = HumanSession(gone.Match);
                    gone.Match.Entities.Remove(gone);
                    gone.Match = null;
                    if (hs != null)
                    {
                        hs.Post(() => hs.app.leaveWorld(leaving));
                    }
                    return "left";
                case "kick":
                case "drop":
                    if (s == null)
                    {
                        return "no client connected";
                    }
                    s.closed = true;
                    if (t[0] == "drop")
                    {
                        s.app.post(() => Event.fireOut("onDisconnected"));
                        return "dropped";
                    }
                    // The kick message comes first; the connection closes a frame later.
                    s.app.post(() =>
                    {
                        Event.fireOut("onKicked", (UInt16)10);
                        s.app.post(() => Event.fireOut("onDisconnected"));
                    });
                    return "kicked";
                case "call":
                case "set":
                    if (s == null)
                    {
                        return "no client connected";
                    }
                    if (t.Count < 3)
                    {
                        return "usage: " + t[0] + " <entityId|player> <name> <args...>";
                    }
                    int id;
                    if (t[1] == "player")
                    {
                        id = s.account.Avatar.Id;
                    }
                    else if (!int.TryParse(t[1], out id))
                    {
                        return "bad entity id " + t[1];
                    }
                    Entity c = s.app.findEntity(id);
                    if (c == null)
                    {
                        return "no entity " + id + " on the client";
                    }
                    try
                    {
                        return t[0] == "call" ? TypedCall(s, c, t[2], t.Skip(3).ToList()) : TypedSet(s, c, t[2], t.Skip(3).ToList());
                    }
                    catch (Exception e)
                    {
                        return "bad arguments: " + e.Message;
                    }
                default:
                    return "unknown command (try help)";
            }
        }

        private string TypedCall(Session s, Entity c, string method, List<string> tokens)
        {
            foreach (var m in c.GetType().GetMethods().Where(x => x.Name == method && !x.IsStatic))
            {
                Type[] types = m.GetParameters().Select(p => p.ParameterType).ToArray();
                if (types.Sum(x => x == typeof(Vector3) ? 3 : 1) != tokens.Count)
                {
                    continue;
                }
                int i = 0;
                object[] args = types.Select(x => ParseArg(x, tokens, ref i)).ToArray();
                int id = c.id;
                s.Post(() => s.app.callMethod(id, method, args));
                return "ok";
            }
            return c.className + " has no method " + method + " taking " + tokens.Count + " values";
        }

        private string TypedSet(Session s, Entity c, string name, List<string> tokens)
        {
            Type type = KBEngineApp.MemberType(c.GetType(), name);
            if (type == null)
            {
                return c.className + " has no property " + name;
            }
            int i = 0;
            object value = ParseArg(type, tokens, ref i);
            SEntity e = AllEntities().FirstOrDefault(x => x.Id == c.id);
            if (e != null && name == "position")
            {
                e.Pos = (Vector3)value;
            }
            else if (e != null && name == "direction")
            {
                e.Dir = (Vector3)value;
            }
            else if (e != null)
            {
                e.Props[name] = value;
            }
            int id = c.id;
            s.Post(() => s.app.setProperty(id, name, value));
            return "ok";
        }

        private static object ParseArg(Type type, List<string> tokens, ref int i)
        {
            if (type == typeof(Vector3))
            {
                var v = new Vector3(float.Parse(tokens[i], Inv), float.Parse(tokens[i + 1], Inv), float.Parse(tokens[i + 2], Inv));
                i += 3;
                return v;
            }
            return ParseValue(type, tokens[i++]);
        }

        // Lists as "1,2,3" ("[]" empty), dictionaries as "key:value;key:value".
        private static object ParseValue(Type type, string text)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type == typeof(bool))
            {
                return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (string part in text.Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    list.Add(ParseValue(type.GetGenericArguments()[0], part.Trim()));
                }
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dic = (System.Collections.IDictionary)Activator.CreateInstance(type);
                Type[] kv = type.GetGenericArguments();
                foreach (string pair in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int colon = pair.IndexOf(':');
                    dic[ParseValue(kv[0], pair.Substring(0, colon))] = ParseValue(kv[1], pair.Substring(colon + 1));
                }
                return dic;
            }
            return System.Convert.ChangeType(text, type, Inv);
        }

        private IEnumerable<SEntity> AllEntities()
        {
            return _accounts.Values.Select(a => a.Avatar).Concat(_matches.SelectMany(m => m.Entities)).Distinct();
        }

        private string List()
        {
            var lines = new List<string>();
            foreach (var e in AllEntities().Where(x => x.Match != null || (x.Account.Session != null && !x.Account.Session.closed)).OrderBy(x => x.Id))
            {
                Sync(e);
                object name;
                e.Props.TryGetValue("playerName", out name);
                lines.Add(string.Format(Inv, "{0} {1} {2} model={3} pos=({4:0.0},{5:0.0},{6:0.0}){7}", e.Id, e.ClassName, name ?? "-",
                                        e.Get("modelId"), e.Pos.x, e.Pos.y, e.Pos.z, e.Get("isRobot") != 0 ? " robot" : ""));
            }
            return lines.Count > 0 ? string.Join("\n", lines) : "no entities";
        }

        #endregion
    }
}
