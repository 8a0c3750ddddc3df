/*
 * Defines the Yuji card and hero. OnStringHit counts combo hits in stringHits; on every fifth, it
 * multiplies the damage passed by ref and plays the Black Flash effects. BlackFlash is a separate
 * punch used by the third ability and the ultimate, and it plays its effects only when the punch
 * hits someone. The first ability lands a second hit 0.3 s after its punch on each target still
 * alive. The ultimate runs BlackFlash four times, teleporting behind the nearest enemy when there
 * is one.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

namespace AnimeCrossoverClash
{
    public class YujiCard : HeroCard<YujiHero> { protected override HeroInfo Info { get { return YujiHero.Data; } } }

    /// <summary>Yuji Itadori — Black Flash: every 5th combo hit hits 2.5x and detonates.</summary>
    public class YujiHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Yuji Itadori", Anime = "Jujutsu Kaisen", Class = HeroClass.Brawler,
            Rarity = CardInfo.Rarity.Uncommon, Theme = CardThemeColor.CardThemeColorType.Evil,
            Flavor = "Absurd strength and a curse living inside him.",
            Q = "Divergent Fist", E = "Manji Kick", R = "Black Flash", Ult = "Black Flash Chain",
            Health = 1.25f, Speed = 1.1f, Passive = "Every 5th combo hit is a Black Flash (x2.5)",
            Look = new HeroLook { Key = "yuji_itadori", Style = HairStyle.Messy, Outfit = new Color(0.12f, 0.14f, 0.28f),
                Hair = new Color(1f, 0.62f, 0.66f), Skin = new Color(1f, 0.85f, 0.72f),
                Glow = new Color(0.45f, 0.65f, 1f), Eye = new Color(0.45f, 0.3f, 0.2f),
                Accent = new Color(0.85f, 0.2f, 0.2f) }
        };
        public override string Cry => "ORA";
        public override HeroInfo Info => Data;

        /// <summary>
        /// Counts every OnStringHit call on this hero instance. Nothing in this class resets it, so
        /// the count carries across combos: hits 5, 10, 15 and so on are Black Flashes.
        /// </summary>
        int stringHits;
        static readonly Color Flash = new Color(1f, 0.1f, 0.15f);

        /// <summary>Every 5th hit of a combo is the Black Flash: 2.5x plus a red detonation.</summary>
        protected override void OnStringHit(List<Player> hit, ref float damage)
        {
            // Pre-increment: the first call makes the count 1 and returns. The fifth makes it 5,
            // and 5 % 5 == 0, so the code continues and 20 damage becomes 50.
            if (++stringHits % 5 != 0) return;
            damage *= 2.5f;
            // This expects hit to be non-empty, since the shout is placed 2 units above hit[0].
            Shout("BLACK FLASH!", (Vector2)hit[0].transform.position + Vector2.up * 2f);
            SpectacleNet.SendImpact(10f, Color.black, 0.35f, 0f);
            foreach (var p in hit)
                HeroNet.SendRing(p.transform.position, new Color(0.1f, 0.02f, 0.05f, 0.95f), 0.3f, 2f, 0.3f, true);
        }

        /// <summary>Black Flash punch: black-red shockwave, hard knock, detonation.</summary>
        void BlackFlash(Vector2 dir, float damage)
        {
            Shout("BLACK FLASH!");
            var hit = Punch(dir, damage, 3.4f, knock: 55f, lift: 40f);
            // A miss skips the screen impact and rings, but the shout has already played.
            if (hit.Count == 0) return;
            SpectacleNet.SendImpact(22f, Color.black, 0.75f, 0.9f);
            foreach (var p in hit)
            {
                HeroNet.SendRing(p.transform.position, new Color(0.1f, 0.02f, 0.05f, 0.95f), 0.3f, 3f, 0.35f, true);
                HeroNet.SendRing(p.transform.position, WithAlpha(Flash, 0.9f), 0.5f, 3.6f, 0.35f, false);
                // The zigzag crosses each target over 4 units, from 2 behind to 2 ahead along dir.
                HeroNet.SendZigzag(p.transform.position - (Vector3)dir * 2f, p.transform.position + (Vector3)dir * 2f, Flash, 0.6f);
            }
        }

        protected override void DefineKit()
        {
            Ability(0, 20f, 1.5f, dir =>                          // combo hit, then a delayed follow-up strike
            {
                // The delayed lambda captures hit, so the follow-up strikes exactly these targets.
                var hit = Punch(dir, 16f, 3f, knock: 60f, lift: 6f);
                After(0.3f, () =>
                {
                    // Targets that became null or died during the 0.3 s are skipped.
                    foreach (var p in hit) if (p != null && !p.data.dead)
                    {
                        HeroNet.SendRing(p.transform.position, WithAlpha(Look.Glow, 0.9f), 0.3f, 2f, 0.3f, true);
                        Hit(p, dir, 18f);
                        HeroNet.SendPush(p, dir * 30f + Vector2.up * 8f, 0.15f);     // the knock launch
                        // This runs once per surviving target, so two targets give two thumps.
                        Impact(8f, 0f, 0f);                                          // tiny local screen thump
                    }
                });
            });
            Ability(1, 20f, 2f, dir =>                            // Manji Kick dash, knocking enemies up
            {
                Shout("MANJI KICK!");
                // Each player the Dash call returns is launched up 34 and 8 along dir.
                foreach (var p in Dash(dir, 7f, 20f, 0.9f, 0f))
                    HeroNet.SendPush(p, Vector2.up * 34f + dir * 8f, 0.2f);
            });
            Ability(2, 35f, 4f, dir => BlackFlash(dir, 42f));     // manual Black Flash
            Ultimate(dir =>                                       // relentless chain across whoever's there
            {
                Shout("I'M A CURSE TOO.");
                Repeat(4, 0.35f, () =>
                {
                    var target = NearestEnemy(14f);
                    // It teleports 1.2 behind the nearest enemy within 14, then aims at it with
                    // Toward, read after the teleport. With no enemy, it punches along the current
                    // aim without moving.
                    if (target != null) { Teleport(SpotBehind(target, 1.2f)); BlackFlash(Toward(target), 32f); }
                    else BlackFlash(AimDir(), 32f);
                });
            });
        }
    }
}
