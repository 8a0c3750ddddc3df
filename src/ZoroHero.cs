/*
 * Links a card to the Zoro hero and defines a sword kit: a marking dash, a crescent volley, a
 * lifting zone and a blink-cutting ultimate. The ultimate snapshots enemies by distance and
 * teleports behind them in turn on a timer. It ends with a delayed finishing shout.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class ZoroCard : HeroCard<ZoroHero>
    {
        protected override HeroInfo Info { get { return ZoroHero.Data; } }
    }

    public class ZoroHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Zoro",
            Anime = Anime.OnePiece,
            Class = HeroClass.Swordsman,
            Rarity = CardInfo.Rarity.Uncommon,
            Theme = CardThemeColor.CardThemeColorType.NatureBrown,
            Flavor = "The three-sword style swordsman. Gets lost, never loses.",
            Q = "Oni Giri", E = "Pound Cannon", R = "Tatsumaki", Ult = "Asura: Ichibugin",
            Health = 1.2f, Damage = 1.1f,
            Passive = "Cuts land a beat after he passes",
            Look = new HeroLook
            {
                Key = "zoro", Style = HairStyle.Short, Weapon = Weapon.Katana,
                Outfit = new Color(0.25f, 0.5f, 0.3f), Hair = new Color(0.35f, 0.8f, 0.4f),
                Skin = new Color(0.95f, 0.78f, 0.6f), Glow = new Color(0.55f, 1f, 0.55f),
                Eye = new Color(0.1f, 0.1f, 0.12f), Accent = new Color(0.1f, 0.1f, 0.12f),
            },
        };

        public override HeroInfo Info { get { return Data; } }

        public override string Cry { get { return "SANTORYU"; } }

        protected override void DefineKit()
        {
            Ability(0, 20f, 1.5f, (dir) =>
            {
                Shout("ONI GIRI!");
                var hurt = Dash(dir, 7f, 14f, 1f, 6f);
                // Each enemy the dash hurts gets a mark left at its position.
                foreach (var e in hurt) { Mark(e.transform.position, 0.35f, 1.6f, 18f); }
            });
            Ability(1, 25f, 2f, (dir) =>
            {
                Shout("108 POUND CANNON!");
                Lunge(dir);
                // Lunges, then fires three crescent projectiles along the aim.
                Volley(ProjectileKind.Crescent, dir, 24f, 3);
            });
            Ability(2, 35f, 5f, (dir) =>
            {
                // Whirling spin: lifts everything near him into a slash vortex.
                Shout("TATSUMAKI!");
                // The zone is centered on Zoro's position and uses the Lift effect.
                Zone(Pos, 4f, 20f, 2f, ZoneEffect.Lift, true, Look.Glow);
                Impact(10f);
            });
            Ultimate(delegate(Vector2 dir)
            {
                Avatar(3.5f, new Color(0.2f, 0.25f, 0.2f, 0.6f), 2f);
                Impact(15f, Color.black, 0.5f, 0.9f);
                // Targets are fixed at cast time, ordered by distance within 40.
                var targets = EnemiesByDistance(40f);
                int i = 0;
                // The tick count is double the target count, so each target is visited twice.
                // Three targets give 6 ticks, and no targets still give 1 tick.
                Repeat(Mathf.Max(1, targets.Count * 2), 0.12f, () =>
                {
                    // With no targets, the single tick turns into a plain dash along the aim.
                    if (targets.Count == 0) { Dash(AimDir(), 10f, 0f, 1f, 0f); return; }
                    // The index cycles: with 3 targets, i runs 0 to 5 and picks targets 0, 1, 2,
                    // 0, 1, 2. A dead target still uses up its tick.
                    Player t = targets[(i++) % targets.Count];
                    if (t == null || t.data.dead) { return; }
                    Teleport(SpotBehind(t, 2.2f));
                    // The increment has already happened here, so the first tick's marks use 1.05
                    // and the sixth's use 0.8. Each mark is scattered within 0.6 of the target.
                    for (int k = 0; k < 3; k++) { Mark(t.transform.position + (Vector3)(Random.insideUnitCircle * 0.6f), 1.1f - i * 0.05f, 1.8f, 16f); }
                });
                // The finishing shout comes 1.2 after cast, whatever the target count.
                After(1.2f, () =>
                {
                    Shout("ASURA: ICHIBUGIN.");
                    Impact(35f, Color.white, 0.6f);
                });
            });
        }
    }
}
