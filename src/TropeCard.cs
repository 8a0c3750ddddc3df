/*
 * Base for trope cards that only set an allowMultiple flag and stat multipliers at setup and do
 * nothing when added. Their gameplay effects are read elsewhere by card name: HeroStats handles
 * friendship, main-character energy, rival and training, and PlotArmor handles survival. Each
 * subclass supplies its title, art key, description, stat lines, and optional stacking and stats.
 */
using UnityEngine;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    // Cards that recolor the story's flow instead of giving abilities.
    // The bonuses are applied in HeroStats and PlotArmor; this base supplies the card plumbing.
    public abstract class TropeCard : CustomCard
    {
        /// <summary>
        /// Must match the name strings that HeroStats and PlotArmor look up, or the card shows but
        /// does nothing.
        /// </summary>
        protected abstract string Title { get; }
        protected abstract string ArtKey { get; }
        protected abstract string Description { get; }
        /// <summary>
        /// Display only; these values are not read back to apply effects.
        /// </summary>
        protected abstract CardInfoStat[] Lines { get; }
        /// <summary>
        /// Defaults to one copy per player; TrainingArcCard overrides this.
        /// </summary>
        protected virtual bool Multiple { get { return false; } }
        /// <summary>
        /// Empty by default, so the base grants no stat change.
        /// </summary>
        protected virtual void Stats(Gun gun, CharacterStatModifiers statModifiers, Block block) { }

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            cardInfo.allowMultiple = Multiple;
            Stats(gun, statModifiers, block);
        }

        /// <summary>
        /// Empty: effects come from name lookups at use time, not from anything done here.
        /// </summary>
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }

        protected override string GetTitle() { return Title; }
        protected override string GetDescription() { return Description; }
        /// <summary>
        /// Art path is the key plus "_cardart.png".
        /// </summary>
        protected override UnityEngine.GameObject GetCardArt() { return CardArt.Get(ArtKey + "_cardart.png"); }
        protected override CardInfoStat[] GetStats() { return Lines; }
        public override string GetModName() { return Plugin.ModName; }
    }

    // Survive a lethal hit once per round.
    public class PlotArmorCard : TropeCard
    {
        /// <summary>
        /// PlotArmor.Save matches this name. The first lethal hit each round is scaled to leave 1
        /// HP: for example, 40 HP hit for 55 becomes 39. Each player ID gets one save until
        /// ResetRound.
        /// </summary>
        public const string CardTitle = "Plot Armor";
        protected override string Title { get { return CardTitle; } }
        protected override string ArtKey { get { return "plot_armor"; } }
        protected override string Description { get { return "The main character can't lose before the final episode. Once a round, a finishing blow leaves you on 1 HP."; } }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Rare; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.FirepowerYellow; }
        protected override CardInfoStat[] Lines { get { return new[] { CardArt.Stat(true, "Lethal hit", "survive once per round") }; } }
    }

    // Strength and ki near a teammate.
    public class PowerOfFriendshipCard : TropeCard
    {
        public const string CardTitle = "Power of Friendship";
        /// <summary>
        /// HeroStats applies a literal 1.25 damage and 1.5 ki regen when a living teammate other
        /// than the player is within 8 units.
        /// </summary>
        public const float DamageMult = 1.25f;
        protected override string Title { get { return CardTitle; } }
        protected override string ArtKey { get { return "power_of_friendship"; } }
        protected override string Description { get { return "Your nakama are your strength. Near a teammate, your hero hits harder and ki flows faster."; } }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.NatureBrown; }

        protected override void Stats(Gun gun, CharacterStatModifiers statModifiers, Block block)
        {
            // Matches the "+15%" health line.
            statModifiers.health = 1.15f;
        }

        protected override CardInfoStat[] Lines { get { return new[] { CardArt.Stat(true, "Near a teammate", "+25% damage, +50% ki"), CardArt.Stat(true, "Health", "+15%") }; } }
    }

    // The world is yours: ultimate gauge fills faster.
    public class MainCharacterEnergyCard : TropeCard
    {
        public const string CardTitle = "Main Character Energy";
        /// <summary>
        /// HeroStats.UltGainMult uses its own 1.5 literal, not this constant.
        /// </summary>
        public const float GainMult = 1.5f;
        protected override string Title { get { return CardTitle; } }
        protected override string ArtKey { get { return "main_character_energy"; } }
        protected override string Description { get { return "The story revolves around you. Your ultimate is ready sooner."; } }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.MagicPink; }

        protected override void Stats(Gun gun, CharacterStatModifiers statModifiers, Block block)
        {
            statModifiers.health = 1.1f;
        }

        protected override CardInfoStat[] Lines { get { return new[] { CardArt.Stat(true, "Ultimate gauge", "+50% faster"), CardArt.Stat(true, "Health", "+10%") }; } }
    }

    // Who hurt you last is your rival now.
    public class RivalCard : TropeCard
    {
        public const string CardTitle = "Rival";
        /// <summary>
        /// HeroStats applies its own 1.3 literal only when the hit's target is the player's last
        /// source of damage.
        /// </summary>
        public const float DamageMult = 1.3f;
        protected override string Title { get { return CardTitle; } }
        protected override string ArtKey { get { return "rival"; } }
        protected override string Description { get { return "Whoever hurt you last is your rival now. You'll settle it."; } }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Uncommon; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.DestructiveRed; }

        protected override void Stats(Gun gun, CharacterStatModifiers statModifiers, Block block)
        {
            // Matches the "+5%" movement line.
            statModifiers.movementSpeed = 1.05f;
        }

        protected override CardInfoStat[] Lines { get { return new[] { CardArt.Stat(true, "Vs. last attacker", "+30% hero damage"), CardArt.Stat(true, "Movement speed", "+5%") }; } }
    }

    // Three episodes in the mountains: stackable ki, regen and power.
    public class TrainingArcCard : TropeCard
    {
        public const string CardTitle = "Training Arc";
        /// <summary>
        /// HeroStats reads these; the 20% regen per copy is a literal there, and the card's lines
        /// repeat all four, so change them together. E.g. three copies: 190 max ki, regen x1.6,
        /// damage x1.15; a fourth adds nothing.
        /// </summary>
        public const int MaxCopies = 3;
        public const float KiPerCopy = 30f;
        public const float DamagePerCopy = 0.05f;
        protected override string Title { get { return CardTitle; } }
        protected override string ArtKey { get { return "training_arc"; } }
        protected override string Description { get { return "Three episodes of push-ups and a waterfall. Stacks up to three times."; } }
        /// <summary>
        /// Stacking is allowed, but HeroStats caps counted copies at MaxCopies.
        /// </summary>
        protected override bool Multiple { get { return true; } }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.ColdBlue; }
        /// <summary>
        /// Hard-coded text; it does not read KiPerCopy or DamagePerCopy.
        /// </summary>
        protected override CardInfoStat[] Lines { get { return new[] { CardArt.Stat(true, "Max ki", "+30"), CardArt.Stat(true, "Ki regen", "+20%"), CardArt.Stat(true, "Hero damage", "+5%") }; } }
    }
}
