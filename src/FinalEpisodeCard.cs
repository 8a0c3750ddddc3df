/*
 * Ends the main hero's story. The host removes the current hero's card through Story.Grant, and
 * every client destroys the Hero components that persist without their card, apart from assists.
 * The health and damage multipliers stay.
 */
using UnityEngine;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    // End the story for good (avatar departs, gun returns) and stay human for the rest of the run.
    public class FinalEpisodeCard : CustomCard
    {
        public const string CardTitle = "Final Episode";
        private const float HealthBonus = 1.2f;
        private const float DamageBonus = 1.1f;

        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block)
        {
            // Multiple copies are allowed; Story counts copies per player and title, so each new
            // copy triggers one removal.
            cardInfo.allowMultiple = true;
            statModifiers.health = HealthBonus;
            // The same constants feed GetStats through CardArt.Percent, so the card text follows
            // any change here.
            gun.damage = DamageBonus;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
            // The remove callback runs on the host after Story's 0.2 s delay, so HeroOf reads the
            // hero the player has at that point. With no hero it returns null, and nothing is
            // removed.
            Story.Grant(player, CardTitle, delegate { return null; }, delegate
            {
                var entry = HeroRegistry.HeroOf(player);
                return entry == null ? null : entry.Card;
            });
            // End the story: drop every hero, not just the main.
            foreach (var h in player.GetComponents<Hero>()) if (h.keepWithoutCard && !h.IsAssist) Object.Destroy(h);
        }

        protected override string GetTitle() { return CardTitle; }
        protected override string GetDescription() { return "Your hero's story is over. They leave, your gun comes back, and you're free to choose a new hero."; }
        protected override UnityEngine.GameObject GetCardArt() { return CardArt.Get("final_episode_cardart.png"); }
        protected override CardInfo.Rarity GetRarity() { return CardInfo.Rarity.Common; }
        protected override CardInfoStat[] GetStats() { return new[] { CardArt.Stat(false, "Hero", "removed"), CardArt.Stat(true, "Health", CardArt.Percent(HealthBonus)), CardArt.Stat(true, "Damage", CardArt.Percent(DamageBonus)) }; }
        protected override CardThemeColor.CardThemeColorType GetTheme() { return CardThemeColor.CardThemeColorType.TechWhite; }
        public override string GetModName() { return Plugin.ModName; }
    }
}
