using System.Collections.Generic;
using System.Linq;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AnimeCrossoverClash.Tests
{
    /// <summary>The plug-in keeps static state: it is booted once through the host, and each test
    /// starts with the players of the last test gone.</summary>
    [Collection("Game")]
    public abstract class Play
    {
        protected readonly Host Host = Host.Boot();

        protected Play()
        {
            Fresh();
            Host.Errors.Clear();
        }

        /// <summary>Ends the point, takes every player away and starts a new game.</summary>
        protected void Fresh()
        {
            Host.Run("hook point-end");
            Host.Run("hook game-start");
            foreach (Player p in PlayerManager.instance.players) UnityEngine.Object.DestroyImmediate(p.gameObject);
            PlayerManager.instance.players.Clear();
            Host.Run("wait 0.5");
        }

        /// <summary>Player 0 picks the hero card, with an enemy (player 1) standing at x.</summary>
        protected Hero Pick(string title, float enemyX = 2f)
        {
            Run("player 0", "player 1 " + enemyX + " 0.5", "pick 0 " + title, "wait 0.5");
            return Hero.Main(P(0));
        }

        /// <summary>Picks the first title's card, then climbs each further form with a Limit Break
        /// card, a full gauge and the charge key held.</summary>
        protected Hero Become(string path)
        {
            string[] titles = path.Split('>');
            Pick(titles[0]);
            foreach (string form in titles.Skip(1))
            {
                Run("pick 0 Limit Break", "wait 0.2");
                Hero.Main(P(0)).Ult = Hero.UltMax;
                Run("hold 0 F 1.3");
                Assert.Equal(form, Hero.Main(P(0)).Title);
            }
            return Hero.Main(P(0));
        }

        /// <summary>Fires the basic attack at the enemy put back at x and gives its loss.</summary>
        protected float Fire(float x = 2f)
        {
            Run("move 1 " + x + " 0.5");
            float before = P(1).data.health;
            Run("fire 0", "wait 0.3");
            return before - P(1).data.health;
        }

        /// <summary>The floating texts on show.</summary>
        protected string[] Texts() => UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>().Select(t => t.text).ToArray();

        /// <summary>Runs the lines and gives back everything they printed.</summary>
        protected List<string> Run(params string[] lines) => lines.SelectMany(l => Host.Run(l)).ToList();

        protected Player P(int id) => Host.Player(id);

        protected void NoErrors() => Assert.Empty(Host.Errors);
    }
}
