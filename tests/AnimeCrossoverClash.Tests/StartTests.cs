/*
 * Checks what plug-in start leaves behind: 39 built cards, 31 registry entries of which 6 are
 * forms, a log line, a config file with four sections, two patched methods, one HUD and no boot
 * errors.
 */
using System.IO;
using System.Linq;
using HarmonyLib;
using UnboundLib.Cards;
using Xunit;

namespace AnimeCrossoverClash.Tests
{
    public class StartTests : Play
    {
        [Fact]
        public void J1_Start_builds_the_cards_forms_settings_and_patches()
        {
            Assert.Equal(39, CustomCard.BuiltCards.Count);
            Assert.Equal(31, HeroRegistry.All.Count);
            Assert.Equal(6, HeroRegistry.All.Count(e => e.IsForm));
            Assert.Contains(Host.PluginLog, l => l.Contains("cards registered (31 heroes and forms)"));
            string cfg = File.ReadAllText(Path.Combine("BepInEx", "config", Plugin.ModId + ".cfg"));
            foreach (string section in new[] { "[Controls]", "[Presentation]", "[Gameplay]", "[Heroes]" }) Assert.Contains(section, cfg);
            Assert.Equal(2, Harmony.GetAllPatchedMethods().Count());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<HeroHud>());
            Assert.Empty(Host.BootErrors);
        }
    }
}
