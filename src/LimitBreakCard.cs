/*
 * Grants only a 1.15 health multiplier when drafted; its stat lines advertise a transformation
 * triggered by a full ultimate gauge and holding the configured Charge input.
 */
using UnityEngine;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    // Unlocks the transformation: full ultimate + hold Charge.
    public class LimitBreakCard : CustomCard
    {
        public const string CardTitle = "Limit Break";
        private const float HealthBonus = 1.15f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // Stackable, and each copy multiplies health again.
            cardInfo.allowMultiple = true;
            statModifiers.health = HealthBonus;
        }

        // No instant payout.
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }

        protected override string GetTitle() { return CardTitle; }
        protected override string GetDescription() { return "You've found a new power. With a full ultimate gauge, hold Charge to transform: Super Saiyan, Bankai, Gear 5..."; }
        protected override UnityEngine.GameObject GetCardArt() { return CardArt.Get("limit_break_cardart.png"); }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Rare; }
        /// <summary>
        /// The input name comes from HeroConfig.ChargeLabel, so the card text follows the
        /// configured binding.
        /// </summary>
        protected override CardInfoStat[] GetStats() { return new[] { CardArt.Stat(true, "Transformation", "unlocked"), CardArt.Stat(true, "Full gauge + hold " + HeroConfig.ChargeLabel, "transform"), CardArt.Stat(true, "Health", CardArt.Percent(HealthBonus)) }; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.EvilPurple; }
        public override string GetModName() { return Plugin.ModName; }
    }
}
