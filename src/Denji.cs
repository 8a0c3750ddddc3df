/*
 * Pairs a card with a hero. DenjiCard shows DenjiHero.Data, and DenjiHero supplies that static
 * data, combo tuning, a health-dependent damage multiplier, a throttled heal on combo hits and
 * four abilities registered in DefineKit. Data is static, so the card and every hero instance
 * share one HeroInfo object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class DenjiCard : HeroCard<DenjiHero>
    {
        protected override HeroInfo Info => DenjiHero.Data;
    }

    public class DenjiHero : Hero
    {
        /// <summary>
        /// Overrides two base values. Hits spaced 0.045 s apart put 19 gaps, or 0.855 s, between
        /// the first and last of 20 hits.
        /// </summary>
        public override int BarrageHits => 20;
        public override float HitInterval => 0.045f;
        private static readonly Color Blood = new Color(0.80f, 0.05f, 0.10f);
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Denji",
            Anime = "Chainsaw Man",
            Class = HeroClass.Swordsman,
            Look = new HeroLook { Key = "denji", Style = HairStyle.Chainsaw, Outfit = new Color(0.92f, 0.92f, 0.90f), Hair = new Color(1f, 0.72f, 0.35f), Skin = new Color(1f, 0.85f, 0.72f), Glow = new Color(1f, 0.35f, 0.30f), Eye = new Color(0.90f, 0.30f, 0.20f), Accent = new Color(0.62f, 0.64f, 0.70f) },
            Rarity = CardInfo.Rarity.Uncommon, Theme = CardThemeColor.CardThemeColorType.DestructiveRed,
            Flavor = "Chainsaw Man. Pull the cord, and the blades come out.",
            Q = "Chainsaw rush", E = "Chain pull", R = "Drink blood", Ult = "Chainsaw Man",
            Health = 1.30f,
            Passive = "Blood: combo hits heal; at low health he hits harder"
        };
        public override HeroInfo Info => Data;
       
        public override string Cry => "VRRR";
        /// <summary>
        /// Returns 1.35 only while health is strictly below 35% of max. With max 100 the bonus
        /// applies at 34.9 but not at 35. With no player it returns 1.
        /// </summary>
        public override float PassiveDamage => player != null && player.data.health < player.data.maxHealth * 0.35f ? 1.35f : 1f;
        /// <summary>
        /// Time.time before which OnStringHit won't heal again. It starts at 0, so the first hit
        /// can heal.
        /// </summary>
        private float nextSip;
        protected override void OnStringHit(List<Player> hit, ref float damage)
        {
            // Limits healing to once per 0.25 s and never changes damage. The heal scales with the
            // number hit, so two foes give 4.
            if (Time.time < nextSip) return;
            nextSip = Time.time + 0.25f;
            HeroNet.SendHeal(player, 2f * hit.Count);
        }

        protected override void DefineKit()
        {
            Ability(0, 20f, 1.50f, d =>
            {
                Shout("VRRRRRM!");
                // Each foe the dash returns gets four rings at random points within 0.6 units of
                // its position.
                foreach (Player foe in Dash(d, 10f, 26f, 1.1f, 18f))
                    for (int i = 0; i < 4; i++)
                        HeroNet.SendRing(foe.transform.position + (Vector3)(UnityEngine.Random.insideUnitCircle * 0.6f), WithAlpha(Blood, 0.9f), 0.3f, 0.05f, 0.5f, true);
            });

            Ability(1, 25f, 3.0f, d =>
            {
                Player target = NearestEnemy(16f);
                Line(Pos, target.transform.position, 0.15f);
                Hit(target, Toward(target), 14f);
                Pull(Pos, 17f, 34f);
                // AimDir is read when the delayed barrage runs, not when the ability starts.
                After(0.3f, () => Barrage(AimDir(), 4f, 18f, 3.2f, 60f));
            }, EnemyWithin(16f));

            Ability(2, 35f, 6.00f, d =>
            {
                Shout("BLOOD!");
                HealAround(0.10f, 40);
                Empower(1.2f, 5);
            });

            Ultimate(d =>
            {
                Shout("CHAINSAW MAN!");
                GrowGiant(1.5f, 8f);
                Resist(0.5f, 8f);
                Impact(30f, Blood, 0.5f, 0.88f);
                // Each repeat looks up a fresh nearest enemy. With none within 18 it skips the
                // teleport and swings along AimDir.
                Repeat(4, 0.9f, () =>
                {
                    Player target = NearestEnemy(18f);
                    if (target != null) Teleport(SpotBehind(target, 2f));
                    Barrage(target != null ? Toward(target) : AimDir(), 5f, 24f, 3.8f, 70f);
                });
            });
        }
    }
}
