/*
 * Defines Gon and Adult Gon. Rock is the shared charged punch: it pulses rings every 0.1 s while
 * charging, then punches along the aim at release and, when the radius is positive, adds a blast.
 * The virtual Power scales GonHero's Rock damage and radius, the rod punch, and Paper's projectile
 * count. AdultGonHero returns 1.5 for Power, hides Data with its own, runs the base DefineKit, and
 * then registers index 2 and the ultimate again with its own lambdas.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    /// <summary>Gon — Nen via Jajanken. Rock = charged punch, Paper = Nen volley,
    ///          R = fishing-rod yank, Ult = Full-Power Rock.</summary>
    public class GonHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Gon", Anime = "Hunter x Hunter", Class = HeroClass.Brawler,
            Rarity = CardInfo.Rarity.Uncommon, Theme = CardThemeColor.CardThemeColorType.ColdAsIce,
            Flavor = "A boy from Whale Island searching for his father.",
            Q = "Jajanken: Rock", E = "Jajanken: Paper", R = "Fishing rod", Ult = "Jajanken: Full Power",
            Health = 1.2f, Speed = 1.05f, Passive = "Rock charges longer for more: up to x2",
            Look = new HeroLook { Key = "gon", Style = HairStyle.Wild, Outfit = new Color(0.2f, 0.6f, 0.32f),
                Hair = new Color(0.1f, 0.12f, 0.1f), Skin = new Color(1f, 0.84f, 0.68f),
                Glow = new Color(1f, 0.95f, 0.5f), Eye = new Color(0.35f, 0.22f, 0.12f),
                Accent = new Color(0.45f, 0.3f, 0.18f) }
        };
        public override string Cry => "JAN KEN";
        public override HeroInfo Info => Data;

        /// <summary>
        /// Protected so that AdultGonHero's Scissors beam uses the same colour.
        /// </summary>
        protected static readonly Color Nen = new Color(1f, 0.92f, 0.45f);

        /// <summary>
        /// Returns 1 for base Gon. It multiplies Rock's damage and radius and the rod punch, and it
        /// selects Paper's projectile count.
        /// </summary>
        protected virtual float Power => 1f;

        /// <summary>Rock: charge up, then punch and blast in the aim direction.</summary>
        protected void Rock(float damage, float radius, float charge)
        {
            Shout("FIRST COMES ROCK...");
            // One ring per 0.1 s of charge, with at least one. A 1 s charge gives 10 rings, 1.2 s
            // gives 12, and a charge of 0 still gives 1.
            int ticks = Mathf.Max(1, Mathf.RoundToInt(charge / 0.1f));
            Repeat(ticks, 0.1f, () => HeroNet.SendRing(Pos, WithAlpha(Nen, 0.8f), 2.5f, 0.3f, 0.2f, true));
            // Only charges above 0.5 s darken the screen: both ultimates (1 s and 1.2 s) do, while
            // the 0.35 s Q does not.
            if (charge > 0.5f) Impact(4f, 0f, 0.9f);              //  full charge screens darken
            After(charge, () =>
            {
                Shout("JAN... KEN... ROCK!");
                // The direction is read at release, not at cast, so the player can re-aim during
                // the charge.
                var dir = AimDir();
                Punch(dir, damage, 3.2f, knock: 55f, lift: 40f);
                if (radius > 0f) Blast(Pos + dir * 2f * SizeScale, radius, damage * 0.6f, 40f, Nen);
                // The shake is capped at 45. Base ult damage 60 gives 30, and Adult ult damage 95
                // gives 47.5, which is capped to 45. Only radii above 3 get 0.5: the base ult's
                // 4.5 does, but Adult Q's 3 does not.
                Impact(Mathf.Min(45f, damage * 0.5f), Nen, radius > 3f ? 0.5f : 0.15f, 0f);
            });
        }

        protected override void DefineKit()
        {
            Ability(0, 25f, 2f, dir => Rock(32f * Power, 2f * Power, 0.35f));
            Ability(1, 20f, 1.5f, dir =>
            {
                Shout("PAPER!");
                Lunge(dir);
                // Three projectiles only when Power exceeds 1, so base Gon fires one and Adult Gon
                // fires three.
                Volley(ProjectileKind.Nen, dir, 20f, Power > 1f ? 3 : 1);
            });
            Ability(2, 30f, 3f, dir =>
            {
                // Fishing rod: hook the nearest target and drag them in
                var target = NearestEnemy(16f);
                // The EnemyWithin(16f) argument passed to Ability below uses the same 16 range as
                // this lookup.
                Line(Pos, target.transform.position, 0.12f);
                Hit(target, Toward(target), 10f);
                Pull(Pos, 17f, 32f);
                // The follow-up punch comes 0.35 s later and reads AimDir() at that moment.
                After(0.35f, () => Punch(AimDir(), 20f * Power, 3f, 60f, 30f));
            }, EnemyWithin(16f));
            Ultimate(dir => Rock(60f * Power, 4.5f * Power, 1f));
        }
    }

    /// <summary>Adult Gon — more power, a Scissors beam and a bigger Rock ult.</summary>
    public class AdultGonHero : GonHero
    {
        /// <summary>
        /// The new keyword hides GonHero.Data, and Info is overridden so that code reading Info
        /// gets this object. Rarity, Theme, Flavor and Passive are left unset.
        /// </summary>
        public new static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Adult Gon", Anime = "Hunter x Hunter", Class = HeroClass.Brawler,
            Q = "Jajanken: Rock", E = "Paper x3", R = "Jajanken: Scissors", Ult = "This is all I have",
            Health = 1.5f, Damage = 1.35f, Speed = 1.1f, Size = 1.35f,
            Look = new HeroLook { Key = "adult_gon", Style = HairStyle.SuperSpiky,
                Outfit = new Color(0.15f, 0.42f, 0.25f), Hair = new Color(0.08f, 0.08f, 0.08f),
                Skin = new Color(1f, 0.84f, 0.68f), Glow = new Color(1f, 0.85f, 0.3f),
                Eye = new Color(0.1f, 0.1f, 0.1f), Accent = new Color(0.35f, 0.22f, 0.12f) }
        };
        public override HeroInfo Info => Data;

        /// <summary>
        /// With 1.5, the inherited Q becomes Rock(48, 3, 0.35), Paper fires 3 projectiles, and the
        /// rod punch deals 30.
        /// </summary>
        protected override float Power => 1.5f;

        protected override void DefineKit()
        {
            // GonHero's registrations run first, so indexes 0 and 1 keep the base lambdas, now
            // read with Power 1.5.
            base.DefineKit();
            Ability(2, 25f, 1.5f, dir =>                          // faster, harder Scissors
            {
                Shout("SCISSORS!");
                Beam(dir, 14f, 0.5f, 34f, 20f, Nen);
            });
            Ultimate(dir =>
            {
                Shout("THIS IS ALL I HAVE.");
                Avatar(5f, new Color(1f, 0.85f, 0.3f, 0.45f), 1.6f);
                // Fixed values that ignore Power: 95 damage, radius 9, and a 1.2 s charge, which
                // gives 12 ring ticks and a darkened screen.
                Rock(95f, 9f, 1.2f);
            });
        }
    }
}
