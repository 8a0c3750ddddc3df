using Xunit;

namespace AnimeCrossoverClash.Tests
{
    /// <summary>J4 to J34: each hero and form, reached as a player reaches it, lands a move on an
    /// enemy in reach.</summary>
    public class HeroTests : Play
    {
        [Theory]
        // HeroDefense.cs
        [InlineData("Goku", "Q")]
        [InlineData("Goku>Super Saiyan Goku", "T")]
        [InlineData("Goku>Super Saiyan Goku>Ultra Instinct Goku", "T")]
        [InlineData("Vegeta", "T")]
        [InlineData("Roy Mustang", "T")]
        [InlineData("Rengoku", "T")]
        // StarterCore.cs, Gear5LuffyHero.cs, KuramaNarutoHero.cs and the character files
        [InlineData("Ichigo", "T")]
        [InlineData("Ichigo>Bankai Ichigo", "T")]
        [InlineData("Naruto", "T")]
        [InlineData("Naruto>Kurama Mode Naruto", "E")]
        [InlineData("Sasuke", "T")]
        [InlineData("Itachi", "T")]
        [InlineData("Luffy", "T")]
        [InlineData("Luffy>Gear 5 Luffy", "T")]
        [InlineData("Zoro", "T")]
        [InlineData("Gojo", "T")]
        [InlineData("Sukuna", "T")]
        [InlineData("Yuji Itadori", "T")]
        [InlineData("Tanjiro", "T")]
        [InlineData("Zenitsu", "T")]
        [InlineData("Deku", "T")]
        [InlineData("Bakugo", "T")]
        [InlineData("Todoroki", "T")]
        [InlineData("Levi", "T")]
        [InlineData("Eren", "T")]
        [InlineData("Saitama", "T")]
        [InlineData("Gon", "T")]
        [InlineData("Gon>Adult Gon", "T")]
        [InlineData("Killua", "T")]
        [InlineData("Denji", "T")]
        [InlineData("Sung Jinwoo", "T")]
        public void Hero_move_lands_on_an_enemy_in_reach(string path, string key)
        {
            Hero h = Become(path);
            h.Ki = h.MaxKi;
            h.Ult = Hero.UltMax;
            Run("move 0 0 0.5", "move 1 2 0.5", "press 0 " + key, "wait 4");
            Assert.True(P(1).data.health < 100f, path + " " + key + " left the enemy at " + P(1).data.health);
            NoErrors();
        }

        [Fact]
        public void Passives_show_where_their_code_says()
        {
            // Vegeta's pride: +25% damage below half health.
            Hero vegeta = Become("Vegeta");
            float whole = HeroStats.DamageMult(P(0));
            Run("hit 0 70");
            Assert.Equal(whole * 1.25f, HeroStats.DamageMult(P(0)), 3);

            // Eren regenerates 2 health a second once hurt.
            Fresh();
            Become("Eren");
            Run("hit 0 50");
            float hurt = P(0).data.health;
            Run("wait 2.1");
            Assert.Equal(hurt + 4f, P(0).data.health, 1);

            // Gojo's Infinity: a block makes the next hit do nothing.
            Fresh();
            Become("Gojo");
            Run("block 0");
            Assert.Contains("player 0 health " + P(0).data.health, Run("wait 0.4", "hit 0 30 1"));

            // Sasuke's block gives 15 ki on top of every hero's 15.
            Fresh();
            Hero sasuke = Become("Sasuke");
            sasuke.Ki = 0f;
            Run("block 0");
            Assert.InRange(sasuke.Ki, 30f, 31f);

            // Saitama's charge gives no ki (another hero's gives 40 a second).
            Fresh();
            Hero saitama = Become("Saitama");
            float ki = saitama.Ki;
            Run("hold 0 F 0.5");
            Assert.InRange(saitama.Ki, ki, ki + 2f);

            // Sung Jinwoo's kill: 50 ki and a shadow soldier.
            Fresh();
            Hero jinwoo = Become("Sung Jinwoo");
            jinwoo.Ki = 0f;
            Run("wait 0.6", "hit 1 200 0", "wait 0.6");
            Assert.True(jinwoo.Ki >= 50f);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Minion>());
            NoErrors();
        }
    }
}
