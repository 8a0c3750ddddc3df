/*
 * Builds a stronger form on top of NarutoHero. It inherits that class's ki regeneration in Update,
 * its Cry, and its Rasengan helper, and replaces Data and the kit. Its abilities use delayed
 * callbacks to stage grabs, pulls and a charged projectile.
 */
using System.Collections.Generic;
using UnityEngine;
namespace AnimeCrossoverClash
{
    public class KuramaNarutoHero : NarutoHero
    {
        private static readonly Color Chakra = new Color(1f, 0.6f, 0.1f);
        /// <summary>
        /// new hides NarutoHero.Data. Info below resolves Data to this field, while code that names
        /// NarutoHero.Data still gets the base stats.
        /// </summary>
        public new static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Kurama Mode Naruto",
            Anime = "Naruto",
            Class = HeroClass.Shinobi,
            Q = "Big Ball Rasengan",
            E = "Chakra Arms",
            R = "Rasenshuriken Barrage",
            Ult = "Tailed Beast Bomb",
            Health = 1.4f,
            Damage = 1.25f,
            Speed = 1.15f,
            Size = 1.4f,
            Look = new HeroLook
            {
                Key = "kurama_mode_naruto",
                Style = HairStyle.SuperSpiky,
                Outfit = new Color(1f, 0.8f, 0.2f),
                Hair = new Color(1f, 0.78f, 0.2f),
                Skin = new Color(1f, 0.82f, 0.45f),
                Glow = new Color(1f, 0.7f, 0.15f),
                Eye = new Color(1f, 0.5f, 0.1f),
                Accent = new Color(0.12f, 0.1f, 0.1f)
            }
        };
        public override HeroInfo Info { get { return Data; } }
        protected override void DefineKit()
        {
            Ability(0, 30f, 2f, delegate (Vector2 dir)
            {
                // Big version of the inherited Rasengan: the punch is 3.6 wide with 42 knockback,
                // plus a 3.2 radius blast for 46 × 0.5 = 23 damage and a shake of 18.
                Rasengan(dir, 46f, true);
            }
            );
            Ability(1, 35f, 4f, delegate
            {
                // Targets are collected once at cast. The condition at the end gates the ability
                // on the same 16-unit range.
                List<Player> grabbed = EnemiesWithin(16f);
                Vector2 center = Pos + AimDir() * 2.5f;
                foreach (Player foe in grabbed)
                {
                    HeroNet.SendLine(Pos, foe.transform.position, Chakra, 0.9f, 0.6f);
                    Hit(foe, Toward(foe), 12f);
                    HeroNet.SendStun(foe, 0.5f);
                }
                // center is fixed at cast, and the blast 0.35 s later reuses that point even if
                // the hero has moved.
                Pull(center, 16f, 45f);
                After(0.35f, delegate
                {
                    Blast(center, 3f, 20f, 26f, Chakra);
                    Impact(14f, 0f, 0f);
                });
            }
            , EnemyWithin(16f));
            Ability(2, 45f, 4f, delegate (Vector2 dir)
            {
                Shout("RASENSHURIKEN!");
                Lunge(dir);
                // Three waves of 2 projectiles, 0.18 s apart, each aimed with the current AimDir.
                Repeat(3, 0.18f, delegate
                {
                    Volley(ProjectileKind.Rasenshuriken, AimDir(), 35f, 2);
                });
            }
            );
            Ultimate(delegate (Vector2 dir)
            {
                Avatar(6f, new Color(1f, 0.55f, 0.1f, 0.5f), 2.5f);
                Shout("TAILED BEAST BOMB!");
                // The launch point is fixed at cast, 4 × SizeScale above the hero, so the bomb
                // starts there even if the hero moves during the wind-up.
                Vector2 top = Pos + Vector2.up * 4f * SizeScale;
                SpectacleNet.SendGather(player, 4f * SizeScale, new Color(0.45f, 0.15f, 0.5f), 0.85f);
                Impact(8f, 0f, 0.88f);
                // This 0.85 s delay equals the 0.85 passed to SendGather above, so the bomb
                // launches as the gather effect ends.
                After(0.85f, delegate
                {
                    Impact(30f, Chakra, 0.4f, 0f);
                    HeroNet.SendVolley(player, ProjectileKind.BeastBomb, top, Hero.Deg(AimDir()), 0f, 1, new Color(0.3f, 0.1f, 0.35f));
                });
            }
            );
        }
    }
}
