/*
 * Defines a giant Gear 5 variant of Luffy as a subclass of LuffyHero with its own stat table, and
 * registers three abilities and an ultimate in DefineKit. The abilities are built from the
 * inherited Hero helpers. RubberWorld is the one private routine: it takes one snapshot of nearby
 * enemies and then bounces them on a repeating timer.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class Gear5LuffyHero : LuffyHero
    {
        /// <summary>
        /// The new modifier hides LuffyHero.Data. The Info override below returns this table, while
        /// LuffyHero.Data itself still refers to the base stats.
        /// </summary>
        public new static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Gear 5 Luffy",
            Anime = Anime.OnePiece,
            Class = HeroClass.Brawler,
            Q = "Bajrang Gun",
            E = "Rubber World",
            R = "Lightning grab",
            Ult = "Drums of Liberation",
            Health = 1.5f, Damage = 1.25f, Speed = 1.15f, Size = 1.6f,
            Passive = "Toon force: grows into a giant",
            Look = new HeroLook
            {
                Key = "gear_5_luffy", Style = HairStyle.Wild,
                Outfit = new Color(0.95f, 0.95f, 0.97f), Hair = new Color(0.97f, 0.97f, 1f),
                Skin = new Color(1f, 0.85f, 0.7f), Glow = new Color(1f, 1f, 0.95f), Eye = new Color(0.9f, 0.2f, 0.2f), Accent = new Color(0.85f, 0.2f, 0.25f),
            },
        };

        public override HeroInfo Info { get { return Data; } }

        public override string Cry { get { return "HAHAHA"; } }

        void RubberWorld(float range, int bounces)
        {
            // The rampage: everyone in reach gets bounced, then stamped down.
            Shout("BOING! BOING!");
            // Enemies are captured once at cast time, so anyone who walks in later is never
            // bounced, and anyone caught stays targeted even after leaving range.
            var caught = EnemiesWithin(range);
            Repeat(bounces, 0.45f, () =>
            {
                Ring(Pos, 0.5f, Reach(range), 0.4f);
                foreach (var e in caught)
                {
                    // The snapshot can hold players who have since died or gone null between
                    // bounces, so each bounce re-checks them.
                    if (e == null || e.data.dead) { continue; }
                    Hit(e, Vector2.up, 6f);
                    // The upward push of 38 gets a random sideways part between -8 and 8, so each
                    // bounce scatters targets a little differently.
                    HeroNet.SendPush(e, Vector2.up * 38f + new Vector2(Random.Range(-8f, 8f), 0f), 0.25f);
                }
                Impact(8f);
            });
        }

        protected override void DefineKit()
        {
            Ability(0, 45f, 4f, (dir) =>
            {
                GiantFist(dir, 18f, 3f, 60f, "BAJRANG GUN!");
            });
            // Slot 1 runs RubberWorld with a 16 range and 4 bounces.
            Ability(1, 35f, 5f, (dir) => { RubberWorld(16f, 4); });
            Ability(2, 35f, 4f, (dir) =>
            {
                Shout("I GOT IT!");
                foreach (var e in EnemiesWithin(22f)) { Smite(e, 30f, 0.6f, new Color(1f, 1f, 0.7f)); }
                Impact(15f, Color.white, 0.3f);
            }, EnemyWithin(22f));
            Ultimate(delegate(Vector2 dir)
            {
                Shout("DRUMS OF LIBERATION!");
                Impact(20f, Color.white, 0.5f, 0.88f);
                Resist(0.5f, 4f);
                Empower(1.35f, 8f);
                Repeat(8, 0.5f, () =>
                {
                    HeroNet.SendShout(Pos + new Vector2(Random.Range(-3f, 3f), 4f), "DON!", Color.white, 10f);
                    HealAround(5f, 8f);
                    Ring(Pos, 0.5f, Reach(12f), 0.45f);
                    // Unlike RubberWorld, the ultimate queries enemies again on each of its 8
                    // pulses, so targets who enter the 12 radius mid-ultimate are still hit.
                    foreach (var e in EnemiesWithin(12f))
                    {
                        Hit(e, Vector2.up, 8f);
                        // Each pulse pushes with an 18-scaled Toward(e) vector plus 25 upward.
                        HeroNet.SendPush(e, Toward(e) * 18f + Vector2.up * 25f, 0.2f);
                    }
                    Impact(10f);
                });
            });
        }
    }
}
