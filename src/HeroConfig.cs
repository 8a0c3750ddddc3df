/*
 * Binds the mod's control, presentation and gameplay settings to a BepInEx config file and keeps
 * clamped working copies of the gameplay values in public static fields that the rest of the mod
 * reads. Bind must run first: BindHero writes into the file it stores, and ApplyLocal reads the
 * entries it creates. ApplyLocal refreshes the working copies from disk. Sync does that on the
 * host and then sends the values to the other players, whose RPCA_Sync overwrites their own
 * copies. The remaining members turn key bindings into short display labels.
 */
using System.Collections.Generic;
using BepInEx.Configuration;
using Photon.Pun;
using UnityEngine;
using UnboundLib;
using UnboundLib.Networking;

namespace AnimeCrossoverClash
{
    /// <summary>
    /// Settings (BepInEx/config/com.ralreno.rounds.animecrossoverclash.cfg) plus host-authority
    /// sync: the host's toggles and multipliers are pushed to everyone when a game starts,
    /// so behind-the-scenes power stays consistent across clients.
    /// </summary>
    public static class HeroConfig
    {
        /// <summary>
        /// Per-title on/off entries. The title keeps its original spelling here, while its config
        /// key is the SafeKey version.
        /// </summary>
        private static readonly Dictionary<string, ConfigEntry<bool>> heroEnabled = new Dictionary<string, ConfigEntry<bool>>();

        public static ConfigEntry<KeyCode>[] Keys;
        public static ConfigEntry<KeyCode> UltimateKey;
        public static ConfigEntry<KeyCode> ChargeKey;
        public static ConfigEntry<KeyCode> AssistKey;
        public static ConfigEntry<KeyCode> GunKey;
        public static ConfigEntry<float> Volume;
        public static ConfigEntry<float> CostumeScale;
        public static ConfigEntry<float> CostumeHeight;
        public static ConfigEntry<bool> Hud;
        public static ConfigEntry<bool> CutIns;
        public static ConfigEntry<bool> Aura;
        public static ConfigEntry<bool> ComboCounter;
        private static ConfigEntry<float> cooldownMult;
        private static ConfigEntry<float> damageMult;
        private static ConfigEntry<float> kiRegenMult;
        private static ConfigEntry<float> ultGainMult;
        private static ConfigEntry<float> formSeconds;
        private static ConfigEntry<bool> heroCardsInPicks;

        /// <summary>
        /// Working values read by gameplay code. They start at the defaults and are replaced by
        /// ApplyLocal or by the host's RPC.
        /// </summary>
        public static float CooldownMult = 1f;
        public static float DamageMult = 1f;
        public static float KiRegenMult = 1f;
        public static float UltGainMult = 1f;
        public static float FormSeconds = 20f;
        /// <summary>
        /// Titles that are switched off. Enabled reports any title missing from this set, so a
        /// title that was never bound counts as enabled.
        /// </summary>
        private static readonly HashSet<string> disabled = new HashSet<string>();
        public static bool HeroCardsInPicks = true;

        private static ConfigFile file;

