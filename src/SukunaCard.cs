/*
 * Defines the Sukuna card and hero. PassiveDamage grows with the count of enemies returned by
 * EnemiesWithin(999). Fuga blasts a point, burns each enemy the blast returns, and leaves a fire
 * zone. The ultimate opens a domain and calls Fuga at the cast position 0.3 s before the domain
 * ends. The third ability instead fires a Fuga projectile and does not call Fuga directly.
 */
using System;
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class SukunaCard : HeroCard<SukunaHero> { protected override HeroInfo Info { get { return SukunaHero.Data; } } }

    /// <summary>Sukuna — Domain Expansion: Malevolent Shrine auto-lands Fuga on everyone caught in it.</summary>
    public class SukunaHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Sukuna", Anime = "Jujutsu Kaisen", Class = HeroClass.Caster,
            Rarity = CardInfo.Rarity.Rare, Theme = CardThemeColor.CardThemeColorType.Evil,
            Flavor = "The King of Curses. Know your place.",
            Q = "Dismantle", E = "Cleave", R = "Open: Fuga", Ult = "Domain Expansion: Malevolent Shrine",
            Damage = 1.2f, Passive = "King of Curses: +10% damage per enemy alive",
            Look = new HeroLook { Key = "sukuna", Style = HairStyle.Spiky, Outfit = new Color(0.93f, 0.92f, 0.9f),
                Hair = new Color(1f, 0.6f, 0.7f), Skin = new Color(1f, 0.85f, 0.75f),
                Glow = new Color(1f, 0.25f, 0.3f), Eye = new Color(1f, 0.15f, 0.2f),
                Accent = new Color(0.1f, 0.08f, 0.1f) }
        };
        public override string Cry => "HAH";
        public override HeroInfo Info => Data;

        /// <summary>
        /// With no player it returns 1. Otherwise, for example, three enemies within 999 give 1 +
        /// 0.1 × 3 = 1.3.
        /// </summary>
        public override float PassiveDamage
            => player != null ? 1f + 0.1f * EnemiesWithin(999f).Count : 1f;

        const float ShrineRadius = 15f, ShrineSeconds = 5f;
        static readonly Color Fire = new Color(1f, 0.45f, 0.1f);

        /// <summary>Fuga: a fire blast that burns everyone hit and leaves a fire zone.</summary>
        void Fuga(Vector2 at, float radius, float damage)
        {
            Shout("OPEN.", at + Vector2.up * 3f);
            // Only enemies in the list Blast returns are burned. Burn strength is 10 × DamageStat.
            foreach (var e in Blast(at, radius, damage, 36f, Fire)) Burn.Apply(player, e, 10f * DamageStat, 4f, 0);
            // The fire zone covers 70% of the blast radius, so the ultimate's 11.25 gives about
            // 7.9.
            Zone(at, radius * 0.7f, 14f, 3f, ZoneEffect.None, false, Fire);
            Impact(35f, Fire, 0.5f, 0.88f);
        }

        protected override void DefineKit()
        {
            Ability(0, 20f, 1.2f, dir =>                          // Dismantle barrage + Dismantle marks
            {
                Lunge(dir);
                Volley(ProjectileKind.Dismantle, dir, 50f, 7);
                // Marks land at Reach(2.5), Reach(5), Reach(7.5) and Reach(10) along dir, each
                // jittered by a random unit-circle offset. The value after the position rises
                // 0.23, 0.31, 0.39, 0.47.
                for (int i = 1; i <= 4; i++)
                    Mark(Pos + dir * Reach(i * 2.5f) + UnityEngine.Random.insideUnitCircle, 0.15f + i * 0.08f, 1.5f, 8f);
            });
            Ability(1, 35f, 3f, dir =>                            // Cleave
            {
                // The position is taken once at cast, so all six marks stay there even if the
                // target moves. It uses the same 9 range as the EnemyWithin(9f) passed below.
                var at = (Vector2)NearestEnemy(9f).transform.position;
                Shout("CLEAVE", at + Vector2.up * 2f);
                // Six marks within 0.5 of that point, with the second argument rising 0.1, 0.17 …
                // 0.45.
                for (int i = 0; i < 6; i++)
                    Mark(at + UnityEngine.Random.insideUnitCircle * 0.5f, 0.1f + i * 0.07f, 1.4f, 7f);
            }, EnemyWithin(9f));
            Ability(2, 45f, 5f, dir =>                            // manual Fuga
            {
                Lunge(dir);
                Volley(ProjectileKind.Fuga, dir, 0f, 1);
            });
            Ultimate(dir =>                                       // auto-landing so it can't miss
            {
                Domain(DomainStyle.MalevolentShrine, ShrineRadius, ShrineSeconds);
                var center = Pos;                              // anchor at cast, before any knockback drifts it
                // The radius 11.25 is 0.75 of ShrineRadius 15. The blast lands 4.7 s after cast.
                After(ShrineSeconds - 0.3f, () => Fuga(center, 11.25f, 45f));
            });
        }
    }
}
