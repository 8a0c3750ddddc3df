/*
 * A generic base for cards that, when picked, attach the hero component THero to the player's game
 * object. Each subclass supplies a HeroInfo, and every card hook reads from it: SetupCard writes
 * the stat multipliers, GetStats builds the card's stat lines, and the title, description, art,
 * rarity and theme come straight from its fields. OnAddCard adds nothing when the player already
 * holds a matching non-assist hero.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    // One crossover card: picking it adds the hero component THero to the player. THero is the
    // hero component, a small subclass naming the sprite set and the ability scripts.
    public abstract class HeroCard<THero> : CustomCard where THero : Hero
    {
        protected abstract HeroInfo Info { get; }

        // Registry key: lowercase letters and digits, with single underscores between words.
        public static string KeyOf(string title)
        {
            // Example: "Son  Goku!" lowercases to "son  goku!"; letters are kept, the first space
            // adds '_', the second is skipped because the key already ends in '_', and '!' is
            // dropped, giving "son_goku".
            StringBuilder key = new StringBuilder();
            string lower = title.ToLowerInvariant();
            for (int i = 0; i < lower.Length; i++)
            {
                char ch = lower[i];
                if (char.IsLetterOrDigit(ch)) { key.Append(ch); }
                else if (ch == ' ' && key.Length > 0 && key[key.Length - 1] != '_') { key.Append('_'); }
            }

            // Leading spaces never add '_' because the key is empty then; Trim removes the one a
            // trailing space can leave, so "Goku " gives "goku".
            return key.ToString().Trim('_');
        }

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // The card can be taken only once per player.
            cardInfo.allowMultiple = false;
            HeroInfo info = Info;
            // Only values that differ from 1 are written, so a neutral 1 leaves the existing field
            // untouched.
            if (info.Health != 1f) { statModifiers.health = info.Health; }
            if (info.Speed != 1f) { statModifiers.movementSpeed = info.Speed; }
            if (info.Damage != 1f) { gun.damage = info.Damage; }
            if (info.BlockCooldown != 1f) { block.cdMultiplier = info.BlockCooldown; }
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // Assist heroes are ignored; if the player already holds this hero (or a form of it),
            // nothing is added.
            foreach (Hero existing in player.gameObject.GetComponents<Hero>())
            {
                if (existing.IsAssist) { continue; }
                // Matching BaseTitle also catches a transformed form whose base is this hero.
                if (existing.Title == Info.Title || existing.BaseTitle == Info.Title) { return; }
            }

            player.gameObject.AddComponent<THero>();
        }

        public override void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected override string GetTitle()
        {
            return Info.Title;
        }

        protected override string GetDescription()
        {
            return $"<b>{Info.Anime}</b> - {Info.Class}. {Info.Flavor}";
        }

        // The card art is looked up by the hero look's key.
        protected override GameObject GetCardArt()
        {
            // The file name is the look's key plus "_cardart.png".
            return CardArt.Get(Info.Look.Key + "_cardart.png");
        }

        protected override CardInfo.Rarity GetRarity()
        {
            return Info.Rarity;
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return Info.Theme;
        }

        public override string GetModName()
        {
            return Plugin.ModName;
        }

        protected override CardInfoStat[] GetStats()
        {
            HeroInfo info = Info;
            List<CardInfoStat> stats = new List<CardInfoStat>();
            // The first argument marks the line as positive; it is true when the multiplier is
            // above 1.
            if (info.Health != 1f) { stats.Add(CardArt.Stat(info.Health > 1f, "Health", CardArt.Percent(info.Health))); }
            if (info.Damage != 1f) { stats.Add(CardArt.Stat(info.Damage > 1f, "Damage", CardArt.Percent(info.Damage))); }
            if (info.Speed != 1f) { stats.Add(CardArt.Stat(info.Speed > 1f, "Movement speed", CardArt.Percent(info.Speed))); }
            // Block cooldown counts as positive below 1, because a smaller multiplier means a
            // shorter cooldown.
            if (info.BlockCooldown != 1f) { stats.Add(CardArt.Stat(info.BlockCooldown < 1f, "Block cooldown", CardArt.Percent(info.BlockCooldown))); }
            if (info.Passive != null) { stats.Add(CardArt.Stat(true, "Passive", info.Passive)); }

            // The three ability lines and the ultimate are always listed, labelled with the
            // configured key names.
            stats.Add(CardArt.Stat(true, HeroConfig.KeyLabel(0), info.Q));
            stats.Add(CardArt.Stat(true, HeroConfig.KeyLabel(1), info.E));
            stats.Add(CardArt.Stat(true, HeroConfig.KeyLabel(2), info.R));
            stats.Add(CardArt.Stat(true, "ULT " + HeroConfig.UltLabel, info.Ult));

            // A hero with a Limit Break form names it on the card.
            HeroRegistry.Entry limit = HeroRegistry.FormOf(info.Title);
            // FormOf yields null for a hero with no such form, and then no line is added.
            if (limit != null) { stats.Add(CardArt.Stat(true, "Limit Break", limit.Title)); }

            return stats.ToArray();
        }
    }
}