        public static void Bind(ConfigFile cfg)
        {
            file = cfg;
            // Exactly three ability slots, indexed 0 to 2 through Key.
            Keys = new ConfigEntry<KeyCode>[3];
            Keys[0] = cfg.Bind("Controls", "Ability1", KeyCode.Q, "Keyboard key for a hero's first ability (controller: D-pad Down).");
            Keys[1] = cfg.Bind("Controls", "Ability2", KeyCode.E, "Keyboard key for a hero's second ability (controller: D-pad Left).");
            Keys[2] = cfg.Bind("Controls", "Ability3", KeyCode.R, "Keyboard key for a hero's third ability (controller: D-pad Right).");
            UltimateKey = cfg.Bind("Controls", "Ultimate", KeyCode.T, "Unleashes your ultimate once the gauge is full (controller: D-pad Up).");
            ChargeKey = cfg.Bind("Controls", "Charge", KeyCode.F, "Hold to power up: ki fills fast but you slow down. With a full gauge and a Limit Break, keep holding to transform (controller: hold Y).");
            AssistKey = cfg.Bind("Controls", "Assist", KeyCode.G, "Calls your Crossover Episode partner in for their signature move (controller: right stick click).");
            GunKey = cfg.Bind("Controls", "GunToggle", KeyCode.C, "With a hero your gun is put away and the fire button throws your combo. This key takes the gun out, and puts it away again (controller: Back / Select).");

            Volume = cfg.Bind("Presentation", "Volume", 0.6f, "Volume of the mod's sound effects (0 = off, 1 = full).");
            Hud = cfg.Bind("Presentation", "HeroHud", true, "Show your hero's portrait, ki, ultimate gauge and moves in the bottom-left corner.");
            CutIns = cfg.Bind("Presentation", "CutIns", true, "Show the full-screen cut-in banners for ultimates, transformations and new heroes.");
            ComboCounter = cfg.Bind("Presentation", "ComboCounter", true, "Show the hit combo counter above fighters.");
            Aura = cfg.Bind("Presentation", "Aura", true, "Heroes give off a faint aura all the time (charging and transforming always show theirs).");
            CostumeScale = cfg.Bind("Presentation", "CostumeScale", 1.0f, "Size of the hair and headgear drawn on heroes (1 = fitted to the body).");
            CostumeHeight = cfg.Bind("Presentation", "CostumeHeight", 0f, "Moves the hair and headgear up (positive) or down, in body sizes.");

            cooldownMult = cfg.Bind("Gameplay", "CooldownMultiplier", 1f, "Multiplies every ability cooldown (0.5 = twice as often). The host's value is used online.");
            damageMult = cfg.Bind("Gameplay", "DamageMultiplier", 1f, "Multiplies all hero damage. The host's value is used online.");
            kiRegenMult = cfg.Bind("Gameplay", "KiRegenMultiplier", 1f, "Multiplies how fast ki refills on its own and while charging. The host's value is used online.");
            ultGainMult = cfg.Bind("Gameplay", "UltimateGainMultiplier", 1f, "Multiplies how fast the ultimate gauge fills. The host's value is used online.");
            formSeconds = cfg.Bind("Gameplay", "TransformationSeconds", 20f, "How long a Limit Break transformation lasts. The host's value is used online.");
            heroCardsInPicks = cfg.Bind("Gameplay", "HeroCardsInPicks", true, "Hero cards show up in normal card picks for players without a hero, so you can choose who you become. Off: heroes only come from the Isekai Truck and Reincarnation. The host's value is used online.");

            ApplyLocal();
        }

        public static void BindHero(string title, bool form)
        {
            heroEnabled[title] = file.Bind("Heroes", SafeKey(title), true,
                form ? title + ": a transformation unlocked by Limit Break."
                     : title + ": can be picked as a card, or summoned by the Isekai Truck, Reincarnation or Crossover Episode.");
            // Added to the set right away, so the title is off even before the next ApplyLocal.
            if (!heroEnabled[title].Value) disabled.Add(title);
        }

        private static string SafeKey(string title)
        {
            string s = title;
            // Strips each listed character from the title, so "A [B]" becomes "A B".
            foreach (string bad in new string[] { "=", "\n", "\t", "\\", "\"", "'", "[", "]" })
                s = s.Replace(bad, "");
            return s;
        }

        public static bool Enabled(string title)
        {
            return !disabled.Contains(title);
        }

        /// <summary>Reloads the cfg from disk (useful between test matches without restarting),
        /// then recomputes the multipliers.</summary>
        public static void ApplyLocal()
        {
            // Re-reading the file picks up edits made while the game runs. Each value is then
            // clamped: a cooldown multiplier of 0.05 becomes 0.1, and 200 transformation seconds
            // become 120. Only the damage multiplier may go down to 0.
            if (file != null) file.Reload();
            CooldownMult = Mathf.Clamp(cooldownMult.Value, 0.1f, 10f);
            DamageMult = Mathf.Clamp(damageMult.Value, 0f, 10f);
            KiRegenMult = Mathf.Clamp(kiRegenMult.Value, 0.1f, 10f);
            UltGainMult = Mathf.Clamp(ultGainMult.Value, 0.1f, 10f);
            FormSeconds = Mathf.Clamp(formSeconds.Value, 3f, 120f);
            HeroCardsInPicks = heroCardsInPicks.Value;
            // Rebuilt from the entries, so any list received from a host is replaced by the local
            // file's choices.
            disabled.Clear();
            foreach (KeyValuePair<string, ConfigEntry<bool>> kv in heroEnabled)
                if (!kv.Value.Value) disabled.Add(kv.Key);
        }

