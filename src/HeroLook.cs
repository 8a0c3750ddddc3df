/*
 * Plain data describing a character: HeroLook holds a key, six colours, a hairstyle and a weapon,
 * while HeroInfo combines text, a class, a HeroLook, ability strings, flight, card rarity and
 * theme, and stats.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    // What a character looks like: key colours, a hairstyle and a weapon.
    public class HeroLook
    {
        public string Key;
        public Color Outfit, Hair, Skin, Glow, Eye, Accent;
        public HairStyle Style;
        public Weapon Weapon;
    }

    public class HeroInfo
    {
        public string Title, Anime, Flavor;
        public HeroClass Class;
        public HeroLook Look;
        public string Q, E, R, Ult, Passive;
        public bool Flies;
        public CardInfo.Rarity Rarity = CardInfo.Rarity.Uncommon;
        public CardThemeColor.CardThemeColorType Theme = CardThemeColor.CardThemeColorType.TechWhite;
        /// <summary>
        /// Each stat defaults to 1, so any entry that never sets one keeps that value.
        /// </summary>
        public float Health = 1, Damage = 1, Speed = 1, BlockCooldown = 1, Size = 1;
    }
}
