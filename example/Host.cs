/*
 * Runs the plug-in headlessly from a script of text commands. Boot makes a single Host whose
 * constructor hooks Unity's log event and the BepInEx logger event, builds a player manager,
 * camera and floor, adds the Plugin and runs one frame. Run splits each line, checks its argument
 * count against Needs and hands it to Command, which changes players, input or hooks and then
 * advances Engine.Step by one or more frames of 1/60 s. Output is shared: Run clears it, commands
 * add to it and the log hook appends whatever is logged meanwhile, so a command's result includes
 * the messages its frames produced. Main boots, prints the boot output, then runs each line from a
 * file or standard input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AnimeCrossoverClash;
using InControl;
using Photon.Pun;
using UnboundLib.Cards;
using UnboundLib.GameModes;
using UnityEngine;
using Cards = ModdingUtils.Utils.Cards;

namespace Example
{
    /// <summary>
    /// The example host: does the loader's part (a GameObject gets Plugin) and the game's part
    /// (offline play at 60 frames a second, a floor, players, card picks, hooks) and no more. Each
    /// command line gives back the lines it printed.
    /// </summary>
    public class Host
    {
        /// <summary>The controller button the plug-in reads for each keyboard key.</summary>
        static readonly Dictionary<KeyCode, InputControlType> Pad = new Dictionary<KeyCode, InputControlType>
        {
            { KeyCode.Q, InputControlType.DPadDown }, { KeyCode.E, InputControlType.DPadLeft },
            { KeyCode.R, InputControlType.DPadRight }, { KeyCode.T, InputControlType.DPadUp },
            { KeyCode.F, InputControlType.Action4 }, { KeyCode.G, InputControlType.RightStickButton },
            { KeyCode.C, InputControlType.Back },
        };

        /// <summary>How many arguments each command needs at least.</summary>
        static readonly Dictionary<string, int> Needs = new Dictionary<string, int>
        {
            { "player", 1 }, { "offers", 1 }, { "pick", 2 }, { "press", 2 }, { "hold", 3 }, { "aim", 3 },
            { "move", 3 }, { "fire", 1 }, { "block", 1 }, { "hit", 2 }, { "wait", 1 }, { "hook", 1 },
        };

        /// <summary>A command line the host can't read; anything else thrown comes from the plug-in.</summary>
        class BadCommand : Exception
        {
            /// <summary>
            /// Run catches this type on its own and prints its message as a 'bad command' line;
            /// every other exception is logged as an exception instead.
            /// </summary>
            public BadCommand(string message) : base(message) { }
        }

        /// <summary>
        /// Set once by Boot and never reset, so one process holds one Host and one loaded Plugin.
        /// </summary>
        public static Host Instance { get; private set; }
        /// <summary>
        /// Cleared at the start of each Run and filled both by commands and by the Unity log hook;
        /// what the constructor logs stays here until the first Run, which is how Main prints the
        /// boot messages.
        /// </summary>
        public readonly List<string> Output = new List<string>();
        /// <summary>
        /// Never cleared: every Unity error or exception text and every Error-level plug-in log
        /// line of the session accumulates here.
        /// </summary>
        public readonly List<string> Errors = new List<string>();
        /// <summary>The errors logged while the plug-in loaded.</summary>
        public List<string> BootErrors { get; private set; }
        /// <summary>What the plug-in's BepInEx logger printed (already on the console).</summary>
        public readonly List<string> PluginLog = new List<string>();
        /// <summary>
        /// Players are appended in creation order and never removed, so a player's ID equals its
        /// index in this list when it was added.
        /// </summary>
        readonly PlayerManager manager;
        /// <summary>
        /// How many AudioSource.Played entries Status has already reported; that list only grows,
        /// so skipping this many leaves the new sounds.
        /// </summary>
        int soundsSeen;

        /// <summary>Loads the plug-in once per process, as BepInEx does, and sets the stage.</summary>
        public static Host Boot()
        {
            // A second call returns the first Host, so the log hooks and the Plugin are never
            // added twice.
            if (Instance != null) return Instance;
            // Offline mode is switched on before the constructor adds the Plugin, so Photon needs
            // no server connection when the plug-in first runs.
            PhotonNetwork.OfflineMode = true;
            Instance = new Host();
            return Instance;
        }

        Host()
        {
            // Both hooks are attached before any object exists, so messages from the Plugin's
            // Awake and first frame are captured too.
            Application.logMessageReceived += (text, stack, type) =>
            {
                // Plain logs keep their text; others get their type as a prefix and exceptions
                // their stack trace too, e.g. Debug.LogWarning("x") adds "Warning: x".
                Output.Add(type == LogType.Log ? text : type + ": " + text + (type == LogType.Exception ? "\n" + stack : ""));
                if (type == LogType.Exception || type == LogType.Error) Errors.Add(text);
            };
            // The logger has already written these lines to the console, so they go to PluginLog
            // and, at Error level, to Errors, but never into Output.
            BepInEx.Logging.ManualLogSource.Logged += (level, line) =>
            {
                PluginLog.Add(line);
                if (level == BepInEx.Logging.LogLevel.Error) Errors.Add(line);
            };
            manager = new GameObject("PlayerManager").AddComponent<PlayerManager>();
            GameObject cam = new GameObject("Main Camera", typeof(Camera));
            cam.AddComponent<MainCam>().cam = cam.GetComponent<Camera>();
            // 400 units wide and 2 tall, centred at y = -1, so its top is at y = 0 and a player at
            // the default y = 0.5 with its one-unit box sits right on it.
            GameObject floor = new GameObject("Floor");
            floor.AddComponent<BoxCollider2D>().size = new Vector2(400f, 2f);
            floor.transform.position = new Vector3(0f, -1f, 0f);
            // Adding the Plugin runs its Awake at once; the frame after it runs its Start and
            // first updates.
            new GameObject("BepInEx_Manager").AddComponent<Plugin>();
            Engine.Step();
            // A copy taken now, so errors logged later do not count as boot errors.
            BootErrors = new List<string>(Errors);
        }

        /// <summary>
        /// Null entries are skipped and an unknown ID throws BadCommand, so a script gets a 'bad
        /// command ... no player 3' line rather than a logged exception.
        /// </summary>
        public Player Player(int id) => manager.players.FirstOrDefault(p => p != null && p.playerID == id)
            ?? throw new BadCommand("no player " + id);

        /// <summary>A player as the game builds one, standing on the floor at (x, y).</summary>
        public Player AddPlayer(int team, float x = 0f, float y = 0.5f)
        {
            // The count before this player is added gives both the name and the ID: the first
            // player is 'Player 0' with ID 0.
            GameObject go = new GameObject("Player " + manager.players.Count);
            go.transform.position = new Vector3(x, y, 0f);
            Player p = go.AddComponent<Player>();
            p.playerID = manager.players.Count;
            p.teamID = team;
            // Player and CharacterData point at each other, and the handlers below are stored in
            // it; the commands reach input, health, block and weapon through these references.
            CharacterData d = go.AddComponent<CharacterData>();
            p.data = d;
            d.player = p;
            d.view = go.AddComponent<PhotonView>();
            d.input = go.AddComponent<GeneralInput>();
            d.stats = go.AddComponent<CharacterStatModifiers>();
            go.AddComponent<Gravity>();
            go.AddComponent<GunAmmo>();
            d.healthHandler = go.AddComponent<HealthHandler>();
            d.stunHandler = go.AddComponent<StunHandler>();
            d.block = go.AddComponent<Block>();
            d.playerVel = go.AddComponent<PlayerVelocity>();
            go.AddComponent<PlayerCollision>();
            d.mainCol = go.AddComponent<BoxCollider2D>();
            GameObject gun = new GameObject("Gun");
            gun.transform.SetParent(go.transform, false);
            gun.AddComponent<SpriteRenderer>();
            d.weaponHandler = go.AddComponent<WeaponHandler>();
            d.weaponHandler.gun = gun.AddComponent<Gun>();
            // Player 0 has no device, so Press drives the keyboard for it; every other player gets
            // its own InputDevice, whose controls Press pushes instead.
            d.playerActions = new PlayerActions { Device = p.playerID == 0 ? null : new InputDevice() };
            // Listed only after all wiring, so Player() cannot find a half-built player.
            manager.players.Add(p);
            return p;
        }

        /// <summary>The built cards ModdingUtils lets through for the player.</summary>
        public List<CardInfo> Offers(Player p)
            => CustomCard.BuiltCards.Where(c => Cards.instance.PlayerIsAllowedCard(p, c)).ToList();

        /// <summary>
        /// Frames = seconds × 60, rounded to nearest with ties to even: 0.5 s runs 30 frames, 0.01
        /// s runs 1 (0.6 rounds up), 0.005 s runs none (0.3 rounds down), and a negative time runs
        /// none.
        /// </summary>
        public void Step(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds * 60f); i > 0; i--) Engine.Step();
        }

        /// <summary>Runs one command line and gives back what it printed.</summary>
        public List<string> Run(string line)
        {
            // Cleared first, so the copy returned holds only this command's lines and what the
            // engine logged while it ran.
            Output.Clear();
            string[] a = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # print nothing and run no frame.
            if (a.Length == 0 || a[0].StartsWith("#")) return new List<string>();
            try
            {
                // A Needs value counts the arguments after the command word: hold needs 3, so
                // 'hold 1 Q' is rejected and 'hold 1 Q 0.5' runs. Words not in Needs, such as
                // status, skip this check.
                if (Needs.TryGetValue(a[0], out int needs) && a.Length <= needs) throw new BadCommand("missing argument");
                // A BadCommand becomes a one-line message; any other exception goes to
                // Debug.LogException, whose log hook puts it with its stack into Output and
                // Errors, and the script carries on.
                Command(a, line);
            }
            catch (BadCommand e) { Output.Add("bad command '" + line.Trim() + "': " + e.Message); }
            catch (Exception e) { Debug.LogException(e); }
            return new List<string>(Output);
        }

        void Command(string[] a, string line)
        {
            switch (a[0])
            {
                case "player":
                    // Coordinates are used only when both are given: 'player 1 5' ignores the 5
                    // and places the player at (0, 0.5).
                    Player np = AddPlayer(Int(a[1]), a.Length > 3 ? Num(a[2]) : 0f, a.Length > 3 ? Num(a[3]) : 0.5f);
                    // One frame runs so the new player's Start and first updates happen before its
                    // position is printed.
                    Engine.Step();
                    Output.Add("player " + np.playerID + " joins team " + np.teamID + " at " + Pos(np));
                    break;
                case "offers":
                    Output.Add("offers to player " + a[1] + ": " + string.Join(", ", Offers(Player(Int(a[1]))).Select(c => c.cardName)));
                    break;
                case "pick":
                    Player pp = Player(Int(a[1]));
                    // Everything after the player ID is the title, rejoined with single spaces and
                    // matched ignoring case, so 'pick 1 big   gun' finds a card named 'Big Gun'.
                    string title = string.Join(" ", a.Skip(2));
                    CardInfo card = CustomCard.BuiltCards.FirstOrDefault(c => string.Equals(c.cardName, title, StringComparison.OrdinalIgnoreCase))
                        ?? throw new BadCommand("no card '" + title + "'");
                    // A card that exists but is not offered to this player prints a message, not a
                    // bad command, and is not added.
                    if (!Offers(pp).Contains(card)) { Output.Add(card.cardName + " is not offered to player " + pp.playerID); break; }
                    Cards.instance.AddCardToPlayer(pp, card, false, "", 0f, 0f, true);
                    Engine.Step();
                    Output.Add("player " + pp.playerID + " picks " + card.cardName);
                    break;
                case "press":
                    Press(Player(Int(a[1])), Key(a[2]), 0f);
                    break;
                case "hold":
                    Press(Player(Int(a[1])), Key(a[2]), Num(a[3]));
                    break;
                case "aim":
                    Player ap = Player(Int(a[1]));
                    // The direction is stored as given, not normalized, with z always 0.
                    ap.data.input.aimDirection = new Vector3(Num(a[2]), Num(a[3]), 0f);
                    Engine.Step();
                    break;
                case "move":
                    Player mp = Player(Int(a[1]));
                    mp.transform.position = new Vector3(Num(a[2]), Num(a[3]), 0f);
                    Engine.Step();
                    break;
                case "fire":
                    Player fp = Player(Int(a[1]));
                    // The trigger is held only for the frame after Attack and released at once, so
                    // each fire command is a single press.
                    fp.data.input.shootIsPressed = true;
                    fp.data.weaponHandler.Attack();
                    Engine.Step();
                    fp.data.input.shootIsPressed = false;
                    break;
                case "block":
                    Player bp = Player(Int(a[1]));
                    // A false result from TryBlock is reported as a cooldown.
                    Output.Add(bp.data.block.TryBlock() ? "player " + bp.playerID + " blocks" : "player " + bp.playerID + "'s block is cooling down");
                    Engine.Step();
                    break;
                case "hit":
                    Player hp = Player(Int(a[1]));
                    // The attacker is optional: 'hit 1 25 0' credits player 0, while 'hit 1 25'
                    // passes null.
                    Player from = a.Length > 3 ? Player(Int(a[3])) : null;
                    // The damage vector points down with the amount as its length, at the victim's
                    // own position: 25 becomes (0, -25).
                    hp.data.healthHandler.CallTakeDamage(Vector2.down * Num(a[2]), hp.transform.position, null, from);
                    Engine.Step();
                    Output.Add("player " + hp.playerID + " health " + Num1(hp.data.health));
                    break;
                case "wait":
                    Step(Num(a[1]));
                    break;
                case "hook":
                    string[] names = { "point-start", "point-end", "game-start", "game-end" };
                    string[] keys = { GameModeHooks.HookPointStart, GameModeHooks.HookPointEnd, GameModeHooks.HookGameStart, GameModeHooks.HookGameEnd };
                    // names and keys are parallel, so the index found picks the hook key:
                    // 'game-end' is index 3, GameModeHooks.HookGameEnd.
                    int k = Array.IndexOf(names, a[1]);
                    if (k < 0) throw new BadCommand("unknown hook " + a[1]);
                    GameModeManager.TriggerHook(keys[k]);
                    Engine.Step();
                    Output.Add("hook " + a[1] + " ran");
                    break;
                case "status":
                    Status();
                    break;
                default:
                    // An unknown word prints a message but is not a bad command, because Needs has
                    // no entry for it.
                    Output.Add("unknown command '" + a[0] + "'");
                    break;
            }
        }

        /// <summary>Player 0 uses the keyboard; the others press the controller button for the key.</summary>
        void Press(Player p, KeyCode key, float seconds)
        {
            InputControl pad = null;
            if (p.data.playerActions.Device != null)
            {
                // Other players can use only the keys in Pad: 'press 1 W' fails, while player 0
                // can press any KeyCode.
                if (!Pad.TryGetValue(key, out InputControlType type)) throw new BadCommand("no controller button for " + key);
                pad = p.data.playerActions.Device.GetControl(type);
            }
            // Zero or negative seconds make 'hold' behave like 'press'.
            if (seconds <= 0f)
            {
                // A tap lasts one frame: the controller button is released after it, and the
                // keyboard clears tapped keys at the end of the frame, so it needs no Release.
                if (pad != null) pad.Press(); else Input.Press(key);
                Engine.Step();
                pad?.Release();
                return;
            }
            // Input.Hold keeps the key down across frames until Release; after the hold, one more
            // frame runs so the release is seen.
            if (pad != null) pad.Press(); else Input.Hold(key);
            Step(seconds);
            if (pad != null) pad.Release(); else Input.Release(key);
            Engine.Step();
        }

        void Status()
        {
            // Time.time counts only the frames run so far, at 1/60 s each.
            Output.Add("time " + Num1(Time.time) + "s");
            foreach (Player p in manager.players)
            {
                CharacterData d = p.data;
                Output.Add("player " + p.playerID + " team " + p.teamID + " at " + Pos(p) + " health " + Num1(d.health) + "/" + Num1(d.maxHealth)
                    + (d.dead ? " DEAD" : "") + (d.isStunned ? " stunned" : ""));
                if (d.currentCards.Count > 0) Output.Add("  cards: " + string.Join(", ", d.currentCards.Select(c => c.cardName)));
                // One line per Hero component; ult is shown as a percentage and the form time only
                // while FormLeft is above 0.
                foreach (Hero h in p.GetComponents<Hero>())
                    Output.Add("  " + (h.IsAssist ? "assist " : "hero ") + h.Title + ": ki " + Num1(h.Ki) + " ult " + Num1(h.Ult) + "%"
                        + (h.FormLeft > 0f ? " form " + Num1(h.FormLeft) + "s left" : ""));
                // Buffs are the plug-in's own components on the player other than heroes, listed
                // by class name.
                string[] buffs = p.GetComponents<MonoBehaviour>().Where(m => m.GetType().Assembly == typeof(Plugin).Assembly && !(m is Hero))
                    .Select(m => m.GetType().Name).ToArray();
                if (buffs.Length > 0) Output.Add("  buffs: " + string.Join(", ", buffs));
            }
            // Effects are plug-in components on active top-level objects that are neither players,
            // cards nor the Plugin, counted by class name, so two objects of one type show as
            // 'Name x2'.
            var effects = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
                .Where(m => m.GetType().Assembly == typeof(Plugin).Assembly && !(m is CustomCard) && !(m is Plugin)
                    && m.GetComponent<Player>() == null && m.transform.parent == null)
                .GroupBy(m => m.GetType().Name).Select(g => g.Key + " x" + g.Count()).ToArray();
            Output.Add("effects: " + (effects.Length > 0 ? string.Join(", ", effects) : "none"));
            var texts = UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>().Select(t => "\"" + t.text + "\"").ToArray();
            if (texts.Length > 0) Output.Add("texts: " + string.Join(", ", texts));
            foreach (HeroHud hud in UnityEngine.Object.FindObjectsOfType<HeroHud>())
            {
                // Only non-empty HUD texts are kept, joined with ' | '.
                string[] hudTexts = hud.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).Where(t => t.Length > 0).ToArray();
                if (hudTexts.Length > 0) Output.Add("hud: " + string.Join(" | ", hudTexts));
            }
            // Played only grows, so the entries past soundsSeen are the ones since the previous
            // status; the counter then moves to the end.
            var sounds = AudioSource.Played.Skip(soundsSeen).Select(s => s.clip).ToArray();
            soundsSeen = AudioSource.Played.Count;
            if (sounds.Length > 0) Output.Add("sounds since last status: " + string.Join(", ", sounds));
        }

        /// <summary>
        /// Parsed ignoring case, so 'q' gives KeyCode.Q; a number is also accepted as the key's
        /// numeric value.
        /// </summary>
        static KeyCode Key(string s) => Enum.TryParse(s, true, out KeyCode k) ? k : throw new BadCommand("no key " + s);
        static int Int(string s) => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : throw new BadCommand("not a whole number: " + s);
        /// <summary>
        /// Invariant culture: '0.5' always means a half, and '1,5' is rejected, since thousands
        /// separators are not allowed.
        /// </summary>
        static float Num(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new BadCommand("not a number: " + s);
        /// <summary>
        /// At most one decimal and no trailing zero: 12.34 prints 12.3, 100 prints 100.
        /// </summary>
        static string Num1(float f) => f.ToString("0.#", CultureInfo.InvariantCulture);
        static string Pos(Player p) => "(" + Num1(p.transform.position.x) + ", " + Num1(p.transform.position.y) + ")";
    }

    public static class Program
    {
        /// <summary>Reads commands from the file named as the argument, or from standard input.</summary>
        public static void Main(string[] args)
        {
            // Boot's own log lines are still in Output here, since no Run has cleared it.
            Host host = Host.Boot();
            host.Output.ForEach(Console.WriteLine);
            // With a file argument commands come from that file, otherwise from standard input
            // until it ends.
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Only file input is echoed, with '> ' before each non-blank line, so the
                // transcript shows each command above its result; typed lines are already on
                // screen.
                if (args.Length > 0 && line.Trim().Length > 0) Console.WriteLine("> " + line);
                foreach (string o in host.Run(line)) Console.WriteLine(o);
            }
        }
    }
}