        // ---- sync ----

        /// <summary>Host pushes their effective multipliers to everyone (offline counts as host).</summary>
        public static void Sync()
        {
            // A client inside an online room stops here, before ApplyLocal, so the values the host
            // sent are not overwritten by its own file. The host, offline play and being outside a
            // room all continue.
            if (!PhotonNetwork.OfflineMode && PhotonNetwork.InRoom && !PhotonNetwork.IsMasterClient) return;
            ApplyLocal();
            // Offline or outside a room there is no one to send to, so only the local values are
            // refreshed.
            if (PhotonNetwork.OfflineMode || !PhotonNetwork.InRoom) return;
            // Disabled titles travel as one string joined with '|'. An empty set sends an empty
            // string.
            NetworkingManager.RPC_Others(typeof(HeroConfig), nameof(RPCA_Sync),
                CooldownMult, DamageMult, KiRegenMult, UltGainMult, FormSeconds, HeroCardsInPicks,
                string.Join("|", new List<string>(disabled).ToArray()));
        }

        [UnboundRPC]
        public static void RPCA_Sync(float cooldown, float damage, float kiRegen, float ultGain, float form, bool heroCards, string off)
        {
            // Values are taken as sent, without clamping, because the host clamped them in its own
            // ApplyLocal.
            CooldownMult = cooldown;
            DamageMult = damage;
            KiRegenMult = kiRegen;
            UltGainMult = ultGain;
            FormSeconds = form;
            HeroCardsInPicks = heroCards;
            disabled.Clear();
            // An empty string splits into one empty entry, which the length check skips, leaving
            // no title disabled.
            foreach (string title in off.Split('|'))
                if (title.Length > 0) disabled.Add(title);
            Debug.Log("[Crossover] using the host's settings (cooldowns x" + cooldown + ", damage x" + damage + ", ki x" + kiRegen + ", ultimate x" + ultGain + ", forms " + form + "s)");
        }

        // ---- display names ----

        public static KeyCode Key(int slot)
        {
            // Before Bind has run, this falls back to the defaults Q, E and R, and any slot other
            // than 0 or 1 is treated as R.
            return Keys != null ? Keys[slot].Value : (slot == 0 ? KeyCode.Q : slot == 1 ? KeyCode.E : KeyCode.R);
        }

        public static string Label(KeyCode k)
        {
            string s = k.ToString();
            // Shortens key names: Alpha1 gives "1", Keypad5 gives "Num5", and Mouse2 to Mouse4
            // become MMB, M4 and M5. Any other key shows its enum name.
            if (s.StartsWith("Alpha")) return s.Substring(5);
            if (s.StartsWith("Keypad")) return "Num" + s.Substring(6);
            if (k == KeyCode.Mouse2) return "MMB";
            if (k == KeyCode.Mouse3) return "M4";
            if (k == KeyCode.Mouse4) return "M5";
            return s;
        }

        public static string KeyLabel(int slot)
        {
            return Label(Key(slot));
        }

        public static string UltLabel
        {
            // Each label property falls back to the same default key that Bind uses while the
            // entry doesn't exist yet.
            get { return Label(UltimateKey != null ? UltimateKey.Value : KeyCode.T); }
        }

        public static string ChargeLabel
        {
            get { return Label(ChargeKey != null ? ChargeKey.Value : KeyCode.F); }
        }

        public static string AssistLabel
        {
            get { return Label(AssistKey != null ? AssistKey.Value : KeyCode.G); }
        }

        public static string GunLabel
        {
            get { return Label(GunKey != null ? GunKey.Value : KeyCode.C); }
        }
    }
}
