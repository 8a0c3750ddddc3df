/*
 * Defines the Fullmetal Alchemist caster hero and the card that offers him; card and hero both
 * read the one static Data record. DefineKit registers three abilities and an ultimate. The
 * serpent and the ultimate deal their damage through Flame, which blasts an area and burns each
 * player hit. The first ability goes through Snap, which also adds to the ultimate gauge.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // ---- Fullmetal Alchemist ----

    public class MustangCard : HeroCard<MustangHero>
    {
        protected override HeroInfo Info => MustangHero.Data;
    }

    public class MustangHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Roy Mustang", Anime = "Fullmetal Alchemist", Class = HeroClass.Caster, Rarity = CardInfo.Rarity.Uncommon,
            Theme = CardThemeColor.CardThemeColorType.DestructiveRed,
            Flavor = "The Flame Alchemist. One snap is all it takes.",
            Q = "Snap", E = "Fire serpent", R = "Wall of fire", Ult = "Flame Alchemy: Inferno",
            Damage = 1.15f,
            Passive = "Every snap fills the gauge a little",
            Look = new HeroLook { Key = "roy_mustang", Style = HairStyle.Short, Outfit = new Color(0.15f, 0.25f, 0.55f), Hair = new Color(0.08f, 0.08f, 0.10f), Skin = new Color(1f, 0.87f, 0.75f), Glow = new Color(1f, 0.45f, 0.15f), Eye = new Color(0.10f, 0.10f, 0.12f), Accent = new Color(0.95f, 0.95f, 0.95f) }
        };
        public override HeroInfo Info => Data;
        public override string Cry => "SNAP";
        /// <summary>
        /// The same colour as the look's Glow, so the fire effects match the hero's glow.
        /// </summary>
        private static readonly Color Fire = new Color(1f, 0.45f, 0.15f);

        private void Flame(Vector2 at, float radius, float damage, float burnDps)
        {
            List<Player> hit = Blast(at, radius, damage, 18f, Fire);
            // Only players returned by Blast are burned, and the burn rate is scaled by DamageStat
            // like the blast itself.
            foreach (Player p in hit) Burn.Apply(player, p, burnDps * DamageStat, 3f, 0);
        }

        // The "*SNAP*": a burning blast at the spot that also fills the ultimate gauge a little.
        private void Snap(Vector2 at, float radius, float damage)
        {
            HeroNet.SendShout(Pos + Vector2.up * 2f, "*SNAP*", Color.white, 6f);
            HeroNet.SendLine(Pos, at, new Color(1f, 0.9f, 0.6f), 0.08f, 0.2f);
            Flame(at, radius, damage, 6f);
            // Each snap adds 3 to the gauge; this is the passive described in Data.
            AddUlt(3f);
        }

        protected override void DefineKit()
        {
            // 1: snap at the nearest foe (there or a short way to the cursor), burning everything in the blast.
            Ability(0, 20f, 1.0f, delegate (Vector2 dir)
            {
                Player target = NearestEnemy(22f);
                // A foe within 22 wins over the aim, so a snap with an enemy in range lands on
                // that enemy wherever the cursor points.
                Vector2 spot = target != null ? (Vector2)target.transform.position : Pos + dir * Reach(6f);
                Snap(spot, 2.2f, 24f);
            });
            // 2: a serpent of fire racing ahead, one blast per link.
            Ability(1, 30f, 3f, delegate (Vector2 dir)
            {
                Shout("*SNAP*");
                // The delegate captures i, so each call advances it and the next link sits further
                // out.
                int i = 0;
                Repeat(8, 0.06f, delegate
                {
                    // ++i comes before use, so the first link is at Reach(1.8) rather than at the
                    // hero. Worked numbers: link 1 sways up by sin(1.2)·1.2 ≈ 1.12 and link 2 by
                    // sin(2.4)·1.2 ≈ 0.81, so the chain snakes.
                    Vector2 link = Pos + AimDir() * Reach(++i * 1.8f) + new Vector2(0f, Mathf.Sin(i * 1.2f) * 1.2f);
                    Flame(link, 1.6f, 9f, 5f);
                });
            });
            // 3: a wall of fire he can walk behind.
            Ability(2, 30f, 4f, delegate (Vector2 dir)
            {
                Shout("BURN.");
                Vector2 centre = Pos + dir * Reach(4f);
                // This is dir turned a quarter circle, so the zones line up across the aim rather
                // than along it.
                Vector2 across = new Vector2(-dir.y, dir.x);
                // Five zones at offsets -2 to 2 times 1.6 span from -3.2 to 3.2 around the centre.
                for (int i = -2; i <= 2; i++)
                    Zone(centre + across * i * 1.6f, 1.4f, 16f, 4f, ZoneEffect.None, false, Fire);
                Impact(8f, 0f, 0f);
            });
            // Flame Alchemy: a chain of flame bursts, cycling through every foe in turn.
            Ultimate(delegate (Vector2 dir)
            {
                Shout("FLAME ALCHEMY: INFERNO.");
                SpectacleNet.SendOverlay(new Color(0.6f, 0.15f, 0f, 0.35f), 2.0f);
                List<Player> targets = EnemiesByDistance(60f);
                Vector2 last = Pos;
                int i = 0;
                // With no foes this gives 3 bursts. With two foes it gives 6, and i modulo the
                // count alternates them so each is hit three times.
                Repeat(Mathf.Max(1, targets.Count) * 3, 0.15f, delegate
                {
                    Vector2 spot;
                    // With no targets the bursts march out along the aim at Reach(4), Reach(6),
                    // Reach(8).
                    if (targets.Count == 0) spot = Pos + AimDir() * Reach(4f + i * 2f);
                    else
                    {
                        Player target = targets[i % targets.Count];
                        // A dead or missing target still advances i but uses up its repeat with no
                        // burst, and last stays put.
                        if (target == null || target.data.dead) { i++; return; }
                        spot = target.transform.position;
                    }
                    HeroNet.SendLine(last, spot, Fire, 0.5f, 0.6f);
                    HeroNet.SendBeam(spot + Vector2.up * 10f, spot + Vector2.down, Fire, 1.4f);
                    Flame(spot, 2.6f, 22f, 9f);
                    Zone(spot, 1.6f, 12f, 3f, ZoneEffect.None, false, Fire);
                    Impact(14f, 0f, 0f);
                    // Kept so the next line starts at this burst; the first line starts at the
                    // hero.
                    last = spot;
                    i++;
                });
            });
        }
    }
}
