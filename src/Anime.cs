/*
 * Declares the shared constants that hero definitions use for their HeroInfo data: anime titles
 * plus the hair-style and domain-style enums.
 */
namespace AnimeCrossoverClash
{
    /// <summary>
    /// The hero files assign these strings to HeroInfo.Anime, for example Anime.OnePiece for both
    /// Luffy and Zoro.
    /// </summary>
    public static class Anime
    {
        public const string DragonBall = "Dragon Ball";
        public const string Naruto = "Naruto";
        public const string OnePiece = "One Piece";
        public const string Bleach = "Bleach";
        public const string JujutsuKaisen = "Jujutsu Kaisen";
        public const string DemonSlayer = "Demon Slayer";
        public const string MyHeroAcademia = "My Hero Academia";
        public const string AttackOnTitan = "Attack on Titan";
        public const string OnePunchMan = "One Punch Man";
        public const string HunterXHunter = "Hunter x Hunter";
        public const string ChainsawMan = "Chainsaw Man";
        public const string Fullmetal = "Fullmetal Alchemist";
        public const string SoloLeveling = "Solo Leveling";
    }

    public enum DomainStyle { UnlimitedVoid, MalevolentShrine }

    /// <summary>
    /// HeroLook.Style takes one of these values, such as Wild for Gear 5 Luffy, Messy for Jinwoo,
    /// Bald for Saitama and Short for Zoro.
    /// </summary>
    public enum HairStyle
    {
        Spiky, SuperSpiky, StrawHat, Headband, Messy, Bald, Blindfold, Undercut, Flame, Chainsaw, Long, Wild, Short,
    }
}
