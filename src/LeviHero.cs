/*
 * Defines LeviHero and its card, whose block-bodied getter returns the same static LeviHero.Data.
 * Grapple, a private helper used by the first ability, draws a line, dashes, marks each foe caught
 * and refunds 5 ki. The ultimate runs twelve retargeted dashes whose marks last less the later
 * they land, then finishes with a delayed impact.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class LeviHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Levi",
            Anime = "Attack on Titan",
            Class = HeroClass.Swordsman,
            Look = new HeroLook { Key = "levi", Style = HairStyle.Undercut, Weapon = Weapon.Daggers, Outfit = new Color(0.55f, 0.40f, 0.26f), Hair = new Color(0.08f, 0.08f, 0.10f), Skin = new Color(1f, 0.88f, 0.78f), Glow = new Color(0.78f, 0.86f, 0.95f), Eye = new Color(0.25f, 0.30f, 0.35f), Accent = new Color(0.20f, 0.40f, 0.26f) },
            Rarity = CardInfo.Rarity.Rare, Theme = CardThemeColor.CardThemeColorType.TechWhite,
            Flavor = "Humanity's strongest soldier. Hates dirt more than Titans.",
            Q = "ODM Gear", E = "Thunder Spear volley", R = "Spinning slash", Ult = "Humanity's Strongest",
            Speed = 1.20f, Damage = 1.10f,
            Passive = "ODM: every dash refunds 5 ki"
        };
        public override HeroInfo Info => Data;
        public override string Cry => "TCH";

        private void Grapple(Vector2 dir, float distance, float damage)
        {
            // The drawn line reaches 2 units past the dash distance, passed through Reach.
            Line(Pos, Pos + dir * Reach(distance + 2f), 0.12f);
            foreach (Player foe in Dash(dir, distance, damage, 1f, 10f))
            {
                // Each caught foe also gets a mark worth 60% of the dash damage, 9.6 for the first
                // ability's 16.
                Mark(foe.transform.position, 0.25f, 1.4f, damage * 0.6f);
            }
            // The refund is clamped to MaxKi. With MaxKi 100 and Ki 98, only 2 is gained.
            Ki = Mathf.Min(MaxKi, Ki + 5f);
        }

        protected override void DefineKit()
        {
            Ability(0, 15f, 0.80f, d => { Grapple(d, 13f, 16f); });

            Ability(1, 35f, 3.00f, d =>
            {
                Lunge(d);
                // Each of the three spears gets its own random tilt of up to 8 degrees either way
                // from the current AimDir.
                Repeat(3, 0.15f, () => Volley(ProjectileKind.ThunderSpear, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-8f, 8f)) * AimDir()));
            });

            Ability(2, 20f, 1.50f, d =>
            {
                Repeat(3, 0.10f, () => Punch(AimDir(), 10f, 3.6f, 180f, 10f));
            });

            Ultimate(d =>
            {
                Shout("I'LL SHOW YOU HUMANITY'S STRONGEST.");
                Resist(0.4f, 2.5f);
                Impact(15f, Color.white, 0.3f, 0.9f);
                // start is captured once. hold is 1.6 minus the seconds elapsed since start,
                // floored at 0.10. At 0.36 s elapsed it is 1.24, and from 1.5 s on it stays at
                // 0.10.
                float start = Time.time;
                Repeat(12, 0.12f, () =>
                {
                    Player target = NearestEnemy(20f);
                    // Without a target, each dash picks a random direction anywhere on the full
                    // circle.
                    Vector2 aim = target != null ? Toward(target) : (Vector2)(Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f)) * Vector2.right);
                    float hold = Mathf.Max(0.10f, 1.6f - (Time.time - start));
                    foreach (Player foe in Dash(aim, 7f, 6f, 1.2f, 6f))
                        Mark(foe.transform.position, hold, 1.5f, 10f);
                });
                After(1.7f, () => Impact(35f, Color.white, 0.6f, 0f));
            });
        }
    }

    public class LeviCard : HeroCard<LeviHero>
    {
        protected override HeroInfo Info { get { return LeviHero.Data; } }
    }
}
