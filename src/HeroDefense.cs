using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // ---- Demon Slayer ----

    public class RengokuHero : Hero
    {
        /// <summary>
        /// Info returns this type's own static Data; each hero overrides it, because static fields
        /// are not virtual.
        /// </summary>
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
            // The passive burns every player hit by a combo string, scaled by DamageStat; the ref
            // damage is left unchanged.
            foreach (Player p in hit) Burn.Apply(player, p, 3f * DamageStat, 1.5f, 0);
        }

        protected override void DefineKit()
        {
            // 1st form: charge forward with fire; everything along the way burns.
            Ability(0, 20f, 1.5f, delegate (Vector2 dir)
            {
                Shout("FIRST FORM: UNKNOWING FIRE!");
                // Captured before Dash moves the hero, so the trail starts where the charge began.
                Vector2 start = Pos;
                List<Player> hit = Dash(dir, 9f, 24f, 1f, 18f);
                foreach (Player p in hit) Burn.Apply(player, p, 6f * DamageStat, 2f, 0);
                Trail(start, start + dir * Reach(9f), 8f, 2f, Fire);
            });
            // 3rd form: a rising slash that launches the target.
            Ability(1, 20f, 2f, delegate (Vector2 dir)
            {
                Shout("RISING SCORCHING SUN!");
                List<Player> hit = Punch(dir, 24f, 4f, 80f);
                foreach (Player p in hit)
                {
                    HeroNet.SendPush(p, Vector2.up * 38f + dir * 6f, 0.25f);
                    Burn.Apply(player, p, 7f * DamageStat, 3f, 0);
                }
                // The beam rises 8 units from a point 2 units ahead of the hero, following the
                // launch.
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
                // AimDir is read again after the 0.35 s wind-up, so the charge follows where the
                // cursor points then, not the cast direction.
                After(0.35f, delegate
                {
                    Vector2 start = Pos;
                    List<Player> hit = Dash(AimDir(), 18f, 60f, 2f, 40f);
                    foreach (Player p in hit) Burn.Apply(player, p, 12f * DamageStat, 4f, 0);
                    Trail(start, start + AimDir() * Reach(18f), 14f, 4f, Fire);
                    HeroNet.SendBeam(start, start + AimDir() * Reach(18f), Fire, 2.2f);
                    After(0.10f, delegate
                    {
                        // Fires 0.1 s after the dash, at the hero's position then, which is the
                        // end of the charge.
                        Blast(Pos, 6f, 30f, 30f, Fire);
                        Impact(40f, Fire, 0.6f, 0f);
                    });
                });
            });
        }
    }

    // ---- Dragon Ball ----

    public class GokuCard : HeroCard<GokuHero>
    {
        protected override HeroInfo Info => GokuHero.Data;
    }

    public class GokuHero : Hero
    {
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

        protected static readonly Color SpiritBlue = new Color(0.6f, 0.85f, 1f);
        /// <summary>
        /// Stays 0 until the first local frame, which keeps the first reading from counting as
        /// damage.
        /// </summary>
        private float lastHp;

        protected override void DefineKit()
        {
            Ability(0, 35f, 3f, delegate (Vector2 dir) { Kamehameha(0.45f, 1f, 18f, 0.8f, 6f); });
            // The cast condition uses the same 22-unit range as NearestEnemy in DragonCombo, so
            // the combo is only offered when there is a target to blink to.
            Ability(1, 25f, 4f, delegate (Vector2 dir) { DragonCombo(20f); }, EnemyWithin(22f));
            Ability(2, 20f, 2f, delegate (Vector2 dir)
            {
                Lunge(dir);
                Repeat(12, 0.05f, delegate
                {
                    // AimDir is read on every shot, so the spread of ±12° follows the cursor
                    // across the roughly 0.6 s burst.
                    Volley(ProjectileKind.KiBlast, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-12f, 12f)) * AimDir());
                });
            });
            Ultimate(delegate (Vector2 dir) { SpiritBomb(2.2f, 1); });
        }

        // The blue wave: charge, then fire.
        protected void Kamehameha(float charge, float hold, float length, float width, float tick)
        {
            Shout("KA-ME-HA-ME...");
            Ring(Pos, 2.5f, 0.4f, charge, filled: true);
            Impact(4f, 0f, 0.92f);
            // The charge time drives both the ring and this delay, so the beam fires as the ring
            // finishes.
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
            Player target = NearestEnemy(22f);
            Teleport(SpotBehind(target, 1.4f));
            After(0.06f, delegate
            {
                // Each delayed step checks the target again because it may die or be removed
                // during the combo.
                if (target == null || target.data.dead) return;
                Punch(Toward(target), damage, 3f, 80f, 0f);
                HeroNet.SendPush(target, Vector2.up * 30f, 0.25f);
            });
            // Scheduled from the cast, not from the first hit: the second blink is at 0.40 s and
            // the slam at 0.46 s.
            After(0.40f, delegate
            {
                if (target == null || target.data.dead) return;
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
            // Flight lasts 1.5 s past the gather, so the hero stays airborne through the throw.
            Fly(gather + 1.5f);
            HeroNet.SendPush(player, Vector2.up * 18f, 0.3f);
            SpectacleNet.SendGather(player, 3.5f * SizeScale, SpiritBlue, gather);
            After(gather, delegate
            {
                Shout("GENKIDAMA!");
                Impact(25f, SpiritBlue, 0.4f, 0.85f);
                HeroNet.SendVolley(player, ProjectileKind.SpiritBomb,
                    Pos + Vector2.up * 3.5f * SizeScale, Deg(AimDir()), 30f * (count - 1), count, SpiritBlue);
            });
        }

        protected override void Update()
        {
            base.Update();
            if (!IsLocal || player == null || player.data.dead) return;
            // Saiyan resilience: the more damaged, the more ki he regains
            float hp = player.data.health;
            // Only damage taken adds ki, never healing. Example: health 100 → 80 adds 6 ki, capped
            // at MaxKi.
            if (lastHp > 0f && hp < lastHp) Ki = Mathf.Min(MaxKi, Ki + (lastHp - hp) * 0.3f);
            lastHp = hp;
        }
    }

    // ---- Super Saiyan ----

    public class SuperSaiyanGokuHero : GokuHero
    {
        public new static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Super Saiyan Goku", Anime = "Dragon Ball", Class = HeroClass.Brawler,
            Q = "Super Kamehameha", E = "Instant Kamehameha", R = "Meteor Smash", Ult = "Dragon Fist",
            Health = 1.3f, Damage = 1.25f, Speed = 1.15f, Flies = true,
            Look = new HeroLook { Key = "super_saiyan_goku", Style = HairStyle.SuperSpiky, Outfit = new Color(1f, 0.55f, 0.12f), Hair = new Color(1f, 0.86f, 0.25f), Skin = new Color(1f, 0.84f, 0.68f), Glow = new Color(1f, 0.85f, 0.3f), Eye = new Color(0.2f, 0.75f, 0.65f), Accent = new Color(0.15f, 0.25f, 0.75f) }
        };
        /// <summary>
        /// Without this override the subclass would report GokuHero.Data.
        /// </summary>
        public override HeroInfo Info => Data;

        protected override void DefineKit()
        {
            Ability(0, 35f, 3f, delegate (Vector2 dir) { Kamehameha(0.35f, 1.5f, 24f, 1.2f, 7f); });
            Ability(1, 30f, 4f, delegate (Vector2 dir)
            {
                Player target = NearestEnemy(25f);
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
                int n = 0;
                Repeat(5, 0.12f, delegate
                {
                    if (target == null || target.data.dead) return;
                    // 72° × 5 = 360°, so the five blinks circle the target evenly; n only advances
                    // on hits that happen.
                    float angle = n++ * 72f * Mathf.Deg2Rad;
                    Vector2 behind = (Vector2)target.transform.position + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 1.6f;
                    Teleport(behind);
                    Vector2 d = (Vector2)target.transform.position - behind;
                    Hit(target, d, 9f);
                    HeroNet.SendPush(target, d.normalized * 6f + Vector2.up * 6f, 0.12f);
                    HeroNet.SendRing((Vector2)target.transform.position, WithAlpha(Look.Glow, 0.9f), 0.3f, 1.4f, 0.2f, filled: true);
                });
                // 0.65 s is after the five hits 0.12 s apart, so the slam closes the flurry.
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
                Vector2 start = Pos;
                List<Player> hit = Dash(dir, 16f, 40f, 1.6f, 0f);
                HeroNet.SendZigzag(start, start + dir * Reach(16f), Look.Glow, 2.5f);
                Impact(30f, 0.5f, 0.85f);
                foreach (Player p in hit)
                {
                    HeroNet.SendPush(p, Vector2.up * 30f, 0.25f);
                    // The position is captured when the player is launched, so each blast lands 3
                    // units above that spot rather than following them.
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

        private float nextDodge;

        /// <summary>
        /// base.Update keeps the inherited ki regain from GokuHero.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            // Dodging runs only on the local instance and at most once per 0.9 s.
            if (!IsLocal || player == null || player.data.dead || Time.time < nextDodge) return;
            foreach (ProjectileHit ph in UnityEngine.Object.FindObjectsOfType<ProjectileHit>())
            {
                // Projectiles with no owner are still treated as threats.
                if (ph == null || (ph.ownPlayer != null && ph.ownPlayer.teamID == player.teamID)) continue;
                Vector2 toMe = Pos - (Vector2)ph.transform.position;
                if (toMe.magnitude > 2.6f) continue;
                MoveTransform move = ph.GetComponent<MoveTransform>();
                // A dot product of at least 0.6 means the projectile is heading within about 53°
                // of straight at the hero.
                if (move == null || Vector2.Dot(((Vector2)move.velocity).normalized, toMe.normalized) < 0.6f) continue;
                // The cooldown is set before a spot is searched for, so a failed dodge also waits
                // 0.9 s.
                nextDodge = Time.time + 0.9f;
                // Steps 2.6 units sideways, perpendicular to the projectile's path, on a random
                // side.
                Vector2 perp = new Vector2(-move.velocity.y, move.velocity.x).normalized * (UnityEngine.Random.value < 0.5f ? 2.6f : -2.6f);
                // If the first side is blocked, the opposite side is tried.
                Vector2? spot = HeroPhysics.OpenSpot(Pos + perp, HeroPhysics.BodyRadius(player), HeroPhysics.Mask(player))
                                ?? HeroPhysics.OpenSpot(Pos - perp, HeroPhysics.BodyRadius(player), HeroPhysics.Mask(player));
                if (spot == null) return;   // nowhere to step; keep fighting
                HeroNet.SendShout(Pos + Vector2.up * 2f, "...", Look.Glow, 6f);
                Resist(0f, 0.25f);
                Teleport(spot.Value);
                // Only one projectile is answered per frame.
                return;
            }
        }

        private void SilverRush(int count, float damage, float range)
        {
            // Targets are fixed at the cast; if nobody is in range, nothing happens.
            List<Player> targets = EnemiesByDistance(range);
            if (targets.Count == 0) return;
            int i = 0;
            Repeat(count, 0.12f, delegate
            {
                // Round robin. With two targets and count 5 the order is A, B, A, B, A. i still
                // advances past dead targets, so their hits are simply lost.
                Player target = targets[i++ % targets.Count];
                if (target == null || target.data.dead) return;
                Vector2 spot = SpotBehind(target, 1.4f);
                Teleport(spot);
                Vector2 d = (Vector2)target.transform.position - spot;
                // When the blink lands within 0.1 units of the target, d cannot be normalized, so
                // the aim direction is used instead.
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
                // Ten checks 0.25 s apart span roughly the 2.5 s passed to Resist above.
                Repeat(10, 0.25f, delegate
                {
                    // The nearest foe is picked again on every tick; a tick with nobody within 4.5
                    // units does nothing.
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
                // There are at least 4 hits. Example: 3 targets gives 12 hits.
                SilverRush(Mathf.Max(4, targets.Count * 4), 15f, 60f);
                // This must stay equal to the hit count × 0.12 s interval used in SilverRush, plus
                // 0.2 s. For 12 hits that is 1.64 s, so the finisher lands after the rush.
                After(Mathf.Max(4, targets.Count * 4) * 0.12f + 0.2f, delegate
                {
                    Impact(35f, Color.white, 0.7f, 0f);
                    // Enemies are queried again here, so anyone who entered range during the rush
                    // is struck too.
                    foreach (Player p in EnemiesWithin(60f))
                    {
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
        /// 1.25× below half of max health, otherwise 1×; with no player it is 1×.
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
                Repeat(20, 0.05f, delegate
                {
                    Volley(ProjectileKind.KiBlast, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-20f, 20f)) * AimDir());
                });
                // The 20 shots 0.05 s apart take about 1.0 s, so the Big Bang at 1.05 s follows
                // the barrage.
                After(1.05f, delegate { Volley(ProjectileKind.BigBang, AimDir(), 0f); });
            });
            // Final Flash: charge, then a long, wide golden beam.
            Ultimate(delegate (Vector2 dir)
            {
                Shout("FINAL...");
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
        private static readonly Color Fire = new Color(1f, 0.45f, 0.15f);

        private void Flame(Vector2 at, float radius, float damage, float burnDps)
        {
            List<Player> hit = Blast(at, radius, damage, 18f, Fire);
            foreach (Player p in hit) Burn.Apply(player, p, burnDps * DamageStat, 3f, 0);
        }

        // The "*SNAP*": a burning blast at the spot that also fills the ultimate gauge a little.
        private void Snap(Vector2 at, float radius, float damage)
        {
            HeroNet.SendShout(Pos + Vector2.up * 2f, "*SNAP*", Color.white, 6f);
            HeroNet.SendLine(Pos, at, new Color(1f, 0.9f, 0.6f), 0.08f, 0.2f);
            Flame(at, radius, damage, 6f);
            AddUlt(3f);
        }

        protected override void DefineKit()
        {
            // 1: snap at the nearest foe (there or a short way to the cursor), burning everything in the blast.
            Ability(0, 20f, 1.0f, delegate (Vector2 dir)
            {
                Player target = NearestEnemy(22f);
                // With no foe within 22 units, the snap lands 6 units toward the cursor.
                Vector2 spot = target != null ? (Vector2)target.transform.position : Pos + dir * Reach(6f);
                Snap(spot, 2.2f, 24f);
            });
            // 2: a serpent of fire racing ahead, one blast per link.
            Ability(1, 30f, 3f, delegate (Vector2 dir)
            {
                Shout("*SNAP*");
                int i = 0;
                Repeat(8, 0.06f, delegate
                {
                    // i is incremented first, so links sit at 1.8, 3.6 … 14.4 units along the aim,
                    // each offset vertically by a sine wave of amplitude 1.2.
                    Vector2 link = Pos + AimDir() * Reach(++i * 1.8f) + new Vector2(0f, Mathf.Sin(i * 1.2f) * 1.2f);
                    Flame(link, 1.6f, 9f, 5f);
                });
            });
            // 3: a wall of fire he can walk behind.
            Ability(2, 30f, 4f, delegate (Vector2 dir)
            {
                Shout("BURN.");
                Vector2 centre = Pos + dir * Reach(4f);
                // Perpendicular to the aim, so the wall stands across the line of fire.
                Vector2 across = new Vector2(-dir.y, dir.x);
                // Five segments at −3.2 to +3.2 units along that perpendicular.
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
                // Each burst draws a line from the previous one, starting from the hero.
                Vector2 last = Pos;
                int i = 0;
                // Three bursts per target. With 3 targets that is 9 bursts, each foe hit three
                // times. With none there are 3 bursts, 4, 6 and 8 units toward the cursor.
                Repeat(Mathf.Max(1, targets.Count) * 3, 0.15f, delegate
                {
                    Vector2 spot;
                    if (targets.Count == 0) spot = Pos + AimDir() * Reach(4f + i * 2f);
                    else
                    {
                        Player target = targets[i % targets.Count];
                        // A dead target uses up its turn, with no burst, and the cycle moves on.
                        if (target == null || target.data.dead) { i++; return; }
                        spot = target.transform.position;
                    }
                    HeroNet.SendLine(last, spot, Fire, 0.5f, 0.6f);
                    HeroNet.SendBeam(spot + Vector2.up * 10f, spot + Vector2.down, Fire, 1.4f);
                    Flame(spot, 2.6f, 22f, 9f);
                    Zone(spot, 1.6f, 12f, 3f, ZoneEffect.None, false, Fire);
                    Impact(14f, 0f, 0f);
                    last = spot;
                    i++;
                });
            });
        }
    }
}
