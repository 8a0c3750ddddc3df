/*
 * Defines the Gojo card and hero. The OnBlocked override adds resistance, erases bullets within
 * Reach(5) and draws a ring. HollowPurple is shared by the third ability and the ultimate: it
 * shows a blue and a red orb on either side of the caster, then fires a Purple projectile 0.6 s
 * later along the direction it was given. The ultimate opens a domain and Empower for VoidSeconds
 * and calls HollowPurple 0.8 s before the domain ends, so the shot still fires while the domain is
 * active.
 */
using System;
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class GojoCard : HeroCard<GojoHero> { protected override HeroInfo Info { get { return GojoHero.Data; } } }

    /// <summary>Satoru Gojo — Infinity + cursed techniques + Unlimited Void domain.</summary>
    public class GojoHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Gojo", Anime = "Jujutsu Kaisen", Class = HeroClass.Caster,
            Rarity = CardInfo.Rarity.Rare, Theme = CardThemeColor.CardThemeColorType.DarkRogue,
            Flavor = "Throughout heaven and earth, he alone is the honored one.",
            Q = "Lapse: Blue", E = "Reversal: Red", R = "Hollow Purple", Ult = "Domain Expansion: Unlimited Void",
            Health = 1.15f, Passive = "Infinity: blocking stops every bullet near you",
            Look = new HeroLook { Key = "gojo", Style = HairStyle.Blindfold, Outfit = new Color(0.1f, 0.1f, 0.18f),
                Hair = new Color(0.95f, 0.96f, 1f), Skin = new Color(1f, 0.88f, 0.8f),
                Glow = new Color(0.45f, 0.75f, 1f), Eye = new Color(0.4f, 0.8f, 1f),
                Accent = new Color(0.08f, 0.08f, 0.1f) }
        };
        public override HeroInfo Info => Data;

        /// <summary>
        /// VoidRadius sizes both the domain and the Blue ability's Impact. VoidSeconds sets both
        /// the domain's duration and the Empower buff's duration.
        /// </summary>
        const float VoidRadius = 10f, VoidSeconds = 5f;
        static readonly Color Blue = new Color(0.3f, 0.55f, 1f), Red = new Color(1f, 0.25f, 0.25f),
                              Purple = new Color(0.65f, 0.25f, 1f);

        protected override void OnBlocked()                       // Infinity: absolute safety
        {
            Resist(0f, 1.2f);
            HeroNet.SendEraseBullets(player, Pos, Reach(5f));
            Ring(Pos, Reach(5f), 0.5f, 0.4f, false);
        }

        /// <summary>Hollow Purple: blue and red converge, then a purple shot fires.</summary>
        void HollowPurple(Vector2 dir)
        {
            // This vector is perpendicular to dir and 2.5 units long. For dir (1,0) it is (0,2.5),
            // which puts blue above the caster and red below.
            var side = new Vector2(-dir.y, dir.x) * 2.5f;
            HeroNet.SendRing(Pos + side, WithAlpha(Blue, 0.95f), 1.5f, 0.4f, 0.6f, true);
            HeroNet.SendRing(Pos - side, WithAlpha(Red, 0.95f), 1.5f, 0.4f, 0.6f, true);
            HeroNet.SendLine(Pos + side, Pos, Blue, 0.6f, 0.6f);
            HeroNet.SendLine(Pos - side, Pos, Red, 0.6f, 0.6f);
            Impact(8f, 0f, 0.88f);
            // The dir argument is captured here, so the shot ignores any aim change during the 0.6
            // s windup.
            After(0.6f, () =>
            {
                Shout("HOLLOW... PURPLE.");
                Impact(35f, Purple, 0.5f, 0f);                    // screen flash
                // The shot goes along the dir passed in, as the orbs do: the aim at cast, or the
                // ultimate's target.
                Volley(ProjectileKind.Purple, dir, 0f, 1, Purple);
            });
        }

        protected override void DefineKit()
        {
            Ability(0, 30f, 3f, dir =>                            // Blue: pulls everything into a singularity
            {
                // The centre is fixed at cast, Reach(6) along dir. The zone and every bullet erase
                // use this point even if Gojo moves.
                var at = Pos + dir * Reach(6f);
                Shout("CURSED TECHNIQUE LAPSE: BLUE");
                Zone(at, 5f, 14f, 1.8f, ZoneEffect.Pull, false, Blue);
                // Six erases at 0.3 s steps. 6 × 0.3 equals the 1.8 passed to Zone.
                Repeat(6, 0.3f, () => HeroNet.SendEraseBullets(player, at, Reach(4f)));
                Impact(VoidRadius, Blue, 0.15f, 0f);
            });
            Ability(1, 30f, 2.5f, dir =>                          // Red: push + reflect bullets
            {
                Shout("REVERSAL: RED");
                Lunge(dir);
                ReflectBullets(7f, ProjectileKind.KiBlast);
                // The blast centre is 1.5 units ahead, scaled by SizeScale. Pos is read after the
                // Lunge call.
                Blast(Pos + dir * 1.5f * SizeScale, 4.5f, 28f, 55f, Red);
                Impact(20f, Red, 0.25f, 0f);
            });
            // The cast direction is passed straight through, so the manual version fires where the
            // player aimed at cast.
            Ability(2, 60f, 6f, dir => HollowPurple(dir));        // manual Hollow Purple
            Ultimate(dir =>                                       // full expansion: void, then the payoff
            {
                Domain(DomainStyle.UnlimitedVoid, VoidRadius, VoidSeconds);
                Empower(1.5f, VoidSeconds);
                // This fires 5 − 0.8 = 4.2 s after cast. Adding HollowPurple's 0.6 s delay, the
                // shot fires at 4.8 s, inside the 5 s domain.
                After(VoidSeconds - 0.8f, () =>
                {
                    var target = NearestEnemy(14f);
                    // It aims at the nearest enemy within 14 at that moment, or along the current
                    // aim if there is none.
                    HollowPurple(target != null ? Toward(target) : AimDir());
                });
            });
        }
    }
}
