using UnityEngine;
using Xunit;

namespace AnimeCrossoverClash.Tests
{
    /// <summary>J4 to J34: each hero and form, reached as a player reaches it, lands a move on an
    /// enemy in reach.</summary>
    public class HeroTests : Play
    {
        [Theory]
        // DragonBall.cs, Mustang.cs and RengokuCard.cs
        [InlineData("Goku", "Q")]
        [InlineData("Goku>Super Saiyan Goku", "T")]
        [InlineData("Goku>Super Saiyan Goku>Ultra Instinct Goku", "T")]
        [InlineData("Vegeta", "T")]
        [InlineData("Roy Mustang", "T")]
        [InlineData("Rengoku", "T")]
        // Ichigo.cs, Gear5LuffyHero.cs, KuramaNarutoHero.cs and the character files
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

            // Gojo's Infinity: a block erases a shot on its way and makes the next hit do nothing.
            Fresh();
            Become("Gojo");
            Run("move 1 6 0.5", "aim 1 -1 0", "fire 1", "block 0");
            Assert.Equal(9999f, Object.FindObjectOfType<ProjectileHit>().transform.position.x);
            Assert.Contains("player 0 health " + P(0).data.health, Run("wait 0.4", "hit 0 30 1"));

            // Ultra Instinct steps aside from a shot.
            Fresh();
            Become("Goku>Super Saiyan Goku>Ultra Instinct Goku");
            Run("move 1 6 0.5", "aim 1 -1 0", "fire 1", "wait 0.1");
            Assert.Contains("...", Texts());
            Run("wait 0.5");
            Assert.Equal(P(0).data.maxHealth, P(0).data.health);

            // Itachi's Susanoo grabs a shot and sends a volley back at the shooter.
            Fresh();
            Hero itachi = Become("Itachi");
            itachi.Ult = Hero.UltMax;
            P(1).data.weaponHandler.gun.projectileSpeed = 0.1f;
            Run("move 1 -10 0.5", "press 0 T", "fire 1", "wait 3");
            Assert.Equal(P(0).data.maxHealth, P(0).data.health);
            Assert.True(P(1).data.health < 100f);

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
