/*
 * Defines the Dragon Ball heroes and the cards that show them: Goku, two Goku forms that inherit
 * from him, and Vegeta. Each hero keeps a static Data record that both its Info override and its
 * card read. DefineKit registers slots 0, 1 and 2 in the same order as the Q, E and R names in
 * Data, then the ultimate. Each ability is built from base-class helpers, with After and Repeat
 * scheduling delayed steps. Goku's Update turns health lost into ki on the local client, and both
 * Goku forms keep that behaviour through base.Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // ---- Dragon Ball ----

    public class GokuCard : HeroCard<GokuHero>
    {
        /// <summary>
        /// Reads the static record, so the card can describe the hero without a hero instance.
        /// </summary>
        protected override HeroInfo Info => GokuHero.Data;
    }

    /// <summary>
    /// Kamehameha, DragonCombo, SpiritBomb and SpiritBlue are protected, so the Goku forms below
    /// reuse them with their own numbers.
    /// </summary>
    public class GokuHero : Hero
    {
        /// <summary>
        /// The Goku forms hide this field with their own `new` Data, so GokuHero.Data and GokuCard
        /// always describe base Goku.
        /// </summary>
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Goku", Anime = "Dragon Ball", Class = HeroClass.Brawler, Rarity = CardInfo.Rarity.Rare,
            Theme = CardThemeColor.CardThemeColorType.FirepowerYellow,
            Flavor = "A Saiyan raised on Earth who lives for a good fight.",
            Q = "Kamehameha", E = "Instant Transmission", R = "Ki blast storm", Ult = "Spirit Bomb",
            Health = 1.25f,
            Passive = "Saiyan: comes back stronger, +ki when hurt",
            Look = new HeroLook { Key = "goku", Style = HairStyle.Spiky, Outfit = new Color(1f, 0.55f, 0.12f), Hair = new Color(0.10f, 0.10f, 0.12f), Skin = new Color(1f, 0.84f, 0.68f), Glow = new Color(0.45f, 0.75f, 1f), Eye = new Color(0.10f, 0.10f, 0.12f), Accent = new Color(0.15f, 0.25f, 0.75f) }
        };

        public override HeroInfo Info => Data;

        /// <summary>
        /// Shared tint for the Spirit Bomb's gather effect, impact flash and projectile.
        /// </summary>
        protected static readonly Color SpiritBlue = new Color(0.6f, 0.85f, 1f);
        /// <summary>
        /// Health seen on the previous local Update. It starts at zero, and the `lastHp &gt; 0f`
        /// test in Update skips the first frame so no ki is granted against that empty baseline.
        /// </summary>
        private float lastHp;

        protected override void DefineKit()
        {
            Ability(0, 35f, 3f, delegate (Vector2 dir) { Kamehameha(0.45f, 1f, 18f, 0.8f, 6f); });
            // The EnemyWithin(22f) gate uses the same range that DragonCombo searches with
            // NearestEnemy.
            Ability(1, 25f, 4f, delegate (Vector2 dir) { DragonCombo(20f); }, EnemyWithin(22f));
            Ability(2, 20f, 2f, delegate (Vector2 dir)
            {
                Lunge(dir);
                // Twelve shots 0.05 s apart. Each one re-reads AimDir, so the stream follows the
                // aim as it changes.
                Repeat(12, 0.05f, delegate
                {
                    Volley(ProjectileKind.KiBlast, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-12f, 12f)) * AimDir());
                });
            });
            // With count 1 the volley spread is 30 × (1 − 1) = 0, giving a single bomb.
            Ultimate(delegate (Vector2 dir) { SpiritBomb(2.2f, 1); });
        }

        // The blue wave: charge, then fire.
        protected void Kamehameha(float charge, float hold, float length, float width, float tick)
        {
            Shout("KA-ME-HA-ME...");
            Ring(Pos, 2.5f, 0.4f, charge, filled: true);
            Impact(4f, 0f, 0.92f);
            // The ring above lasts exactly `charge` seconds, so it finishes as the beam starts.
            After(charge, delegate
            {
                Shout("HAAAA!");
                Impact(18f, 0.25f, 0f);
                Channel(hold, length, width, tick, 16f);
            });
        }

        // Blink behind the target and launch it, then blink above and slam it down.
        protected void DragonCombo(float damage)
        {
            // Every delayed step re-checks the target, because it can die or vanish between steps.
            // Timeline: 0.06 s hit and launch upward, 0.40 s blink above, 0.46 s slam down.
            Player target = NearestEnemy(22f);
            Teleport(SpotBehind(target, 1.4f));
            After(0.06f, delegate
            {
                if (target == null || target.data.dead) return;
                Punch(Toward(target), damage, 3f, 80f, 0f);
                HeroNet.SendPush(target, Vector2.up * 30f, 0.25f);
            });
            After(0.40f, delegate
            {
                if (target == null || target.data.dead) return;
                // Uses the target's position at 0.40 s, after the launch has moved it.
                Teleport((Vector2)target.transform.position + Vector2.up * 2f);
                After(0.06f, delegate
                {
                    if (target == null || target.data.dead) return;
                    Hit(target, Vector2.down, damage);
                    HeroNet.SendPush(target, Vector2.down * 50f, 0.25f);
                    Impact(10f, 0f, 0f);
                    HeroNet.SendRing((Vector2)target.transform.position, WithAlpha(Look.Glow, 0.9f), 0.3f, 2.5f, 0.3f, filled: true);
                });
            });
        }

        // Gather energy from everyone around, then throw.
        protected void SpiritBomb(float gather, int count)
        {
            Shout("EVERYONE, LEND ME YOUR ENERGY!");
            // Flight outlasts the gather by 1.5 s, so the hero stays airborne when the bomb is
            // thrown.
            Fly(gather + 1.5f);
            HeroNet.SendPush(player, Vector2.up * 18f, 0.3f);
            SpectacleNet.SendGather(player, 3.5f * SizeScale, SpiritBlue, gather);
            After(gather, delegate
            {
                Shout("GENKIDAMA!");
                Impact(25f, SpiritBlue, 0.4f, 0.85f);
                // Spawns 3.5 × SizeScale above the hero, the same radius as the gather effect. The
                // spread is 30 × (count − 1) degrees: count 1 gives 0, count 3 gives 60.
                HeroNet.SendVolley(player, ProjectileKind.SpiritBomb,
                    Pos + Vector2.up * 3.5f * SizeScale, Deg(AimDir()), 30f * (count - 1), count, SpiritBlue);
            });
        }

        protected override void Update()
        {
            base.Update();
            // Only the owning client tracks health, so the ki gain is applied once.
            if (!IsLocal || player == null || player.data.dead) return;
            // Saiyan resilience: the more damaged, the more ki he regains
            float hp = player.data.health;
            // Example: lastHp 100 and hp 80 gives Ki += 20 × 0.3 = 6, capped at MaxKi. Healing
            // adds nothing but still moves the baseline up.
            if (lastHp > 0f && hp < lastHp) Ki = Mathf.Min(MaxKi, Ki + (lastHp - hp) * 0.3f);
            lastHp = hp;
        }
    }

    // ---- Super Saiyan ----

    public class SuperSaiyanGokuHero : GokuHero
    {
        /// <summary>
        /// Fields left out of this initializer, such as Rarity, Flavor and Passive, keep HeroInfo's
        /// defaults.
        /// </summary>
        public new static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Super Saiyan Goku", Anime = "Dragon Ball", Class = HeroClass.Brawler,
            Q = "Super Kamehameha", E = "Instant Kamehameha", R = "Meteor Smash", Ult = "Dragon Fist",
            Health = 1.3f, Damage = 1.25f, Speed = 1.15f, Flies = true,
            Look = new HeroLook { Key = "super_saiyan_goku", Style = HairStyle.SuperSpiky, Outfit = new Color(1f, 0.55f, 0.12f), Hair = new Color(1f, 0.86f, 0.25f), Skin = new Color(1f, 0.84f, 0.68f), Glow = new Color(1f, 0.85f, 0.3f), Eye = new Color(0.2f, 0.75f, 0.65f), Accent = new Color(0.15f, 0.25f, 0.75f) }
        };
        public override HeroInfo Info => Data;

        protected override void DefineKit()
        {
            // Compared with base Goku: a shorter charge and a longer, wider, faster-ticking beam.
            Ability(0, 35f, 3f, delegate (Vector2 dir) { Kamehameha(0.35f, 1.5f, 24f, 1.2f, 7f); });
            Ability(1, 30f, 4f, delegate (Vector2 dir)
            {
                Player target = NearestEnemy(25f);
                // Blinks 3 units behind the target, then fires a 0.6 s channel from there after
                // 0.1 s.
                Teleport(SpotBehind(target, 3f));
                After(0.1f, delegate
                {
                    Shout("HAAA!");
                    Impact(15f, 0.2f, 0f);
                    Channel(0.6f, 14f, 1f, 8f, 22f);
                });
            }, EnemyWithin(25f));
            Ability(2, 30f, 3f, delegate (Vector2 dir)
            {
                Player target = NearestEnemy(14f);
                // Captured by the closure. It advances only on ticks where the target is alive, so
                // the blink spots step through 0°, 72°, 144°, 216° and 288° around the target at
                // radius 1.6.
                int n = 0;
                Repeat(5, 0.12f, delegate
                {
                    if (target == null || target.data.dead) return;
                    float angle = n++ * 72f * Mathf.Deg2Rad;
                    Vector2 behind = (Vector2)target.transform.position + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 1.6f;
                    Teleport(behind);
                    // Points from the blink spot to the target (length 1.6), so each hit and push
                    // drives inward.
                    Vector2 d = (Vector2)target.transform.position - behind;
                    Hit(target, d, 9f);
                    HeroNet.SendPush(target, d.normalized * 6f + Vector2.up * 6f, 0.12f);
                    HeroNet.SendRing((Vector2)target.transform.position, WithAlpha(Look.Glow, 0.9f), 0.3f, 1.4f, 0.2f, filled: true);
                });
                // Five ticks 0.12 s apart take about 0.6 s, so the 0.65 s slam lands after the
                // last blink.
                After(0.65f, delegate
                {
                    if (target == null || target.data.dead) return;
                    Hit(target, Vector2.down, 22f);
                    HeroNet.SendPush(target, Vector2.down * 55f, 0.25f);
                    Impact(14f, 0f, 0f);
                });
            }, EnemyWithin(14f));
            // Dragon Fist: dash through, launch everyone hit, then a blast lands above each of them
            Ultimate(delegate (Vector2 dir)
            {
                Shout("DRAGON FIST!");
                // Captured before Dash moves the hero, so the zigzag is drawn from the starting
                // point.
                Vector2 start = Pos;
                List<Player> hit = Dash(dir, 16f, 40f, 1.6f, 0f);
                HeroNet.SendZigzag(start, start + dir * Reach(16f), Look.Glow, 2.5f);
                Impact(30f, 0.5f, 0.85f);
                foreach (Player p in hit)
                {
                    HeroNet.SendPush(p, Vector2.up * 30f, 0.25f);
                    // Position taken at launch time. Each blast lands 3 units above where that
                    // player stood then, not where the launch carries them.
                    Vector2 at = (Vector2)p.transform.position;
                    After(0.5f, delegate
                    {
                        Blast(at + Vector2.up * 3f, 6f, 45f, 30f);
                    });
                }
            });
        }
    }

    /// <summary>Ultra Instinct: unconscious, autonomous, and very dangerous to crowd.</summary>
    public class UltraInstinctGokuHero : GokuHero
    {
        public new static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Ultra Instinct Goku", Anime = "Dragon Ball", Class = HeroClass.Brawler,
            Q = "Silver Kamehameha", E = "Silver Rush", R = "Autonomous Counter", Ult = "Silver Dragon Flash",
            Health = 1.50f, Damage = 1.40f, Speed = 1.25f, Flies = true,
            Passive = "His body dodges bullets on its own",
            Look = new HeroLook { Key = "ultra_instinct_goku", Style = HairStyle.Spiky, Outfit = new Color(0.95f, 0.50f, 0.12f), Hair = new Color(0.86f, 0.89f, 0.96f), Skin = new Color(1f, 0.84f, 0.68f), Glow = new Color(0.82f, 0.87f, 1f), Eye = new Color(0.85f, 0.88f, 0.95f), Accent = new Color(0.12f, 0.20f, 0.60f) }
        };
        public override HeroInfo Info => Data;

        /// <summary>
        /// Earliest Time.time of the next dodge. It starts at zero, so the first dodge is ready at
        /// once.
        /// </summary>
        private float nextDodge;

        protected override void Update()
        {
            base.Update();
            if (!IsLocal || player == null || player.data.dead || Time.time < nextDodge) return;
            // Scans every ProjectileHit each frame while off cooldown. Projectiles with no owner
            // are treated as hostile.
            foreach (ProjectileHit ph in UnityEngine.Object.FindObjectsOfType<ProjectileHit>())
            {
                if (ph == null || (ph.ownPlayer != null && ph.ownPlayer.teamID == player.teamID)) continue;
                Vector2 toMe = Pos - (Vector2)ph.transform.position;
                if (toMe.magnitude > 2.6f) continue;
                MoveTransform move = ph.GetComponent<MoveTransform>();
                // A dot product of at least 0.6 means the projectile is heading within about 53°
                // of the line toward the hero.
                if (move == null || Vector2.Dot(((Vector2)move.velocity).normalized, toMe.normalized) < 0.6f) continue;
                // The cooldown is set before a spot is found, so a failed dodge still costs 0.9 s.
                nextDodge = Time.time + 0.9f;
                // A 2.6-unit step perpendicular to the projectile's path, on a random side. If
                // that side is blocked, the mirrored side is tried.
                Vector2 perp = new Vector2(-move.velocity.y, move.velocity.x).normalized * (UnityEngine.Random.value < 0.5f ? 2.6f : -2.6f);
                Vector2? spot = HeroPhysics.OpenSpot(Pos + perp, HeroPhysics.BodyRadius(player), HeroPhysics.Mask(player))
                                ?? HeroPhysics.OpenSpot(Pos - perp, HeroPhysics.BodyRadius(player), HeroPhysics.Mask(player));
                if (spot == null) return;   // nowhere to step; keep fighting
                HeroNet.SendShout(Pos + Vector2.up * 2f, "...", Look.Glow, 6f);
                Resist(0f, 0.25f);
                Teleport(spot.Value);
                // Only the first threatening projectile is handled per frame.
                return;
            }
        }

        /// <summary>
        /// Takes one distance-sorted snapshot of targets and cycles through it round-robin. With
        /// count 5 and targets A and B, the order is A, B, A, B, A. A dead target still uses up its
        /// tick, and an empty snapshot does nothing.
        /// </summary>
        private void SilverRush(int count, float damage, float range)
        {
            List<Player> targets = EnemiesByDistance(range);
            if (targets.Count == 0) return;
            int i = 0;
            Repeat(count, 0.12f, delegate
            {
                Player target = targets[i++ % targets.Count];
                if (target == null || target.data.dead) return;
                Vector2 spot = SpotBehind(target, 1.4f);
                Teleport(spot);
                Vector2 d = (Vector2)target.transform.position - spot;
                // Falls back to AimDir when the spot lands on the target, so a near-zero vector is
                // never normalized.
                Punch(d.sqrMagnitude > 0.01f ? d.normalized : AimDir(), damage, 3f, 80f, 18f);
            });
        }

        protected override void DefineKit()
        {
            Ability(0, 35f, 3f, delegate (Vector2 dir) { Kamehameha(0.15f, 1.3f, 32f, 1.5f, 9f); });
            Ability(1, 30f, 4f, delegate (Vector2 dir) { SilverRush(5, 18f, 30f); }, EnemyWithin(30f));
            Ability(2, 30f, 8f, delegate (Vector2 dir)
            {
                // A counter in trance: brief immunity, everyone near gets answered for.
                Resist(0f, 2.5f);
                // Ten ticks 0.25 s apart span the same 2.5 s as the Resist call. Each tick picks
                // the nearest enemy within 4.5 again.
                Repeat(10, 0.25f, delegate
                {
                    Player target = NearestEnemy(4.5f);
                    if (target == null) return;
                    Teleport(SpotBehind(target, 1.4f));
                    Hit(target, Toward(target), 12f);
                    HeroNet.SendPush(target, Toward(target) * 18f + Vector2.up * 8f, 0.15f);
                });
            });
            // Silver Dragon Flash: a localized trance, everything near gets a slice
            Ultimate(delegate (Vector2 dir)
            {
                Impact(20f, Color.white, 0.6f, 0.85f);
                Resist(0f, 2.2f);
                List<Player> targets = EnemiesByDistance(60f);
                // Four hits per enemy, at least four: 3 enemies give 12 hits. With none in range,
                // SilverRush returns at once.
                SilverRush(Mathf.Max(4, targets.Count * 4), 15f, 60f);
                // Waits for the rush to end plus 0.2 s: 12 hits × 0.12 + 0.2 = 1.64 s. The
                // finisher then gathers a fresh list of enemies.
                After(Mathf.Max(4, targets.Count * 4) * 0.12f + 0.2f, delegate
                {
                    Impact(35f, Color.white, 0.7f, 0f);
                    foreach (Player p in EnemiesWithin(60f))
                    {
                        // Each beam falls from 18 units above the enemy straight down onto it.
                        HeroNet.SendBeam((Vector2)p.transform.position + Vector2.up * 18f, (Vector2)p.transform.position,
                            Look.Glow, 1.4f);
                        Hit(p, Vector2.down, 40f);
                        HeroNet.SendStun(p, 0.8f);
                    }
                });
            });
        }
    }

    // ---- Dragon Ball: Vegeta ----

    public class VegetaCard : HeroCard<VegetaHero>
    {
        protected override HeroInfo Info => VegetaHero.Data;
    }

    public class VegetaHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Vegeta", Anime = "Dragon Ball", Class = HeroClass.Caster, Rarity = CardInfo.Rarity.Rare,
            Theme = CardThemeColor.CardThemeColorType.ColdBlue,
            Flavor = "The proud Prince of all Saiyans.",
            Q = "Galick Gun", E = "Big Bang Attack", R = "Gatling Ki Barrage", Ult = "Final Flash",
            Health = 1.1f, Damage = 1.15f,
            Passive = "Pride: +25% damage below half health",
            Look = new HeroLook { Key = "vegeta", Style = HairStyle.SuperSpiky, Outfit = new Color(0.15f, 0.25f, 0.75f), Hair = new Color(0.10f, 0.10f, 0.12f), Skin = new Color(1f, 0.84f, 0.68f), Glow = new Color(0.65f, 0.45f, 1f), Eye = new Color(0.10f, 0.10f, 0.12f), Accent = new Color(0.95f, 0.95f, 0.95f) }
        };
        public override HeroInfo Info => Data;

        /// <summary>
        /// Example: 40 of 100 health gives 1.25. Exactly half, or no player, gives 1.
        /// </summary>
        public override float PassiveDamage => player != null && player.data.health < player.data.maxHealth * 0.5f ? 1.25f : 1f;

        protected override void DefineKit()
        {
            // Galick Gun: a short shake, then a channelled beam.
            Ability(0, 30f, 3f, delegate (Vector2 dir)
            {
                Shout("GALICK GUN... FIRE!");
                Impact(10f, 0.15f, 0f);
                Channel(1f, 22f, 0.9f, 6f, 14f);
            });
            Ability(1, 30f, 3f, delegate (Vector2 dir)
            {
                Lunge(dir);
                Shout("BIG BANG ATTACK!");
                Volley(ProjectileKind.BigBang, dir, 0f);
            });
            // Gatling Ball: a quick burst of ki balls, punctuated by a Big Bang.
            Ability(2, 25f, 3f, delegate (Vector2 dir)
            {
                Lunge(dir);
                // Twenty shots at 0.05 s take about 1 s, with a wider ±20° scatter than Goku's.
                // The Big Bang at 1.05 s follows the burst.
                Repeat(20, 0.05f, delegate
                {
                    Volley(ProjectileKind.KiBlast, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-20f, 20f)) * AimDir());
                });
                After(1.05f, delegate { Volley(ProjectileKind.BigBang, AimDir(), 0f); });
            });
            // Final Flash: charge, then a long, wide golden beam.
            Ultimate(delegate (Vector2 dir)
            {
                Shout("FINAL...");
                // The ring's 0.9 s duration matches the delay before the beam fires.
                Ring(Pos, 4f, 0.5f, 0.9f, filled: true);
                Impact(8f, 0f, 0.88f);
                After(0.9f, delegate
                {
                    Shout("FLASH!!");
                    Impact(35f, new Color(1f, 0.95f, 0.5f), 0.6f, 0f);
                    Channel(2.5f, 50f, 2.2f, 4.5f, 20f, new Color(1f, 0.95f, 0.5f));
                });
            });
        }
    }
}
