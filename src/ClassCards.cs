/*
 * Maps each hero class to the title of its class card and back, and defines the shared behavior of
 * those cards: one copy per player, a stat change applied at setup, and art, description and
 * rarity derived from the class. The title constants link the two halves. Cards get their title
 * through Title, and the pick filter recognizes them by that same name through ClassOf.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    // show up in ordinary card picks only for players whose hero is of that class
    public static class ClassCards
    {
        public const string Brawler = "Iron Fist Discipline";
        public const string Swordsman = "Way of the Blade";
        public const string Shinobi = "Shinobi Arts";
        public const string Caster = "Arcane Overflow";

        public static string Title(HeroClass c)
        {
            // Any class without its own case, Brawler included, gets the Brawler title.
            switch (c)
            {
                case HeroClass.Swordsman: return Swordsman;
                case HeroClass.Shinobi: return Shinobi;
                case HeroClass.Caster: return Caster;
                default: return Brawler;
            }
        }

        public static HeroClass? ClassOf(CardInfo card)
        {
            if (card == null) return null;
            // Matches on the exact card title, so renaming a constant changes both the card's
            // title and how it is recognized. Any other card yields null.
            switch (card.cardName)
            {
                case Brawler: return HeroClass.Brawler;
                case Swordsman: return HeroClass.Swordsman;
                case Shinobi: return HeroClass.Shinobi;
                case Caster: return HeroClass.Caster;
                default: return null;
            }
        }
    }

    public abstract class ClassCard : UnboundLib.Cards.CustomCard
    {
        protected abstract HeroClass Class { get; }
        protected abstract string Flavor { get; }
        protected abstract CardInfoStat[] Lines { get; }

        protected virtual void Stats(Gun gun, CharacterStatModifiers statModifiers, Block block) { }

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats,
            CharacterStatModifiers statModifiers, Block block)
        {
            // Limits a player to one copy of each class card. Stats then lets a subclass write its
            // multipliers into the stat objects being set up.
            cardInfo.allowMultiple = false;
            Stats(gun, statModifiers, block);
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }

        protected override string GetTitle() { return ClassCards.Title(Class); }
        /// <summary>
        /// For the Swordsman card this reads "Nothing you can't cut. Only for Swordsman heroes."
        /// </summary>
        protected override string GetDescription() { return Flavor + " Only for " + Class + " heroes."; }
        /// <summary>
        /// Art is looked up by the lowercased class name, for example class_swordsman_cardart.png
        /// in the assembly folder. If that file can't be loaded, CardArt.Get returns null here.
        /// </summary>
        protected override UnityEngine.GameObject GetCardArt() { return CardArt.Get("class_" + Class.ToString().ToLower() + "_cardart.png"); }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardInfoStat[] GetStats() { return Lines; }
        public override string GetModName() { return Plugin.ModName; }
    }

    public class IronFistCard : ClassCard
    {
        protected override HeroClass Class { get { return HeroClass.Brawler; } }
        protected override string Flavor { get { return "Fists forged by a thousand fights."; } }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DestructiveRed; }
        /// <summary>
        /// A health multiplier of 1.25 matches the "+25%" health line below.
        /// </summary>
        protected override void Stats(Gun gun, CharacterStatModifiers statModifiers, Block block) { statModifiers.health = 1.25f; }
        protected override CardInfoStat[] Lines { get { return new[] { CardArt.Stat(true, "Combo damage", "+40%"), CardArt.Stat(true, "Health", "+25%") }; } }
    }

    public class WayOfTheBladeCard : ClassCard
    {
        protected override HeroClass Class { get { return HeroClass.Swordsman; } }
        protected override string Flavor { get { return "Nothing you can't cut."; } }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.TechWhite; }
        /// <summary>
        /// A block cooldown multiplier of 0.85 matches the "-15%" line below.
        /// </summary>
        protected override void Stats(Gun gun, CharacterStatModifiers statModifiers, Block block) { block.cdMultiplier = 0.85f; }
        protected override CardInfoStat[] Lines { get { return new[] { CardArt.Stat(true, "Slash reach", "+30%"), CardArt.Stat(true, "Block cooldown", "-15%") }; } }
    }
}
