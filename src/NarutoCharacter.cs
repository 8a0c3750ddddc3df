/*
 * Sets up a Shinobi hero with passive ki regeneration while not charging, and two helpers,
 * UzumakiBarrage and Rasengan, that KuramaNarutoHero also reuses. Abilities schedule their hits
 * through Repeat and After, and most callbacks check again that the target is alive before acting.
 * A card class links this hero's Data.
 */
using System.Collections.Generic;
using UnityEngine;
namespace AnimeCrossoverClash
{
    public class NarutoHero : Hero
    {
        /// <summary>
        /// Protected so subclasses can reuse the same tint.
        /// </summary>
        protected static readonly Color WindBlue = new Color(0.75f, 0.95f, 1f);
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Naruto",
            Anime = "Naruto",
            Class = HeroClass.Shinobi,
            Rarity = CardInfo.Rarity.Rare,
            Theme = CardThemeColor.CardThemeColorType.FirepowerYellow,
            Flavor = "The knucklehead ninja who never goes back on his word.",
            Q = "Rasengan",
            E = "Multi Shadow Clone Jutsu",
            R = "Uzumaki Barrage",
            Ult = "Rasenshuriken",
            Health = 1.2f,
            Passive = "Kurama's chakra: ki refills 25% faster",
            Look = new HeroLook
            {
                Key = "naruto",
                Style = HairStyle.Headband,
                Outfit = new Color(1f, 0.55f, 0.1f),
                Hair = new Color(1f, 0.85f, 0.25f),
                Skin = new Color(1f, 0.84f, 0.68f),
                Glow = new Color(0.5f, 0.8f, 1f),
                Eye = new Color(0.2f, 0.45f, 0.95f),
                Accent = new Color(0.2f, 0.25f, 0.4f)
            }
        };
        public override HeroInfo Info { get { return Data; } }
        public override string Cry { get { return "TEBAYO"; } }
        protected override void Update()
        {
            // Regen runs only for the local, living player and only when not charging: 1.5 ki per
            // second, about 0.025 per frame at 60 fps.
            if (IsLocal && player != null && !player.data.dead && !Charging)
            {
                Ki += 1.5f * Time.deltaTime;
            }
            base.Update();
        }
        protected void UzumakiBarrage(float range)
        {
            // The target is chosen once, and every later tick and the finisher go after that same
            // player. If nobody is in range, target is null and every callback returns early.
            Player target = NearestEnemy(range);
            Shout("U-ZU-MA-KI...");
            // Shared by all five tick callbacks through the closure. It only increments on ticks
            // that pass the dead/null check, so the angle sequence stays in step with the hits
            // that land.
            int next = 0;
            Repeat(5, 0.1f, delegate
            {
                if (target == null || target.data.dead)
                {
                    return;
                }
                // next runs 0 to 4, giving 30, 102, 174, 246 and 318 degrees.
                float step = (next++ * 72f + 30f) * Mathf.Deg2Rad;
                Vector2 at = target.transform.position;
                // Each hit comes from a point 2 units out at that angle, so at - from points
                // inward and the knock direction rotates around the target.
                Vector2 from = at + new Vector2(Mathf.Cos(step), Mathf.Sin(step)) * 2f;
                HeroNet.SendLine(from, at, new Color(1f, 0.6f, 0.15f), 0.5f, 0.25f);
                Hit(target, at - from, 7f);
                HeroNet.SendPush(target, Vector2.up * 16f, 0.12f);
            });
            // The five ticks 0.1 s apart finish before this 0.6 s finisher, which teleports 2.5
            // above the target and slams it down with 26 damage and a 55 push.
            After(0.6f, delegate
            {
                if (target == null || target.data.dead)
                {
                    return;
                }
                Shout("NARUTO RENDAN!");
                Vector2 spot = target.transform.position;
                Teleport(spot + Vector2.up * 2.5f);
                Hit(target, Vector2.down, 26f);
                HeroNet.SendPush(target, Vector2.down * 55f, 0.3f);
                Impact(15f, 0f, 0f);
            });
        }
        /// <summary>
        /// Example with damage 34 and big false: the punch is 2.6 wide with 32 knockback, the blast
        /// is radius 1.6 with 0 damage and 0 force, and the shake is 9. The 0.08 s delay lets the
        /// 6-unit dash move the hero first, so Pos in the blast is read after the dash.
        /// </summary>
        protected void Rasengan(Vector2 dir, float damage, bool big)
        {
            Shout(big ? "BIG BALL RASENGAN!" : "RASENGAN!");
            Dash(dir, 6f, 0f, 0.6f, 0f);
            After(0.08f, delegate
            {
                List<Player> hit = Punch(dir, damage, big ? 3.6f : 2.6f, 60f, big ? 42f : 32f);
                // The blast sits 1.8 × SizeScale ahead of the post-dash position. Only the big
                // version adds blast damage, at half the punch damage.
                Blast(Pos + dir * 1.8f * SizeScale, big ? 3.2f : 1.6f, big ? damage * 0.5f : 0f, big ? 24f : 0f, WindBlue);
                foreach (Player foe in hit)
                {
                    HeroNet.SendStun(foe, 0.35f);
                }
                Impact(big ? 18f : 9f, 0f, 0f);
            });
        }
        protected override void DefineKit()
        {
            Ability(0, 25f, 2f, delegate (Vector2 dir)
            {
                Rasengan(dir, 34f, false);
            }
            );
            Ability(1, 35f, 8f, delegate
            {
                Shout("MULTI SHADOW CLONE JUTSU!");
                Minions(MinionKind.Clone, 5, 9f);
            }
            );
            Ability(2, 30f, 4f, delegate
            {
                UzumakiBarrage(10f);
            }
            , EnemyWithin(10f));
            Ultimate(delegate (Vector2 dir)
            {
                Lunge(dir);
                Impact(15f, WindBlue, 0.3f, 0.9f);
                Volley(ProjectileKind.Rasenshuriken, dir, 0f, 1);
                Minions(MinionKind.Clone, 3, 7f);
                After(0.7f, delegate
                {
                    // Looked up 0.7 s after cast. With no enemy within 25, the pull zone goes 10
                    // units along the current aim.
                    Player lead = NearestEnemy(25f);
                    Vector2 spot = lead != null ? (Vector2)lead.transform.position : Pos + AimDir() * 10f;
                    Shout("RASENSHURIKEN!", spot + Vector2.up * 3f);
                    Zone(spot, 5f, 30f, 2.2f, ZoneEffect.Pull, false, WindBlue);
                    Impact(25f, WindBlue, 0.3f, 0f);
                });
            }
            );
        }
    }
    public class NarutoCard : HeroCard<NarutoHero>
    {
        protected override HeroInfo Info { get { return NarutoHero.Data; } }
    }
}
