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

        /// <summary>The floating texts on show.</summary>
        protected string[] Texts() => UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshPro>().Select(t => t.text).ToArray();

        /// <summary>Runs the lines and gives back everything they printed.</summary>
        protected List<string> Run(params string[] lines) => lines.SelectMany(l => Host.Run(l)).ToList();

        protected Player P(int id) => Host.Player(id);

        protected void NoErrors() => Assert.Empty(Host.Errors);
    }
}
