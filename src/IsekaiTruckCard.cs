/*
 * Awakens a random hero in addition to any the player already has. On the host, after Story's
 * delay, the pick callback returns that hero's card, and Story adds it without removing anything.
 */
using UnityEngine;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    // Reincarnate as another anime hero (additive -- keeps any existing hero).
    public class IsekaiTruckCard : CustomCard
    {
        public const string CardTitle = "Isekai Truck";
        private const float HealthBonus = 1.1f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // Stackable; each copy beyond those already counted by Story triggers its own pick.
            cardInfo.allowMultiple = true;
            statModifiers.health = HealthBonus;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // Runs only on the host, 0.2 s after the card is added, and only when Story sees a new
            // copy.
            Story.Grant(player, CardTitle, delegate
            {
                // When CanAwaken refuses, the pick yields null, Story adds no card, and the 1.1
                // health multiplier is all the player gets.
                if (!HeroRegistry.CanAwaken(player)) return null;
                // Passes null where Reincarnation passes the old hero, so no entry is singled out
                // here.
                var entry = HeroRegistry.Random(player, null, false);
                return entry == null ? null : entry.Card;
            }, null);
        }

        protected override string GetTitle() { return CardTitle; }
        protected override string GetDescription() { return "Truck-kun sends you to another world. You're reborn as a random anime hero."; }
        protected override UnityEngine.GameObject GetCardArt() { return CardArt.Get("isekai_truck_cardart.png"); }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardInfoStat[] GetStats() { return new[] { CardArt.Stat(true, "Hero", "random"), CardArt.Stat(true, "Health", CardArt.Percent(HealthBonus)) }; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.FirepowerYellow; }
        public override string GetModName() { return Plugin.ModName; }
    }
}
