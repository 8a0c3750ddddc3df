/*
 * Gives an assist partner instead of a card. On the host, Story.Grant runs the final callback once
 * per newly counted copy, and that callback picks a registry entry and sends its title through
 * HeroNet.SendAssistSet.
 */
using UnityEngine;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    // Worlds collide: a partner hero from another series joins as an assist.
    public class CrossoverEpisodeCard : CustomCard
    {
        public const string CardTitle = "Crossover Episode";

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // Only one copy can be drafted, so Story's per-copy counter for this title never
            // passes one.
            cardInfo.allowMultiple = false;
            statModifiers.health = 1.1f;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // Both pick and remove return nothing, so Story adds and removes no card; only the
            // callback below does work.
            Story.Grant(player, CardTitle, delegate { return null; }, null, delegate
            {
                // Passes the player's current hero and true as the third argument; the other
                // cards' Random calls pass false.
                var entry = HeroRegistry.Random(player, HeroRegistry.HeroOf(player), true);
                // If no entry is found, no assist is set and only the health bonus remains.
                if (entry != null) HeroNet.SendAssistSet(player, entry.Title);
            });
        }

        protected override string GetTitle() { return CardTitle; }
        protected override string GetDescription() { return "Worlds collide! A hero from another series becomes your partner. Press Assist and they jump in."; }
        protected override UnityEngine.GameObject GetCardArt() { return CardArt.Get("crossover_episode_cardart.png"); }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Rare; }
        protected override CardInfoStat[] GetStats() { return new[] { CardArt.Stat(true, "Assist partner", "another series"), CardArt.Stat(true, "Assist " + HeroConfig.AssistLabel, "their signature move"), CardArt.Stat(true, "Health", "+10%") }; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.ColdBlue; }
        public override string GetModName() { return Plugin.ModName; }
    }
}
