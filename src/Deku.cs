/*
 * Defines the Deku card and hero. The card and the hero's Info both return the static Data, which
 * holds the display text, stat multipliers and colours. DefineKit registers three indexed
 * abilities and an ultimate as lambdas that call the base Hero helpers. Spark is the green shared
 * by the sparks, beam and blast. The ultimate nests two After callbacks, so its finishing strike
 * plays about 0.92 s after cast.
 */
using UnityEngine;
using Photon.Pun;

namespace AnimeCrossoverClash
{
    public class DekuCard : HeroCard<DekuHero> { protected override HeroInfo Info { get { return DekuHero.Data; } } }

    /// <summary>Deku — One For All: Detroit Smash, Delaware Smash Air Force, Full Cowl, United States of Smash.</summary>
    public class DekuHero : Hero
    {
        /// <summary>
        /// Static and shared: DekuCard.Info and every DekuHero's Info return this same field.
        /// </summary>
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Deku", Anime = "My Hero Academia", Class = HeroClass.Brawler,
            Rarity = CardInfo.Rarity.Rare, Theme = CardThemeColor.CardThemeColorType.ColdAsIce,
            Flavor = "Born quirkless, given One For All.",
            Q = "Detroit Smash", E = "Delaware Smash Air Force", R = "Full Cowl", Ult = "United States of Smash",
            Health = 1.2f, Speed = 1.1f,
            Look = new HeroLook { Key = "deku", Style = HairStyle.Messy, Outfit = new Color(0.2f, 0.55f, 0.42f),
                Hair = new Color(0.1f, 0.3f, 0.22f), Skin = new Color(1f, 0.85f, 0.72f),
                Glow = new Color(0.45f, 1f, 0.55f), Eye = new Color(0.15f, 0.5f, 0.3f),
                Accent = new Color(0.95f, 0.95f, 0.95f) }
        };
        public override string Cry => "SMASH";
        public override HeroInfo Info => Data;

        /// <summary>
        /// Same values as Look.Glow, held as a static Color so the lambdas below can use it
        /// directly.
        /// </summary>
        static readonly Color Spark = new Color(0.45f, 1f, 0.55f);

        protected override void DefineKit()
        {
            Ability(0, 25f, 2f, dir =>                            // punch plus an air blast
            {
                Shout("DETROIT SMASH!");
                Punch(dir, 28f, 3.4f, 50f, 40f);
                Volley(ProjectileKind.AirBlast, dir, 0f, 1);
                Impact(14f, 0f, 0.95f);
            });
            Ability(1, 25f, 2f, dir =>                            // flight-stop air smashes
            {
                Shout("DELAWARE SMASH AIR FORCE!");
                // AimDir() is read again on each of the three calls, 0.12 s apart, so the lunges
                // and blasts follow the current aim rather than the dir captured at cast.
                Repeat(3, 0.12f, () => { Lunge(AimDir()); Volley(ProjectileKind.AirBlast, AimDir(), 0f, 1); });
            });
            Ability(2, 35f, 10f, dir =>                           // power boost
            {
                Shout("ONE FOR ALL: FULL COWL!");
                SpeedUp(1.4f, 8f);
                Empower(1.25f, 8f);
                SpectacleNet.SendSparks(player, Spark, 8f);
            });
            Ultimate(dir =>                                       // fly up, then smash back down
            {
                Shout("UNITED STATES OF...");
                Fly(1.2f);
                HeroNet.SendPush(player, Vector2.up * 45f, 0.4f);
                // The target is chosen 0.8 s after cast, so it uses positions at that moment and
                // not at cast.
                After(0.8f, () =>
                {
                    var target = NearestEnemy(40f);
                    // With no enemy within 40, it falls back to Ground() of a point 8 units along
                    // the current aim. The value of at is then fixed for the teleport, beam, blast
                    // and pushes.
                    Vector2 at = target != null ? (Vector2)target.transform.position : Ground(Pos + AimDir() * 8f);
                    // The hero appears 10 units above the landing point, and the beam then runs
                    // from 14 above it to 2 below it.
                    Teleport(at + Vector2.up * 10f);
                    After(0.12f, () =>
                    {
                        Shout("SMAAASH!!");
                        HeroNet.SendBeam(at + Vector2.up * 14f, at + Vector2.down * 2f, Spark, 3f);
                        Blast(at, 6f, 70f, 45f, Spark);
                        Impact(45f, Color.white, 0.7f, 0.85f);
                        // Each enemy within 60 is pushed up by 30 plus 20 away from at. An enemy
                        // directly right of at gets (20, 30). One standing exactly on at gets only
                        // (0, 30), since Unity normalizes a zero vector to zero.
                        foreach (var p in EnemiesWithin(60f))
                            HeroNet.SendPush(p, Vector2.up * 30f + ((Vector2)p.transform.position - at).normalized * 20f, 0.3f);
                    });
                });
            });
        }
    }
}
