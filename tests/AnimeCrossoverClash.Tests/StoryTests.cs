/*
 * Covers the story, trope and class cards, picked the way the game offers them. Each test picks
 * cards through Run commands and then checks the hero, the card list, the offers or the
 * multipliers that HeroStats reports. Offered asks the host each time, so it shows the offers
 * after every earlier pick.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace AnimeCrossoverClash.Tests
{
    /// <summary>J43 to J56: story, trope and class cards, picked as the game offers them.</summary>
    public class StoryTests : Play
    {
        /// <summary>
        /// True when the host's current offers to player p include a card with this exact name.
        /// </summary>
        bool Offered(int p, string title) => Host.Offers(P(p)).Any(c => c.cardName == title);

        [Fact]
        public void J43_Isekai_Truck_gives_a_hero_less_player_a_random_hero()
        {
            Run("player 0", "pick 0 Isekai Truck", "wait 0.5");
            Hero h = Hero.Main(P(0));
            Assert.NotNull(h);
            // The random hero starts with 110 times its health factor as maximum health; a factor
            // of 1.25, for example, would give 137.5.
            Assert.Equal(110f * h.Info.Health, P(0).data.maxHealth, 2);
            Assert.Contains(P(0).data.currentCards, c => c.cardName == h.Title);
            // Isekai Truck is not offered again once the player has a hero.
            Assert.False(Offered(0, "Isekai Truck"));
            NoErrors();
        }

        [Fact]
        public void J44_Limit_Break_is_offered_while_the_chain_has_steps()
        {
            // One Limit Break a step: Goku's chain has two.
            Pick("Goku");
            // NextForm stays null until a Limit Break has been picked; each Limit Break opens one
            // more step of the chain.
            Assert.Null(HeroRegistry.NextForm(P(0), "Goku"));
            Run("pick 0 Limit Break");
            Assert.Equal("Super Saiyan Goku", HeroRegistry.NextForm(P(0), "Goku").Title);
            Assert.Null(HeroRegistry.NextForm(P(0), "Super Saiyan Goku"));
            Assert.True(HeroRegistry.CanLimitBreak(P(0)));
            Run("pick 0 Limit Break");
            Assert.Equal("Ultra Instinct Goku", HeroRegistry.NextForm(P(0), "Super Saiyan Goku").Title);
            // After the second Limit Break, Goku's chain has no more steps, so a third pick is
            // refused.
            Assert.False(HeroRegistry.CanLimitBreak(P(0)));
            Assert.Contains("Limit Break is not offered to player 0", Run("pick 0 Limit Break"));
            // A hero with no form is never offered one.
            Fresh();
            Pick("Sasuke");
            Assert.False(Offered(0, "Limit Break"));
        }

        [Fact]
        public void J46_Reincarnation_swaps_the_hero_for_another()
        {
            Pick("Levi");
            Run("pick 0 Reincarnation", "wait 3");
            Hero h = Hero.Main(P(0));
            Assert.NotEqual("Levi", h.Title);
            // The old hero's card is removed and the new hero's card is added, so the player still
            // holds one hero.
            Assert.DoesNotContain(P(0).data.currentCards, c => c.cardName == "Levi");
            Assert.Contains(P(0).data.currentCards, c => c.cardName == h.Title);
            Assert.Single(P(0).GetComponents<Hero>());
            // Each new copy pays out once more.
            Run("pick 0 Reincarnation", "wait 3");
            Assert.NotEqual(h.Title, Hero.Main(P(0)).Title);
            // HeroStats counts both copies of Reincarnation, and the second copy swaps the hero
            // again.
            Assert.Equal(2, HeroStats.Count(P(0), "Reincarnation"));
            NoErrors();
        }

        [Fact]
        public void J47_Final_Episode_ends_the_hero_and_gives_the_gun_back()
        {
            Pick("Denji");
            Run("pick 0 Final Episode", "wait 3");
            Assert.Null(Hero.Main(P(0)));
            // Without a hero, the player is offered hero cards again.
            Assert.True(Offered(0, "Gojo"));
            // Final Episode's own +10% damage stays; the hero's is gone.
            Assert.Equal(Gun.BulletDamage * 1.1f, Fire(), 2);
            NoErrors();
        }

        [Fact]
        public void J48_Plot_Armor_saves_once_a_point()
        {
            Pick("Zoro");
            Run("pick 0 Plot Armor", "hook point-start", "hit 0 500");
            // The point-start hook arms Plot Armor, so a 500-damage hit leaves 1 health and shows
            // its message.
            Assert.Equal(1f, P(0).data.health);
            Assert.Contains("PLOT ARMOR!", Texts());
            Run("hook point-start", "hit 0 500");
            Assert.Equal(1f, P(0).data.health);
            Run("hit 0 500");
            // A second hit in the same point finds it used up and kills the player.
            Assert.True(P(0).data.dead);
            NoErrors();
        }

        [Fact]
        public void J49_Power_of_Friendship_needs_a_teammate_near()
        {
            Pick("Luffy");
            // Luffy has no teammate yet, so the card is not offered.
            Assert.False(Offered(0, "Power of Friendship"));
            Run("player 0 30 0.5", "pick 0 Power of Friendship");
            float damage = HeroStats.DamageMult(P(0)), ki = HeroStats.KiRegenMult(P(0));
            Run("move 2 5 0.5");
            // Moving the teammate near raises damage by 1.25 times and ki regen by 1.5 times.
            Assert.Equal(damage * 1.25f, HeroStats.DamageMult(P(0)), 3);
            Assert.Equal(ki * 1.5f, HeroStats.KiRegenMult(P(0)), 3);
        }

        [Fact]
        public void J50_to_J52_Tropes_scale_the_gauge_rival_damage_and_training()
        {
            Hero h = Pick("Gon");
            Run("pick 0 Main Character Energy");
            // Main Character Energy makes ultimate gain 1.5 times the configured multiplier.
            Assert.Equal(1.5f * HeroConfig.UltGainMult, HeroStats.UltGainMult(P(0)), 3);

            Run("pick 0 Rival", "hit 0 10 1");
            // Against player 1, damage is 1.3 times the general multiplier.
            Assert.Equal(HeroStats.DamageMult(P(0)) * 1.3f, HeroStats.DamageMult(P(0), P(1)), 3);

            float damage = HeroStats.DamageMult(P(0)), ki = HeroStats.KiRegenMult(P(0));
            Run("pick 0 Training Arc", "pick 0 Training Arc", "pick 0 Training Arc");
            // After three Training Arcs Gon has 190 maximum ki, 1.6 times the ki regen and 1.15
            // times the damage, and the card is no longer offered.
            Assert.Equal(190f, h.MaxKi);
            Assert.Equal(ki * 1.6f, HeroStats.KiRegenMult(P(0)), 3);
            Assert.Equal(damage * 1.15f, HeroStats.DamageMult(P(0)), 3);
            Assert.False(Offered(0, "Training Arc"));
        }

        [Fact]
        public void J53_to_J56_Class_cards_reach_their_class_only()
        {
            Pick("Deku");
            float plain = Fire();
            // Way of the Blade is not offered to Deku.
            Assert.False(Offered(0, "Way of the Blade"));
            Run("wait 1", "pick 0 Iron Fist Discipline");
            // The one-second wait lets the chain start over, so the shot is compared with the same
            // first step: 1.4 times as strong.
            Assert.Equal(plain * 1.4f, Fire(), 2);

            Fresh();
            Pick("Zoro");
            // Zoro's Fire(4.4f) deals nothing before Way of the Blade and some damage after it.
            Assert.Equal(0f, Fire(4.4f));
            Run("wait 1", "pick 0 Way of the Blade");
            Assert.True(Fire(4.4f) > 0f);

            Fresh();
            Pick("Itachi");
            Run("fire 0");
            int kunai = Object.FindObjectsOfType<HeroProjectile>().Length;
            Run("wait 2", "pick 0 Shinobi Arts", "fire 0");
            // With Shinobi Arts, one basic attack leaves one more projectile in the scene.
            Assert.Equal(kunai + 1, Object.FindObjectsOfType<HeroProjectile>().Length);

            Fresh();
            Hero mustang = Pick("Roy Mustang");
            float cost = mustang.MoveCost(0);
            Run("pick 0 Arcane Overflow");
            // Arcane Overflow cuts the first move's cost to 0.75 of its old value.
            Assert.Equal(cost * 0.75f, mustang.MoveCost(0), 3);
            NoErrors();
        }
    }
}
