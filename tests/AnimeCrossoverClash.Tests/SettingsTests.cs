/*
 * Covers the plug-in's settings file, host-to-client setting sync, the game hooks, the HUD,
 * presentation switches, sound volume, costumes and effects, and hero registration by another mod.
 * Settings tests rewrite the config file or the setting values and then run the "game-start" hook
 * so the game reads them again. Every such test puts the original values back in a finally block,
 * because other tests rely on the default settings. J64 adds its own registry entries and cards
 * and removes them again for the same reason.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Photon.Pun;
using UnboundLib.Cards;
using UnboundLib.Networking;
using UnityEngine;
using Xunit;

namespace AnimeCrossoverClash.Tests
{
    /// <summary>J57 to J64: settings, host sync, hooks, HUD, presentation, sounds, look, registry.</summary>
    public class SettingsTests : Play
    {
        /// <summary>
        /// The config file path, relative to the working directory, named after the plug-in's id.
        /// </summary>
        static readonly string Cfg = Path.Combine("BepInEx", "config", Plugin.ModId + ".cfg");

        /// <summary>
        /// Replaces the value of every line starting with "key = " and keeps all other lines.
        /// "Goku" therefore changes "Goku = true" but not "Ultra Instinct Goku = true".
        /// </summary>
        static string Edit(string text, string key, string value)
            => string.Join("\n", text.Split('\n').Select(l => l.StartsWith(key + " = ") ? key + " = " + value : l));

        [Fact]
        public void J57_Edited_settings_take_effect_at_game_start()
        {
            string original = File.ReadAllText(Cfg);
            // The file carries a description, type and default above each key, and every hero has
            // its own on/off line.
            Assert.Contains("## Keyboard key for a hero's first ability (controller: D-pad Down).\n# Setting type: KeyCode\n# Default value: Q\nAbility1 = Q", original);
            Assert.Contains("Ultra Instinct Goku = true", original);
            try
            {
                string edited = Edit(Edit(Edit(Edit(original, "Ability1", "Z"), "CooldownMultiplier", "0"), "Goku", "false"), "Vegeta", "false");
                File.WriteAllText(Cfg, edited);
                Run("hook game-start");
                // A cooldown multiplier of 0 in the file is read back as 0.1.
                Assert.Equal(0.1f, HeroConfig.CooldownMult);
                Hero naruto = Pick("Naruto");
                // Goku and Vegeta are switched off, so the host never offers them and 200 random
                // hero draws never yield Goku.
                Assert.DoesNotContain(Host.Offers(P(1)), c => c.cardName == "Goku" || c.cardName == "Vegeta");
                for (int i = 0; i < 200; i++) Assert.NotEqual("Goku", HeroRegistry.Random(P(1), null, false).Title);
                naruto.Ki = naruto.MaxKi;
                Run("press 0 Z", "wait 0.1");
                // With the 0.1 multiplier, Naruto's first ability cooldown is down to 0.05 to 0.2
                // seconds after the Z key is pressed.
                Assert.InRange(naruto.CooldownLeft(0), 0.05f, 0.2f);

                File.WriteAllText(Cfg, Edit(original, "HeroCardsInPicks", "false"));
                Run("hook game-start");
                // With HeroCardsInPicks off, Isekai Truck is the only card offered to a player
                // without a hero.
                Assert.Equal(new[] { "Isekai Truck" }, Host.Offers(P(1)).Select(c => c.cardName).ToArray());
            }
            finally
            {
                File.WriteAllText(Cfg, original);
                // Running the hook again makes the game reread the restored file before the next
                // test.
                Run("hook game-start");
            }
            NoErrors();

            // A file written before the plug-in starts: the host run as a program in its own folder.
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // The config folders are created first so the file can be written where the host
                // will look for it.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, Cfg)));
                File.WriteAllText(Path.Combine(dir, Cfg), "[Heroes]\nGoku = false\n");
                // Starts the example host as a separate dotnet process with the temporary folder
                // as its working directory, fed commands on standard input.
                Process host = Process.Start(new ProcessStartInfo("dotnet", "\"" + typeof(Example.Host).Assembly.Location + "\"")
                    { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true });
                host.StandardInput.Write("player 0\noffers 0\n");
                // Closing input ends the command list, so ReadToEnd returns once the host has
                // finished.
                host.StandardInput.Close();
                // The reply line starts with "offers to player 0: ", which is 20 characters long,
                // so Substring(20) leaves the comma-separated card names.
                string[] offers = host.StandardOutput.ReadToEnd().Split('\n').Single(l => l.StartsWith("offers to player 0: ")).Substring(20).Split(", ");
                host.WaitForExit();
                Assert.Contains("Vegeta", offers);
                Assert.DoesNotContain("Goku", offers);
                // The host keeps the hand-written "Goku = false" entry in the file.
                Assert.Contains("Goku = false", File.ReadAllText(Path.Combine(dir, Cfg)));
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void J58_Host_values_are_applied_and_a_client_never_overwrites_them()
        {
            try
            {
                // The arguments are, in order, the cooldown, damage, ki regen and ultimate gain
                // multipliers, the form duration in seconds, HeroCardsInPicks, and a "|"-separated
                // list of heroes to switch off.
                NetworkingManager.RPC(typeof(HeroConfig), nameof(HeroConfig.RPCA_Sync), 2f, 0.5f, 3f, 4f, 30f, false, "Goku|Zoro");
                Assert.Equal(new[] { 2f, 0.5f, 3f, 4f, 30f }, new[] { HeroConfig.CooldownMult, HeroConfig.DamageMult, HeroConfig.KiRegenMult, HeroConfig.UltGainMult, HeroConfig.FormSeconds });
                Assert.False(HeroConfig.HeroCardsInPicks);
                Assert.False(HeroConfig.Enabled("Zoro"));
                PhotonNetwork.OfflineMode = false;
                PhotonNetwork.InRoom = true;
                PhotonNetwork.IsMasterClient = false;
                // As a client in a room, Sync leaves the host's 2 in place instead of reloading
                // its own setting.
                HeroConfig.Sync();
                Assert.Equal(2f, HeroConfig.CooldownMult);
                HeroConfig.RPCA_Sync(1f, 1f, 1f, 1f, 20f, true, "");
                // An empty list in a newer host message turns Zoro back on.
                Assert.True(HeroConfig.Enabled("Zoro"));
            }
            finally
            {
                PhotonNetwork.OfflineMode = true;
                PhotonNetwork.InRoom = false;
                PhotonNetwork.IsMasterClient = true;
                // Going back to offline master lets Sync load the local defaults again, which the
                // final assertion checks.
                HeroConfig.Sync();
            }
            Assert.Equal(1f, HeroConfig.CooldownMult);
        }

        [Fact]
        public void J59_Point_end_reverts_forms_and_clears_effects()
        {
            Become("Goku>Super Saiyan Goku");
            Hero.Main(P(0)).Ki = 200f;
            Run("press 0 Q", "wait 0.6");
            // The beam must be live before the hook so the test can show that point end removes
            // it.
            Assert.NotEmpty(Object.FindObjectsOfType<ChannelBeam>());
            Run("hook point-end", "wait 0.1");
            Assert.Equal("Goku", Hero.Main(P(0)).Title);
            Assert.Null(P(0).GetComponent<Flight>());
            Assert.Null(P(0).GetComponent<Empowered>());
            Assert.Empty(Object.FindObjectsOfType<ChannelBeam>());
            NoErrors();
        }

        /// <summary>
        /// Single throws unless exactly one HeroHud exists, and the texts of all its children are
        /// gathered.
        /// </summary>
        string[] Hud() => Object.FindObjectsOfType<HeroHud>().Single().GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToArray();

        [Fact]
        public void J60_Hud_shows_the_local_hero_and_hides_when_switched_off()
        {
            Hero h = Pick("Todoroki");
            Run("wait 0.3");
            string[] hud = Hud();
            // The HUD shows the upper-case name, the floored ki, the three ability keys, and the
            // first move's name and rounded cost.
            foreach (string s in new[] { "TODOROKI", "KI " + Mathf.FloorToInt(h.Ki), "Q", "E", "R", h.MoveName(0), Mathf.RoundToInt(h.MoveCost(0)).ToString() })
                Assert.Contains(s, hud);
            Assert.Contains(hud, t => t.Contains("Q/E/R"));
            // Picking the hero plays one cut-in.
            Assert.Single(Object.FindObjectsOfType<CutIn>());
            Run("pick 0 Crossover Episode", "wait 0.8");
            // The G key appears only once the assist partner exists.
            Assert.Contains("G", Hud());
            try
            {
                HeroConfig.Hud.Value = false;
                Run("wait 0.3");
                // Switching the HUD off hides the hero's name; the finally block switches it back
                // on.
                Assert.DoesNotContain("TODOROKI", Hud());
            }
            finally { HeroConfig.Hud.Value = true; }
            NoErrors();
        }

        [Fact]
        public void J61_Presentation_settings_switch_cut_ins_combo_and_aura()
        {
            try
            {
                HeroConfig.CutIns.Value = false;
                HeroConfig.ComboCounter.Value = false;
                HeroConfig.Aura.Value = false;
                Hero gon = Pick("Gon");
                gon.Ult = Hero.UltMax;
                Run("wait 1.5", "press 0 T", "wait 0.1");
                // With cut-ins off, the ultimate is announced as a message with the ultimate's
                // name in capitals and an exclamation mark.
                Assert.Empty(Object.FindObjectsOfType<CutIn>());
                Assert.Contains(gon.Info.Ult.ToUpper() + "!", Texts());
                Run("wait 4");
                Assert.DoesNotContain(Texts(), t => t.Contains("HIT COMBO"));
                // With combo counter and aura off, no counter text and no RingFx are shown;
                // turning the aura back on brings a ring within a second.
                Assert.Empty(Object.FindObjectsOfType<RingFx>());
            }
            finally
            {
                HeroConfig.CutIns.Value = HeroConfig.ComboCounter.Value = HeroConfig.Aura.Value = true;
            }
            Run("wait 1");
            Assert.NotEmpty(Object.FindObjectsOfType<RingFx>());
            NoErrors();
        }

        [Fact]
        public void J62_Sounds_play_on_the_voices_and_volume_zero_silences_them()
        {
            Hero h = Pick("Bakugo");
            // Played is emptied first so that only the sounds of this ability are counted.
            AudioSource.Played.Clear();
            h.Ki = h.MaxKi;
            Run("press 0 Q", "wait 1");
            Assert.NotEmpty(AudioSource.Played);
            // The test expects 12 AudioSource objects in the scene after the ability.
            Assert.Equal(12, Object.FindObjectsOfType<AudioSource>().Length);
            try
            {
                HeroConfig.Volume.Value = 0f;
                AudioSource.Played.Clear();
                // The 2-second wait lets Q be ready again for the silent run.
                Run("wait 2", "press 0 Q", "wait 1");
                Assert.Empty(AudioSource.Played);
            }
            finally { HeroConfig.Volume.Value = 0.6f; }
        }

        [Fact]
        public void J63_Costume_and_effects_are_built_and_cleaned_up()
        {
            Hero h = Pick("Itachi");
            // Single finds the one sprite object named "Itachi Costume".
            Transform costume = Object.FindObjectsOfType<SpriteRenderer>().Select(r => r.transform).Single(t => t.name == "Itachi Costume");
            Run("move 0 5 0.5", "wait 0.1");
            // The costume follows the player to x 5.
            Assert.Equal(5f, costume.position.x, 1);
            h.Ki = h.MaxKi;
            h.Ult = Hero.UltMax;
            Run("press 0 Q", "press 0 T", "wait 0.6");
            // Counts the plug-in's live behaviours while an ability and the ultimate are running.
            int live = Object.FindObjectsOfType<MonoBehaviour>().Count(m => m.GetType().Assembly == typeof(Plugin).Assembly);
            Run("pick 0 Final Episode", "wait 12");
            // Unity's == reports a destroyed object as null, so this checks that the costume was
            // destroyed.
            Assert.True(costume == null);
            Assert.True(Object.FindObjectsOfType<MonoBehaviour>().Count(m => m.GetType().Assembly == typeof(Plugin).Assembly) < live);
            Assert.Empty(Object.FindObjectsOfType<HeroProjectile>());
            NoErrors();
        }

        /// <summary>
        /// A hero card that another mod could define, built from GuestHero's data.
        /// </summary>
        public class GuestCard : HeroCard<GuestHero> { protected override HeroInfo Info => GuestHero.Data; }

        public class GuestHero : Hero
        {
            /// <summary>
            /// Gives the guest hero a name, anime, class, four move names and a look key.
            /// </summary>
            public static readonly HeroInfo Data = new HeroInfo
            {
                Title = "Guest", Anime = "Another Mod", Class = HeroClass.Brawler, Q = "Guest Punch", E = "Guest Kick", R = "Guest Slam", Ult = "Guest Finale",
                Look = new HeroLook { Key = "guest" },
            };
            public override HeroInfo Info => Data;
            /// <summary>
            /// Defines one ability in slot 0 with a punch of 20 damage; in J64, Q fires it.
            /// </summary>
            protected override void DefineKit() { Ability(0, 10f, 1f, dir => Punch(dir, 20f, 3f)); }
        }

        /// <summary>
        /// A form of the guest hero with its own data and the same kit.
        /// </summary>
        public class GuestFormHero : GuestHero
        {
            /// <summary>
            /// The new keyword hides GuestHero.Data, so each class keeps its own entry.
            /// </summary>
            public new static readonly HeroInfo Data = new HeroInfo { Title = "Guest Form", Anime = "Another Mod", Class = HeroClass.Brawler, Look = new HeroLook { Key = "guest" } };
            public override HeroInfo Info => Data;
        }

        [Fact]
        public void J64_Another_mod_registers_a_hero_and_form_that_play()
        {
            int entries = HeroRegistry.All.Count;
            // The form is registered under the base hero's title before the hero itself is added.
            HeroRegistry.AddForm<GuestFormHero>(GuestFormHero.Data, GuestHero.Data.Title);
            HeroRegistry.Add<GuestCard, GuestHero>(GuestHero.Data);
            try
            {
                Run("player 0", "player 1 2 0.5");
                Assert.Contains(Host.Offers(P(0)), c => c.cardName == "Guest");
                Run("pick 0 Guest", "wait 0.5", "press 0 Q", "wait 0.2");
                // The punch takes the scaled 20 damage off the enemy's 100 health.
                Assert.Equal(100f - HeroStats.Damage(P(0), 20f), P(1).data.health, 2);
                Run("pick 0 Limit Break", "wait 0.2");
                Hero.Main(P(0)).Ult = Hero.UltMax;
                // With a full gauge, holding F for 1.3 seconds after Limit Break turns the guest
                // into its form.
                Run("hold 0 F 1.3");
                Assert.Equal("Guest Form", Hero.Main(P(0)).Title);
                NoErrors();
            }
            finally
            {
                // Removing the card and cutting the registry back to its first size keeps the hero
                // and form out of other tests, such as J1's count of 31 entries.
                CustomCard.BuiltCards.Remove(HeroRegistry.Find("Guest").Card);
                HeroRegistry.All.RemoveRange(entries, HeroRegistry.All.Count - entries);
            }
        }
    }
}
