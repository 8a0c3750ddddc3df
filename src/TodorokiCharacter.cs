/*
 * Sets up a Caster hero with two helpers: Glacier places a staggered row of ice walls over time,
 * and Flashfire gives stunned enemies extra damage. Both are reused by a regular ability and by
 * the two-stage ultimate, where the ice beam's stun makes Flashfire's bonus apply.
 */
using UnityEngine;
namespace AnimeCrossoverClash
{
    public class TodorokiHero : Hero
    {
        private static readonly Color Ice = new Color(0.65f, 0.9f, 1f);
        private static readonly Color Fire = new Color(1f, 0.45f, 0.15f);
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Todoroki",
            Anime = "My Hero Academia",
            Class = HeroClass.Caster,
            Rarity = CardInfo.Rarity.Uncommon,
            Theme = CardThemeColor.CardThemeColorType.ColdBlue,
            Flavor = "Half-Cold Half-Hot. Ice on the right, fire on the left.",
            Q = "Ice shards",
            E = "Heaven-Piercing Ice Wall",
            R = "Flashfire Fist",
            Ult = "Half-Cold Half-Hot: Glacier & Inferno",
            Health = 1.15f,
            Damage = 1.1f,
            Passive = "Fire on frozen enemies deals double",
            Look = new HeroLook
            {
                Key = "todoroki",
                Style = HairStyle.Short,
                Outfit = new Color(0.15f, 0.2f, 0.42f),
                Hair = new Color(0.94f, 0.94f, 0.98f),
                Skin = new Color(1f, 0.88f, 0.78f),
                Glow = new Color(0.65f, 0.9f, 1f),
                Eye = new Color(0.3f, 0.5f, 0.9f),
                Accent = new Color(0.85f, 0.18f, 0.15f)
            }
        };
        public override HeroInfo Info { get { return Data; } }

        /// <summary>
        /// Walls always go to the side dir.x points to, and dir.x of 0 counts as right. Pos is read
        /// again each tick, so walls follow a moving hero. The Impact call runs once, when Glacier
        /// is called, not once per wall.
        /// </summary>
        private void Glacier(Vector2 dir, int blocks, float height, float seconds)
        {
            float side = dir.x >= 0f ? 1f : -1f;
            int next = 0;
            Repeat(blocks, 0.06f, delegate
            {
                // index runs from 1 to blocks. The x offset is 1.5 + index × 1.3, so index 1 is
                // 2.8 out and index 8 is 11.9.
                int index = ++next;
                Vector2 at = Ground(Pos + new Vector2(side * (1.5f + index * 1.3f), 2f));
                // The height factor 0.6 + 0.4 × sin²(0.9 × index) stays between 0.6 and 1.0. For
                // index 1, sin(0.9) ≈ 0.783, giving 0.845, so with height 5 the wall is about 4.2.
                IceWall(at, 1.3f, height * (0.6f + 0.4f * Mathf.Sin(index * 0.9f) * Mathf.Sin(index * 0.9f)), seconds);
            });
            Impact(12f, Ice, 0.2f, 0f);
        }

        private void Flashfire(Vector2 at, float radius, float damage)
        {
            // Stunned enemies in range get an extra hit before the blast, so they take the damage
            // twice. The list is gathered before the blast applies its own effects.
            foreach (Player foe in EnemiesWithin(at, radius))
            {
                if (foe.data.isStunned)
                {
                    Hit(foe, Vector2.up, damage);
                }
            }
            foreach (Player foe in Blast(at, radius, damage, 26f, Fire))
            {
                // Only players the blast returns get the burn, scaled by DamageStat.
                Burn.Apply(player, foe, 7f * DamageStat, 3f, 0);
            }
        }

        protected override void DefineKit()
        {
            Ability(0, 15f, 1f, delegate (Vector2 dir)
            {
                Lunge(dir);
                Volley(ProjectileKind.Ice, dir, 24f, 5);
            }
            );
            Ability(1, 35f, 4f, delegate (Vector2 dir)
            {
                Shout("HEAVEN-PIERCING ICE WALL!");
                Glacier(dir, 8, 5f, 5f);
            }
            );
            Ability(2, 30f, 2.5f, delegate (Vector2 dir)
            {
                Shout("FLASHFIRE FIST!");
                Lunge(dir);
                // Pos is read after Lunge, so the fire lands 2.5 × SizeScale ahead of the lunged
                // position.
                Flashfire(Pos + dir * 2.5f * SizeScale, 3f, 26f);
                HeroNet.SendBeam(Pos, Pos + dir * Reach(6f), Fire, 1.2f);
            }
            );
            Ultimate(delegate (Vector2 dir)
            {
                Shout("HALF-COLD...");
                Glacier(dir, 14, 9f, 4f);
                foreach (Player frozen in Beam(dir, 22f, 3f, 25f, 0f, Ice))
                {
                    // The 2.2 s stun outlasts the fire bursts, which land 1.1 to 1.5 s after cast,
                    // so beam-hit enemies can still count as stunned in Flashfire.
                    HeroNet.SendStun(frozen, 2.2f);
                    HeroNet.SendBurnFx(frozen, 2.2f, 2);
                }
                Impact(25f, Ice, 0.5f, 0.88f);
                After(1f, delegate
                {
                    Shout("...HALF-HOT!");
                    Impact(40f, Fire, 0.6f, 0f);
                    Channel(1.2f, 24f, 2.5f, 6f, 26f, Fire);
                    for (int i = 1; i <= 5; i++)
                    {
                        // Pos and AimDir are read at the 1 s mark. Bursts sit at Reach(4) through
                        // Reach(20), 0.1 s apart, and each delegate keeps its own burst point.
                        Vector2 burst = Pos + AimDir() * Reach(i * 4f);
                        After(i * 0.1f, delegate
                        {
                            Flashfire(burst, 3f, 22f);
                        });
                    }
                });
            }
            );
        }
    }
    public class TodorokiCard : HeroCard<TodorokiHero>
    {
        protected override HeroInfo Info { get { return TodorokiHero.Data; } }
    }
}
