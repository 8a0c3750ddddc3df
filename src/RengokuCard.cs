/*
 * Defines RengokuHero and its card. The hero overrides OnStringHit to burn everyone a combo hit
 * strikes, and registers four abilities in DefineKit. Every burn in the file goes through
 * Burn.Apply with its damage multiplied by DamageStat, so that stat scales all of them together.
 * Fire colours the trails, beams and blast.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class RengokuCard : HeroCard<RengokuHero>
    {
        protected override HeroInfo Info => RengokuHero.Data;
    }

    public class RengokuHero : Hero
    {
        public override HeroInfo Info => Data;
        public override string Cry => "UMAI";
        private static readonly Color Fire = new Color(1f, 0.45f, 0.10f);

        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Rengoku", Anime = "Demon Slayer", Class = HeroClass.Swordsman, Rarity = CardInfo.Rarity.Rare,
            Theme = CardThemeColor.CardThemeColorType.DestructiveRed,
            Flavor = "The Flame Hashira. Set your heart ablaze!",
            Q = "Unknowing Fire", E = "Rising Scorching Sun", R = "Flame Tiger", Ult = "Ninth Form: Rengoku",
            Health = 1.25f, Damage = 1.10f,
            Passive = "Set your heart ablaze: combo hits burn",
            Look = new HeroLook { Key = "rengoku", Style = HairStyle.Flame, Weapon = Weapon.Katana, Outfit = new Color(0.95f, 0.92f, 0.86f), Hair = new Color(1f, 0.82f, 0.2f), Skin = new Color(1f, 0.85f, 0.72f), Glow = new Color(1f, 0.5f, 0.15f), Eye = new Color(1f, 0.6f, 0.15f), Accent = new Color(0.9f, 0.2f, 0.12f) }
        };

        protected override void OnStringHit(List<Player> hit, ref float damage)
        {
            // Burns each hit player for 3 × DamageStat and leaves damage unchanged. An empty list
            // does nothing.
            foreach (Player p in hit) Burn.Apply(player, p, 3f * DamageStat, 1.5f, 0);
        }

        protected override void DefineKit()
        {
            // 1st form: charge forward with fire; everything along the way burns.
            Ability(0, 20f, 1.5f, delegate (Vector2 dir)
            {
                Shout("FIRST FORM: UNKNOWING FIRE!");
                // start is read before Dash runs. The trail therefore begins at the pre-dash
                // position and ends Reach(9) along dir from it.
                Vector2 start = Pos;
                List<Player> hit = Dash(dir, 9f, 24f, 1f, 18f);
                foreach (Player p in hit) Burn.Apply(player, p, 6f * DamageStat, 2f, 0);
                Trail(start, start + dir * Reach(9f), 8f, 2f, Fire);
            });
            // 3rd form: a rising slash that launches the target.
            Ability(1, 20f, 2f, delegate (Vector2 dir)
            {
                Shout("RISING SCORCHING SUN!");
                // Each foe the punch returns is pushed up by 38 and 6 along dir, then burned for 7
                // × DamageStat.
                List<Player> hit = Punch(dir, 24f, 4f, 80f);
                foreach (Player p in hit)
                {
                    HeroNet.SendPush(p, Vector2.up * 38f + dir * 6f, 0.25f);
                    Burn.Apply(player, p, 7f * DamageStat, 3f, 0);
                }
                // The beam starts 2 units ahead of the hero along dir and rises 8 units straight
                // up.
                HeroNet.SendBeam(Pos + dir * 2f, Pos + dir * 2f + Vector2.up * 8f, Fire, 1f);
            });
            // 5th form: a lunge and a great fireball.
            Ability(2, 35f, 4f, delegate (Vector2 dir)
            {
                Shout("FIFTH FORM: FLAME TIGER!");
                Lunge(dir);
                Volley(ProjectileKind.GreatFireball, dir, 0f);
                Impact(10f, 0f, 0f);
            });
            // 9th form: a short wind-up, a long burning charge, then an eruption at the end.
            Ultimate(delegate (Vector2 dir)
            {
                Shout("SET YOUR HEART ABLAZE!");
                Impact(12f, Fire, 0.3f, 0.88f);
                // The charge waits 0.35 s and aims with AimDir read at that point, not with the
                // ultimate's dir.
                After(0.35f, delegate
                {
                    // start is read before the dash, so the trail and beam both span from it to
                    // Reach(18) along AimDir.
                    Vector2 start = Pos;
                    List<Player> hit = Dash(AimDir(), 18f, 60f, 2f, 40f);
                    foreach (Player p in hit) Burn.Apply(player, p, 12f * DamageStat, 4f, 0);
                    Trail(start, start + AimDir() * Reach(18f), 14f, 4f, Fire);
                    HeroNet.SendBeam(start, start + AimDir() * Reach(18f), Fire, 2.2f);
                    After(0.10f, delegate
                    {
                        // The closing blast comes 0.1 s after the charge, centred on Pos as it is
                        // at that moment.
                        Blast(Pos, 6f, 30f, 30f, Fire);
                        Impact(40f, Fire, 0.6f, 0f);
                    });
                });
            });
        }
    }
}
