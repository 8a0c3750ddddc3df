/*
 * Sets up a Shinobi hero through a static Data block and four ability delegates, plus a card class
 * that links ItachiHero to that same Data. Abilities mix immediate effects with timed callbacks.
 * The ultimate runs a projectile reflect on a repeating timer alongside a delayed beam.
 */
using UnityEngine;
namespace AnimeCrossoverClash
{
    public class ItachiHero : Hero
    {
        /// <summary>
        /// Red used for the Tsukuyomi shake and the ultimate's shake and beam.
        /// </summary>
        private static readonly Color Crimson = new Color(0.95f, 0.15f, 0.2f);
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Itachi",
            Anime = "Naruto",
            Class = HeroClass.Shinobi,
            Rarity = CardInfo.Rarity.Rare,
            Theme = CardThemeColor.CardThemeColorType.EvilPurple,
            Flavor = "A prodigy who sees through every illusion but his own.",
            Q = "Shadow Shuriken",
            E = "Crow Clone escape",
            R = "Tsukuyomi",
            Ult = "Susanoo",
            Health = 1.15f,
            BlockCooldown = 0.9f,
            Look = new HeroLook
            {
                Key = "itachi",
                Style = HairStyle.Long,
                Outfit = new Color(0.12f, 0.12f, 0.18f),
                Hair = new Color(0.08f, 0.08f, 0.12f),
                Skin = new Color(1f, 0.87f, 0.75f),
                Glow = new Color(0.9f, 0.15f, 0.2f),
                Eye = new Color(0.95f, 0.1f, 0.1f),
                Accent = new Color(0.85f, 0.15f, 0.2f)
            }
        };
        public override HeroInfo Info { get { return Data; } }
        public override string Cry { get { return "..."; } }
        protected override void DefineKit()
        {
            Ability(0, 15f, 1.2f, delegate (Vector2 dir)
            {
                // The first fan of 5 shuriken uses the cast direction. The second fan of 4, 0.15 s
                // later, calls AimDir again, so it can point somewhere else.
                Lunge(dir);
                Volley(ProjectileKind.Shuriken, dir, 40f, 5);
                After(0.15f, delegate
                {
                    Volley(ProjectileKind.Shuriken, AimDir(), 30f, 4);
                });
            }
            );
            Ability(1, 25f, 5f, delegate (Vector2 dir)
            {
                Resist(0f, 0.5f);
                Minions(MinionKind.Crow, 6, 4f);
                // Looks for a spot opposite the cast direction, up to Reach(7). If none comes
                // back, the hero stays put, but the Resist and the crows from the lines above
                // still apply.
                Vector2? escape = HeroPhysics.FurthestClear(player, -dir, Reach(7f), false);
                if (escape.HasValue)
                {
                    Teleport(escape.Value);
                }
            }
            );
            Ability(2, 45f, 9f, delegate
            {
                // The trailing EnemyWithin(12f) condition uses the same 12-unit range as this
                // lookup.
                Player target = NearestEnemy(12f);
                Shout("TSUKUYOMI", (Vector2)target.transform.position + Vector2.up * 2f);
                SpectacleNet.SendImpact(10f, Crimson, 0.5f, 0.9f);
                HeroNet.SendRing(target.transform.position, new Color(0.9f, 0.1f, 0.15f, 0.9f), 4f, 0.4f, 0.6f, false);
                Hit(target, Vector2.up, 20f);
                // The seal lasts 4.5 s, longer than the 2.2 s stun, so it carries on after the
                // target can move again.
                HeroNet.SendStun(target, 2.2f);
                HeroNet.SendSeal(target, 4.5f);
            }
            , EnemyWithin(12f));
            Ultimate(delegate (Vector2 dir)
            {
                Avatar(7f, new Color(0.95f, 0.2f, 0.25f, 0.45f), 8f);
                Impact(25f, Crimson, 0.35f, 0.9f);
                Resist(0.3f, 8f);
                // 16 calls 0.5 s apart span about 8 seconds, the same 8 passed to Avatar and
                // Resist just above.
                Repeat(16, 0.5f, delegate
                {
                    ReflectBullets(5f, ProjectileKind.Fireball);
                });
                After(0.6f, delegate
                {
                    Shout("TOTSUKA BLADE");
                    // Aim is read 0.6 s after the cast. Every player the beam returns is sealed
                    // for 5 s.
                    foreach (Player foe in Beam(AimDir(), 14f, 1.6f, 45f, 25f, Crimson))
                    {
                        HeroNet.SendSeal(foe, 5f);
                    }
                    Impact(18f, 0f, 0f);
                });
            }
            );
        }
    }
    /// <summary>
    /// Ties the card to ItachiHero and reports the same static Data the hero uses, so card and hero
    /// show the same stats.
    /// </summary>
    public class ItachiCard : HeroCard<ItachiHero>
    {
        protected override HeroInfo Info { get { return ItachiHero.Data; } }
    }
}
