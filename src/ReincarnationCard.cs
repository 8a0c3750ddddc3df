/*
 * Swaps the main hero for another random one. On the host, Story calls pick first, which records
 * the old hero and chooses a replacement, and then remove, which returns the old card. Story
 * removes that card, waits 0.3 s, and adds the new one. Every client also destroys persistent
 * non-assist Hero components.
 */
using UnityEngine;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    // Reincarnate into a *different* series: swap the main character for another random hero.
    public class ReincarnationCard : CustomCard
    {
        public const string CardTitle = "Reincarnation";
        private const float HealthBonus = 1.15f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            cardInfo.allowMultiple = true;
            statModifiers.health = HealthBonus;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // Shared by both callbacks. This depends on Story calling pick before remove; in the
            // other order, remove would see null and leave the old card.
            HeroRegistry.Entry old = null;
            Story.Grant(player, CardTitle, delegate
            {
                old = HeroRegistry.HeroOf(player);
                // No hero: pick and remove both yield null, so nothing is swapped and only the
                // health bonus applies.
                if (old == null) return null;
                // Example: with hero A, Random returns entry B; Story removes A's card, waits,
                // then adds B's card.
                var entry = HeroRegistry.Random(player, old, false);   // a *different* series
                return entry == null ? null : entry.Card;
            }, delegate
            {
                return old == null ? null : old.Card;
            });
            // Runs right away on every client, before the host's delayed swap; assists survive.
            foreach (var h in player.GetComponents<Hero>()) if (h.keepWithoutCard && !h.IsAssist) Object.Destroy(h);
        }

        protected override string GetTitle() { return CardTitle; }
        protected override string GetDescription() { return "Reborn in yet another world. Your hero is swapped for a different random one."; }
        protected override UnityEngine.GameObject GetCardArt() { return CardArt.Get("reincarnation_cardart.png"); }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardInfoStat[] GetStats() { return new[] { CardArt.Stat(true, "Hero", "swapped for another"), CardArt.Stat(true, "Health", CardArt.Percent(HealthBonus)) }; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.NatureBrown; }
        public override string GetModName() { return Plugin.ModName; }
    }
}
