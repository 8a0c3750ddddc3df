/*
 * Defines the Killua card and hero. Whirlwind is the shared strike: with a target it blinks to a
 * spot behind them, hits along the line from its starting position and stuns for 0.4 s; with no
 * target it dashes along the aim instead. The first ability and the ultimate both use it. The
 * ultimate retries up to 20 times at 0.3 s steps while boosting speed and resistance for 6 s.
 * OnBlocked zaps, hits and stuns each enemy within 4.
 */
using System.Linq;
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class KilluaCard : HeroCard<KilluaHero> { protected override HeroInfo Info { get { return KilluaHero.Data; } } }

    /// <summary>Killua — Godspeed Nen: teleporting strikes, yo-yo spam, thunderbolt. Blocking zaps.</summary>
    public class KilluaHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Killua", Anime = "Hunter x Hunter", Class = HeroClass.Shinobi,
            Rarity = CardInfo.Rarity.Rare, Theme = CardThemeColor.CardThemeColorType.DarkRogue,
            Flavor = "A Zoldyck assassin whose Nen is pure lightning.",
            Q = "Whirlwind", E = "Yo-yos", R = "Narukami", Ult = "Godspeed",
            Speed = 1.2f, Damage = 1.05f, Passive = "Lightning Palm: blocking zaps everyone near",
            Look = new HeroLook { Key = "killua", Style = HairStyle.Messy, Outfit = new Color(0.38f, 0.36f, 0.62f),
                Hair = new Color(0.93f, 0.94f, 1f), Skin = new Color(1f, 0.9f, 0.82f),
                Glow = new Color(0.55f, 0.78f, 1f), Eye = new Color(0.3f, 0.55f, 0.95f),
                Accent = new Color(0.95f, 0.95f, 0.98f) }
        };
        public override string Cry => "ZZT";
        public override HeroInfo Info => Data;

        protected override void OnBlocked()                       // Lightning Palm: shock the crowd
        {
            foreach (var e in EnemiesWithin(4f))
            {
                HeroNet.SendZigzag(Pos, e.transform.position, Look.Glow, 0.4f);
                Hit(e, Toward(e), 8f);
                HeroNet.SendStun(e, 0.4f);
            }
        }

        /// <summary>Godspeed strike: teleport behind, slash, stun.</summary>
        void Whirlwind(Player target, float damage)
        {
            // A null target falls back to a dash along the aim, so the first ability still moves
            // when NearestEnemy(12) finds nobody.
            if (target == null) { Dash(AimDir(), 7f, 16f, 0.8f, 12f); return; }
            // The start position is saved before Teleport, so both the trail and the hit direction
            // use where Killua was, not where he lands.
            var from = Pos;
            var to = SpotBehind(target, 1.4f);
            HeroNet.SendZigzag(from, to, Look.Glow, 0.5f);        // blink trail
            Teleport(to);
            // The hit pushes away from the start point. Starting at (0,0) with the target at
            // (3,0), the direction is (1,0).
            Hit(target, ((Vector2)target.transform.position - from).normalized, damage);
            HeroNet.SendStun(target, 0.4f);
        }

        protected override void DefineKit()
        {
            Ability(0, 20f, 1.2f, dir => Whirlwind(NearestEnemy(12f), 18f));
            Ability(1, 15f, 1f, dir =>                            // yo-yo volley
            {
                Lunge(dir);
                Volley(ProjectileKind.YoYo, dir, 12f, 2);
            });
            Ability(2, 40f, 4f, dir =>                            // Narukami: lightning storm
            {
                Shout("NARUKAMI!");
                // The EnemyWithin(20f) passed to Ability below uses the same 20 range as this
                // loop.
                foreach (var e in EnemiesWithin(20f)) Smite(e, 28f, 0.8f, Look.Glow);
                Impact(15f, Look.Glow, 0.3f, 0f);
            }, EnemyWithin(20f));
            Ultimate(dir =>                                       // whirlwind chain, screen flash
            {
                Shout("GODSPEED: WHIRLWIND.");
                Impact(20f, Look.Glow, 0.5f, 0.88f);
                SpeedUp(1.6f, 6f); Resist(0.6f, 6f);
                // Twenty attempts 0.3 s apart cover about the same 6 s as SpeedUp and Resist. A
                // tick that finds no enemy within 14 does nothing.
                Repeat(20, 0.3f, () =>
                {
                    var target = NearestEnemy(14f);
                    if (target == null) return;
                    Whirlwind(target, 12f);
                    HeroNet.SendLightning(target.transform.position, Look.Glow);
                });
            });
        }
    }
}
