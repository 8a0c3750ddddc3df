/*
 * Sets up a Shinobi hero whose blocks refill ki. Its kit covers a stunning dash, a fireball, a
 * spreading burn on one target, and a timed lightning ultimate. Repeat and After callbacks read
 * the target or Pos again when they fire. A card class links the same Data.
 */
using System.Collections.Generic;
using UnityEngine;
namespace AnimeCrossoverClash
{
    public class SasukeHero : Hero
    {
        private static readonly Color Lightning = new Color(0.6f, 0.8f, 1f);
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Sasuke",
            Anime = "Naruto",
            Class = HeroClass.Shinobi,
            Rarity = CardInfo.Rarity.Rare,
            Theme = CardThemeColor.CardThemeColorType.EvilPurple,
            Flavor = "The last Uchiha, chasing power at any cost.",
            Q = "Chidori",
            E = "Great Fireball Technique",
            R = "Amaterasu",
            Ult = "Kirin",
            Damage = 1.1f,
            Speed = 1.1f,
            Passive = "Sharingan: sees bullets coming (block +ki x2)",
            Look = new HeroLook
            {
                Key = "sasuke",
                Style = HairStyle.Spiky,
                Outfit = new Color(0.3f, 0.3f, 0.4f),
                Hair = new Color(0.1f, 0.1f, 0.18f),
                Skin = new Color(1f, 0.87f, 0.75f),
                Glow = new Color(0.6f, 0.45f, 1f),
                Eye = new Color(0.9f, 0.1f, 0.1f),
                Accent = new Color(0.55f, 0.35f, 0.75f)
            }
        };
        public override HeroInfo Info { get { return Data; } }
        public override string Cry { get { return "HN"; } }
        /// <summary>
        /// Adds 15 ki per block, capped at MaxKi. If MaxKi were 100 and Ki 90, the result would be
        /// 100, not 105.
        /// </summary>
        protected override void OnBlocked()
        {
            Ki = Mathf.Min(MaxKi, Ki + 15f);
        }
        protected override void DefineKit()
        {
            Ability(0, 25f, 2f, delegate (Vector2 dir)
            {
                // Saved before Dash so the zigzag effect runs from the start of the dash to
                // Reach(8) beyond it.
                Vector2 from = Pos;
                Shout("CHIDORI!");
                List<Player> hit = Dash(dir, 8f, 28f, 0.9f, 18f);
                HeroNet.SendZigzag(from, from + dir * Reach(8f), Lightning, 0.8f);
                foreach (Player foe in hit)
                {
                    HeroNet.SendStun(foe, 0.6f);
                }
                // The extra shake only happens when the dash hit at least one player.
                if (hit.Count > 0)
                {
                    Impact(12f, Lightning, 0.2f, 0f);
                }
            }
            );
            Ability(1, 30f, 3f, delegate (Vector2 dir)
            {
                Shout("FIRE STYLE: GREAT FIREBALL!");
                Lunge(dir);
                Volley(ProjectileKind.GreatFireball, dir, 0f, 1);
            }
            );
            Ability(2, 40f, 6f, delegate (Vector2 dir)
            {
                Player target = NearestEnemy(16f);
                Shout("AMATERASU", (Vector2)target.transform.position + Vector2.up * 2f);
                Hit(target, Vector2.up, 8f);
                // The main burn is 10 × DamageStat. The spread burns below are 8 × DamageStat, so
                // the hero's damage stat scales both.
                Burn.Apply(player, target, 10f * DamageStat, 6f, 1);
                // Six ticks, one second apart. Each spreads burn to other enemies within 4 of the
                // target's current position and skips the target itself. Once the target is gone
                // or dead, the remaining ticks do nothing.
                Repeat(6, 1f, delegate
                {
                    if (target == null || target.data.dead)
                    {
                        return;
                    }
                    foreach (Player nearby in EnemiesWithin(target.transform.position, 4f))
                    {
                        if (nearby != target)
                        {
                            Burn.Apply(player, nearby, 8f * DamageStat, 4f, 1);
                            HeroNet.SendLine(target.transform.position, nearby.transform.position, new Color(0.1f, 0.02f, 0.12f), 0.4f, 0.4f);
                        }
                    }
                });
            }
            , EnemyWithin(16f));
            Ultimate(delegate (Vector2 dir)
            {
                Shout("THE SKY IS MINE.");
                SpectacleNet.SendOverlay(new Color(0.05f, 0.05f, 0.15f, 0.55f), 2f);
                Impact(5f, 0f, 0f);
                // Random here is UnityEngine.Random, with float Range including both ends. Strikes
                // land up to 18 to either side and 4 below to 8 above the hero's position at each
                // tick, so they follow the hero. 16 strikes 0.12 s apart take about 1.9 s.
                Repeat(16, 0.12f, delegate
                {
                    Vector2 strike = Pos + new Vector2(Random.Range(-18f, 18f), Random.Range(-4f, 8f));
                    HeroNet.SendLightning(strike, Lightning);
                    foreach (Player foe in EnemiesWithin(strike, 1.8f))
                    {
                        Hit(foe, Vector2.down, 8f);
                    }
                });
                // This 2.1 s delay puts the finisher after the strike sequence. It then hits every
                // enemy within 40, each with a beam from 25 units above.
                After(2.1f, delegate
                {
                    Shout("KIRIN!");
                    Impact(40f, Color.white, 0.8f, 0.85f);
                    foreach (Player foe in EnemiesWithin(40f))
                    {
                        Vector2 foePos = foe.transform.position;
                        HeroNet.SendBeam(foePos + Vector2.up * 25f, foePos, Lightning, 1.8f);
                        Smite(foe, 50f, 1.2f, Lightning);
                    }
                });
            }
            );
        }
    }
    public class SasukeCard : HeroCard<SasukeHero>
    {
        protected override HeroInfo Info { get { return SasukeHero.Data; } }
    }
}
