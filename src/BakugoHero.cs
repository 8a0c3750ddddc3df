/*
 * Sets up a Caster hero: its static Data, a ki bonus while charging, and three abilities plus an
 * ultimate registered in DefineKit. Each ability is a delegate given to the base class, which
 * calls it later with a direction. Follow-ups scheduled with After and Repeat read Pos and AimDir
 * when they fire, not when the ability was cast.
 */
using UnityEngine;
namespace AnimeCrossoverClash
{
    public class BakugoHero : Hero
    {
        /// <summary>
        /// Shared orange tint for the ultimate's zone, blast, shake and scattered booms, so they
        /// all match.
        /// </summary>
        private static readonly Color Boom = new Color(1f, 0.6f, 0.2f);
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Bakugo",
            Anime = "My Hero Academia",
            Class = HeroClass.Caster,
            Rarity = CardInfo.Rarity.Uncommon,
            Theme = CardThemeColor.CardThemeColorType.FirepowerYellow,
            Flavor = "Explosive sweat, explosive temper. DIE!",
            Q = "AP Shot: Auto Cannon",
            E = "Blast Rush",
            R = "Stun Grenade",
            Ult = "Howitzer Impact",
            Damage = 1.15f,
            Passive = "Sweat: charging builds ki twice as fast",
            Look = new HeroLook
            {
                Key = "bakugo",
                Style = HairStyle.Spiky,
                Outfit = new Color(0.15f, 0.15f, 0.17f),
                Hair = new Color(1f, 0.9f, 0.55f),
                Skin = new Color(1f, 0.86f, 0.74f),
                Glow = new Color(1f, 0.6f, 0.2f),
                Eye = new Color(0.9f, 0.2f, 0.15f),
                Accent = new Color(1f, 0.55f, 0.15f)
            }
        };
        public override HeroInfo Info { get { return Data; } }
        public override string Cry { get { return "DIE"; } }
        /// <summary>
        /// Only runs for the local player, while charging and alive. It adds 40 ki per second,
        /// scaled by frame time: at 60 fps deltaTime is about 0.0167, so each frame adds about
        /// 0.67. The ki is added before base.Update so the base logic sees the new total in the
        /// same frame.
        /// </summary>
        protected override void Update()
        {
            if (IsLocal && Charging && player != null && !player.data.dead)
            {
                Ki += 40f * Time.deltaTime;
            }
            base.Update();
        }

        protected override void DefineKit()
        {
            // The dir parameter is ignored here. Each of the 5 shots, 0.08 s apart, calls AimDir
            // again, so the player can sweep the stream while it fires.
            Ability(0, 25f, 1.5f, delegate (Vector2 dir)
            {
                Shout("AP SHOT: AUTO CANNON!");
                Repeat(5, 0.08f, delegate
                {
                    Volley(ProjectileKind.APShot, AimDir(), 0f, 1);
                });
            }
            );
            Ability(1, 20f, 1.5f, delegate (Vector2 dir)
            {
                // The start point is saved before Dash so the blast behind and the delayed bursts
                // are placed from where the rush began, not where it ends.
                Vector2 origin = Pos;
                Blast(origin - dir * 0.6f, 1.5f, 10f, 12f);
                Dash(dir, 10f, 14f, 1f, 18f);
                for (int step = 1; step <= 3; step++)
                {
                    // With step 1, 2 and 3 this gives points at Reach(3), Reach(6) and Reach(9),
                    // firing at 0.08, 0.16 and 0.24 s. burst is declared inside the loop, so each
                    // delegate keeps its own point.
                    Vector2 burst = origin + dir * Reach(step * 3f);
                    After(step * 0.08f, delegate
                    {
                        Blast(burst, 1.6f, 8f, 12f);
                    });
                }
            }
            );
            Ability(2, 30f, 4f, delegate (Vector2 dir)
            {
                Shout("STUN GRENADE!");
                foreach (Player foe in Blast(Pos + dir * 1.5f * SizeScale, 4f, 18f, 28f, Color.white))
                {
                    HeroNet.SendStun(foe, 1.2f);
                }
                Impact(16f, Color.white, 0.55f, 0f);
            }
            );
            Ultimate(delegate (Vector2 dir)
            {
                Shout("HOWITZER...");
                // The lift zone and the upward push of 30 (plus 10 along dir) launch the hero
                // before the 0.7 s follow-up.
                Zone(Pos, 3f, 15f, 1f, ZoneEffect.Lift, true, Boom);
                Fly(1f);
                HeroNet.SendPush(player, Vector2.up * 30f + dir * 10f, 0.4f);
                After(0.7f, delegate
                {
                    Player enemy = NearestEnemy(25f);
                    // With no enemy within 25, the strike lands 6 units along the current aim
                    // instead.
                    Vector2 spot = enemy != null ? (Vector2)enemy.transform.position : Pos + AimDir() * 6f;
                    Teleport(spot + Vector2.up * 2f);
                    // spot is fixed at the 0.7 s mark, so an enemy who moves during the extra 0.1
                    // s is not followed. The blast still lands on the saved point.
                    After(0.1f, delegate
                    {
                        Shout("IMPACT!!");
                        Blast(spot, 7.5f, 65f, 48f, Boom);
                        Impact(45f, Boom, 0.7f, 0.85f);
                        for (int i = 0; i < 8; i++)
                        {
                            // Eight random points within radius 6 of the impact, each with a new
                            // insideUnitCircle sample.
                            HeroNet.SendBoom(spot + UnityEngine.Random.insideUnitCircle * 6f, Boom, 2f);
                        }
                    });
                });
            }
            );
        }
    }
}
