/*
 * Covers what every hero shares: the three-step basic combo, the gun toggle, ki charging and
 * refusals, the ultimate gauge and cut-in, Limit Break forms, the Crossover assist, the combo
 * counter and damage resistance. Each test picks a hero for player 0 against player 1 and then
 * fires, presses keys or waits through Run. Fire's return value is used as the damage of that
 * shot, and the on-screen messages are read through Texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace AnimeCrossoverClash.Tests
{
    /// <summary>J35 to J42: what every hero shares.</summary>
    public class MechanicsTests : Play
    {
        [Fact]
        public void J35_Basic_combo_is_a_three_step_chain_shaped_by_the_gun()
        {
            Pick("Goku");
            // One combo step deals the hero's scaled 13 damage; the third step deals twice that.
            float step = HeroStats.Damage(P(0), 13f);
            // Results are rounded to two places so that float noise does not fail the exact
            // comparison.
            Assert.Equal(new[] { step, step, step * 2f }, new[] { Fire(), Fire(), Fire() }.Select(d => (float)System.Math.Round(d, 2)).ToArray());
            // A second projectile adds a hit; a slow gun paces the chain (0.3 s is too soon).
            Gun gun = P(0).data.weaponHandler.gun;
            gun.numberOfProjectiles = 2;
            // The pause lets the combo chain start over, so the next shot is a first step that
            // lands twice with two projectiles.
            Run("wait 1");
            Assert.Equal(step * 2f, Fire(), 2);
            gun.attackSpeed = 0.9f;
            Run("wait 1");
            Fire();
            // With attackSpeed at 0.9 the second shot, fired straight after the first, deals
            // nothing.
            Assert.Equal(0f, Fire());
            NoErrors();
        }

        [Fact]
        public void J36_Gun_toggle_takes_the_gun_out_and_puts_it_away()
        {
            Pick("Goku");
            // The short waits after each key press give the toggle time to show its message.
            Run("press 0 C", "wait 0.3");
            Assert.Contains("GUN OUT", Texts());
            // With the gun out, a shot deals the plain bullet damage and not the combo damage.
            Assert.Equal(Gun.BulletDamage, Fire(), 2);
            Run("wait 1.5", "press 0 C", "wait 0.3");
            Assert.Contains("COMBO MODE", Texts());
            Assert.Equal(HeroStats.Damage(P(0), 13f), Fire(), 2);
            NoErrors();
        }

        [Fact]
        public void J37_Ki_refills_charges_and_refused_moves_say_why()
        {
            Hero goku = Pick("Goku", 40f);
            goku.Ki = 0f;
            Run("wait 1");
            // Ki is set to 0, so one second of regeneration leaves about 6.
            Assert.InRange(goku.Ki, 5.9f, 6.1f);
            Input.Hold(KeyCode.F);
            Run("wait 0.5");
            // Holding F charges ki and slows the player to 0.4 of normal speed; releasing restores
            // 1 and leaves ki at about 25 to 27.
            Assert.Equal(0.4f, P(0).data.stats.movementSpeed, 3);
            Input.Release(KeyCode.F);
            Run("wait 0.1");
            Assert.InRange(goku.Ki, 25f, 27f);
            Assert.Equal(1f, P(0).data.stats.movementSpeed, 3);

            goku.Ki = 0f;
            Run("press 0 Q");
            // Each refused move shows its reason: no ki, no target for Instant Transmission, and a
            // sealed hero.
            Assert.Contains("Not enough ki! (F to charge)", Texts());
            goku.Ki = goku.MaxKi;
            Run("wait 0.5", "press 0 E", "wait 0.5");
            Assert.Contains("Instant Transmission: no target", Texts());
            // The second Q press is what makes the Kamehameha message appear; the assertion prints
            // all messages if it is missing.
            Run("press 0 Q", "wait 0.5", "press 0 Q");
            Assert.True(Texts().Any(t => t.StartsWith("Kamehameha: ")), string.Join("|", Texts()));
            HeroSeal.Hold(P(0), 2f);
            Run("wait 0.5", "press 0 R");
            Assert.Contains("Chakra sealed!", Texts());
            NoErrors();
        }

        [Fact]
        public void J38_Ultimate_fills_by_fighting_and_lands_after_the_cut_in()
        {
            Hero goku = Pick("Goku");
            goku.Ult = 0f;
            Fire();
            float afterDealing = goku.Ult;
            // Dealing a single hit already fills more than 1 point of ultimate, and taking 20
            // damage adds at least 10 more.
            Assert.True(afterDealing > 1f);
            Run("hit 0 20");
            Assert.True(goku.Ult >= afterDealing + 10f);
            Run("press 0 T");
            // Pressing T with a part-filled gauge gives a message starting with "Ultimate: ".
            Assert.Contains(Texts(), t => t.StartsWith("Ultimate: "));

            Fresh();
            Hero vegeta = Pick("Vegeta");
            vegeta.Ult = Hero.UltMax;
            Run("wait 1.5", "press 0 T", "wait 0.3");
            Assert.Single(Object.FindObjectsOfType<CutIn>());
            // While the cut-in plays the enemy is still untouched at 100; the ultimate lands only
            // after the 3-second wait.
            Assert.Equal(100f, P(1).data.health);
            Run("wait 3");
            Assert.True(P(1).data.health < 100f);
            NoErrors();
        }

        [Fact]
        public void J39_Limit_Break_transforms_for_the_form_time_then_reverts()
        {
            Hero ssj = Become("Goku>Super Saiyan Goku");
            // The form starts with 18 to 20 seconds left, so waiting 20.5 seconds is always past
            // its end.
            Assert.InRange(ssj.FormLeft, 18f, 20f);
            Assert.NotNull(P(0).GetComponent<Empowered>());
            Assert.NotNull(P(0).GetComponent<Flight>());
            // Ultra Instinct needs a second Limit Break.
            Assert.Null(ssj.NextForm);
            Run("wait 20.5");
            Assert.Equal("Goku", Hero.Main(P(0)).Title);
            Assert.Contains("POWER FADES...", Texts());
            Assert.Null(P(0).GetComponent<Flight>());
            NoErrors();
        }

        [Fact]
        public void J40_J45_Crossover_Episode_brings_a_partner_once_whose_move_G_fires_then_cools_down()
        {
            Pick("Goku");
            Run("pick 0 Crossover Episode", "wait 0.5");
            Hero partner = Hero.AssistOf(P(0));
            Assert.NotNull(partner);
            Assert.NotEqual("Dragon Ball", partner.Info.Anime);
            Assert.DoesNotContain(Host.Offers(P(0)), c => c.cardName == "Crossover Episode");
            Run("move 1 2 0.5", "press 0 G", "wait 2");
            // The enemy is moved into range first so the partner's move can reach it; the message
            // names the partner if it misses.
            Assert.True(P(1).data.health < 100f, partner.Title + "'s assist missed");
            // After the 2-second wait the assist cooldown reads 12 to 13.5 seconds.
            Assert.InRange(Hero.Main(P(0)).AssistLeft, 12f, 13.5f);
            Run("press 0 G");
            Assert.Contains(Texts(), t => t.StartsWith("Assist: "));
            NoErrors();
        }

        [Fact]
        public void J41_Three_quick_hits_show_the_combo_counter_for_each_combo()
        {
            // Every class's chain lands its three hits: the Shinobi throws kunai, the Caster bolts,
            // the Swordsman slashes.
            foreach (string title in new[] { "Killua", "Gojo", "Rengoku" })
            {
                Fresh();
                Pick(title);
                // Two hits show no counter; the third hit shows it for 3.
                Fire(); Fire();
                Assert.DoesNotContain(Texts(), t => t.Contains("HIT COMBO"));
                Fire();
                Assert.Contains("<size=150%>3</size> HIT COMBO!", Texts());
            }
            // A second combo of the same length is shown again.
            Run("wait 2.5");
            Assert.DoesNotContain(Texts(), t => t.Contains("HIT COMBO"));
            P(1).data.health = 100f; // the first combo nearly killed the enemy
            Fire(); Fire(); Fire();
            Assert.Contains("<size=150%>3</size> HIT COMBO!", Texts());
            NoErrors();
        }

        [Fact]
        public void J42_Resistance_scales_incoming_hits_and_the_victim_gains_ultimate()
        {
            Hero zenitsu = Pick("Zenitsu");
            zenitsu.Ki = zenitsu.MaxKi;
            zenitsu.Ult = 0f;
            // Zenitsu's R gives the resistance that the next hits test.
            Run("press 0 R", "wait 0.2");
            float hp = P(0).data.health;
            Run("hit 0 40");
            // A 40-damage hit takes only 0.65 of 40, which is 26 health, and the victim's ultimate
            // rises by 13 to 14.
            Assert.Equal(hp - 40f * 0.65f, P(0).data.health, 2);
            Assert.InRange(zenitsu.Ult, 13f, 14f);
            DamageResist.Apply(P(0), 0.01f, 2f, Color.white);
            Run("hit 0 40");
            // With a second resistance applied through DamageResist.Apply, the same hit still
            // costs 26.
            Assert.Equal(hp - 40f * 0.65f, P(0).data.health, 2);
            NoErrors();
        }
    }
}
