/*
 * Checks which cards the host offers a player and what a hero card pick does to that player. Each
 * test drives the game through Play's command strings (Run) and reads the offers back as card
 * names, so the assertions compare plain strings in the order the host gives them.
 */
using System.Linq;
using Xunit;

namespace AnimeCrossoverClash.Tests
{
    public class CardTests : Play
    {
        /// <summary>
        /// Keeps the host's order, so an array comparison against it checks order as well as
        /// membership.
        /// </summary>
        static string[] Names(CardInfo[] cards) => cards.Select(c => c.cardName).ToArray();

        [Fact]
        public void J2_Offers_follow_the_card_gating()
        {
            Run("player 0", "player 1 5 0.5");
            string[] before = Names(Host.Offers(P(0)).ToArray());
            // Before any hero is picked the host offers 26 cards, hero cards among them, while
            // Plot Armor is held back.
            Assert.Equal(26, before.Length);
            Assert.Contains("Isekai Truck", before);
            Assert.Contains("Sung Jinwoo", before);
            Assert.DoesNotContain("Plot Armor", before);

            Run("pick 0 Goku");
            // Once Goku is held, the offers shrink to exactly these nine cards in this order, and
            // no hero card is among them.
            string[] after = Names(Host.Offers(P(0)).ToArray());
            Assert.Equal(new[] { "Limit Break", "Crossover Episode", "Reincarnation", "Final Episode", "Plot Armor",
                "Main Character Energy", "Rival", "Training Arc", "Iron Fist Discipline" }, after);
            // A teammate brings Power of Friendship.
            Run("player 0 2 0.5");
            Assert.Contains("Power of Friendship", Names(Host.Offers(P(0)).ToArray()));
        }

        [Fact]
        public void J3_A_hero_pick_adds_the_hero_and_its_stats_and_refuses_a_second_hero()
        {
            Run("player 0");
            // Run returns the game's replies, so the pick is confirmed by its message rather than
            // by the card list alone.
            Assert.Contains("player 0 picks Rengoku", Run("pick 0 Rengoku"));
            Assert.IsType<RengokuHero>(Hero.Main(P(0)));
            // Rengoku's Health +25% and Damage +10% turn a base of 100 health into 125 and a gun
            // damage of 1 into 1.1.
            Assert.Equal(125f, P(0).data.maxHealth, 3);
            Assert.Equal(1.1f, P(0).data.weaponHandler.gun.damage, 3);
            // A second hero pick is refused with a message and adds no second Hero component.
            Assert.Contains("Goku is not offered to player 0", Run("pick 0 Goku"));
            Assert.Single(P(0).GetComponents<Hero>());

            CardInfo rengoku = P(0).data.currentCards[0];
            Assert.Equal("<b>Demon Slayer</b> - Swordsman. The Flame Hashira. Set your heart ablaze!", rengoku.cardDestription);
            Assert.Equal(new[] { "Health +25%", "Damage +10%", "Passive Set your heart ablaze: combo hits burn", "Q Unknowing Fire",
                "E Rising Scorching Sun", "R Flame Tiger", "ULT T Ninth Form: Rengoku" },
                rengoku.cardStats.Select(s => s.stat + " " + s.amount).ToArray());
            CardInfo goku = HeroRegistry.All.First(e => e.Title == "Goku").Card;
            // Goku's last card stat names the form that Limit Break leads to.
            Assert.Equal("Limit Break Super Saiyan Goku", goku.cardStats.Last().stat + " " + goku.cardStats.Last().amount);
            NoErrors();
        }
    }
}
