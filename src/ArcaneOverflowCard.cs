/*
 * Caster class card whose setup applies a 1.1 health multiplier; the Ki discount is applied
 * elsewhere, by HeroStats.KiCostMult returning 0.75 for players holding a card named Arcane
 * Overflow.
 */
using UnityEngine;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    // Caster class card: every move costs less Ki.
    public class ArcaneOverflowCard : ClassCard
    {
        /// <summary>
        /// Matches the 0.75 literal in HeroStats.KiCostMult and the "-25%" line; changing one does
        /// not change the others.
        /// </summary>
        public const float KiCostMult = 0.75f;

        protected override HeroClass Class { get { return HeroClass.Caster; } }
        protected override string Flavor { get { return "Your reserves are bottomless."; } }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.MagicPink; }

        protected override void Stats(Gun gun, CharacterStatModifiers statModifiers, Block block)
        {
            statModifiers.health = 1.1f;
        }

        protected override CardInfoStat[] Lines { get { return new[] { CardArt.Stat(true, "Ki costs", "-25%"), CardArt.Stat(true, "Health", "+10%") }; } }
    }
}
