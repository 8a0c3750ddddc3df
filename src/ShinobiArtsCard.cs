/*
 * Shinobi class card whose setup applies a 1.2 movement speed multiplier; the extra kunai in its
 * stat lines is not set by this Stats override.
 */
using UnityEngine;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    // Shinobi class card: extra kunai and movement speed.
    public class ShinobiArtsCard : ClassCard
    {
        protected override HeroClass Class { get { return HeroClass.Shinobi; } }
        protected override string Flavor { get { return "Those who break the rules are scum, but those who abandon their friends are worse."; } }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.EvilPurple; }

        protected override void Stats(Gun gun, CharacterStatModifiers statModifiers, Block block)
        {
            // Matches the "+20%" movement line; the kunai line has no stat change here.
            statModifiers.movementSpeed = 1.2f;
        }

        protected override CardInfoStat[] Lines { get { return new[] { CardArt.Stat(true, "Kunai", "+1 per throw"), CardArt.Stat(true, "Movement speed", "+20%") }; } }
    }
}
