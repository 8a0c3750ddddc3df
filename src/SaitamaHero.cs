/*
 * Links a card to the Saitama hero and defines his kit. Update drains Ki while he charges to
 * cancel out charging. BarrageHits and HitInterval override base values for his barrage. DefineKit
 * registers a knockback punch, a barrage, a resist-and-speed buff and a delayed ultimate that
 * beams, clears bullets and pushes every enemy outward.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class SaitamaCard : HeroCard<SaitamaHero>
    {
        protected override HeroInfo Info { get { return SaitamaHero.Data; } }
    }

    public class SaitamaHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Saitama",
            Anime = Anime.OnePunchMan,
            Class = HeroClass.Brawler,
            Rarity = CardInfo.Rarity.Rare,
            Theme = CardThemeColor.CardThemeColorType.FirepowerYellow,
            Flavor = "A hero for fun. Every fight ends in one punch.",
            Q = "Normal Punch", E = "Consecutive Normal Punches", R = "Serious Side Hops", Ult = "Serious Punch",
            Health = 1.4f,
            Passive = "Bored: no ki from charging, but moves cost almost nothing",
            Look = new HeroLook
            {
                Key = "saitama", Style = HairStyle.Bald,
                Outfit = new Color(1f, 0.85f, 0.2f), Hair = new Color(1f, 0.88f, 0.75f),
                Skin = new Color(1f, 0.88f, 0.75f), Glow = new Color(1f, 0.95f, 0.65f),
                Eye = new Color(0.1f, 0.1f, 0.12f), Accent = new Color(0.85f, 0.15f, 0.15f),
            },
        };

        public override HeroInfo Info { get { return Data; } }

        public override string Cry { get { return "PUNCH"; } }
        /// <summary>
        /// Saitama's barrage uses 24 hits in place of the base count.
        /// </summary>
        public override int BarrageHits { get { return 24; } }
        public override float HitInterval { get { return 0.035f; } }

        protected override void Update()
        {
            // Bored: charging restores nothing (he just stands there glowing)
            if (IsLocal && Charging && player != null && !player.data.dead) { Ki -= 40f * HeroStats.KiRegenMult(player) * Time.deltaTime; }
            base.Update();
        }

        protected override void DefineKit()
        {
            Ability(0, 10f, 2f, (dir) =>
            {
                Shout("Normal punch.");
                var hit = Punch(dir, 45f, 3f, 40f, 0f);
                // Every enemy the punch returns is launched 70 along the aim plus 20 upward.
                foreach (var e in hit) { HeroNet.SendPush(e, dir * 70f + Vector2.up * 20f, 0.35f); }
                // The nullable cast picks the Impact overload taking a Color? and supplies no
                // color.
                Impact(18f, (Color?)null, 0.92f);
            });
            Ability(1, 15f, 2.5f, (dir) =>
            {
                Shout("CONSECUTIVE NORMAL PUNCHES.");
                Barrage(dir, 5f, 30f, 3.4f, 60f);
            });
            Ability(2, 12f, 6f, (dir) =>
            {
                Shout("SERIOUS SIDE HOPS");
                Resist(0f, 1.8f);
                SpeedUp(1.7f, 2f);
                Repeat(8, 0.2f, () => { HeroNet.SendShout(Pos + new Vector2(Random.Range(-2f, 2f), 0.5f), "!", Look.Glow, 6f); });
            });
            Ultimate(delegate(Vector2 dir)
            {
                Shout("SERIOUS SERIES...");
                Impact(6f, (Color?)null, 0.9f);
                // A 0.35 windup separates the first shout from the actual punch.
                After(0.35f, () =>
                {
                    Shout("SERIOUS PUNCH.");
                    Impact(50f, Color.white, 0.95f, 0.8f);
                    Beam(AimDir(), 60f, 3.5f, 110f, 70f, Color.white);
                    // Clears bullets within 100 of Saitama, the same radius used for the push
                    // sweep that follows.
                    HeroNet.SendEraseBullets(player, Pos, 100f);
                    foreach (var e in EnemiesWithin(100f))
                    {
                        // The direction runs from Saitama to each enemy, so everyone is blown
                        // outward with some lift.
                        Vector2 from = ((Vector2)e.transform.position - Pos).normalized;
                        HeroNet.SendPush(e, from * 35f + Vector2.up * 15f, 0.35f);
                    }
                    Vector2 c = Pos + Vector2.up * 12f;
                    // Five horizontal streaks sit at y offsets of -3, -1.5, 0, 1.5 and 3 around a
                    // point 12 above him, each spanning 80 units.
                    for (int i = -2; i <= 2; i++) { HeroNet.SendLine(c + new Vector2(-40f, i * 1.5f), c + new Vector2(40f, i * 1.5f), Color.white, 0.6f, 1.2f); }
                });
            });
        }
    }
}
