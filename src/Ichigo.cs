/*
 * Defines IchigoHero with its card, and BankaiIchigoHero, which derives from IchigoHero. The
 * subclass hides Data with new and overrides Info and DefineKit to register a different kit.
 * IchigoHero exposes FlashStep, HollowMask and Cero as protected members so a subclass can reuse
 * them. Its own abilities call those helpers, while the Bankai kit shown uses neither. Both kits
 * mostly chain base-class calls, with delayed follow-ups through After and repeated strikes
 * through Repeat.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class IchigoCard : HeroCard<IchigoHero>
    {
        protected override HeroInfo Info => IchigoHero.Data;
    }

    public class IchigoHero : Hero
    {
        /// <summary>
        /// Protected so subclasses can read it. HollowMask uses it for both the impact and the
        /// channel.
        /// </summary>
        protected static readonly Color Cero = new Color(0.85f, 0.10f, 0.15f);
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Ichigo",
            Anime = "Bleach",
            Class = HeroClass.Swordsman,
            Look = new HeroLook { Key = "ichigo", Style = HairStyle.Messy, Weapon = Weapon.BigBlade, Outfit = new Color(0.12f, 0.12f, 0.15f), Hair = new Color(1f, 0.55f, 0.15f), Skin = new Color(1f, 0.85f, 0.72f), Glow = new Color(0.55f, 0.80f, 1f), Eye = new Color(0.45f, 0.25f, 0.10f), Accent = new Color(0.85f, 0.85f, 0.9f) },
            Rarity = CardInfo.Rarity.Rare, Theme = CardThemeColor.CardThemeColorType.ColdBlue,
            Flavor = "A substitute Soul Reaper who protects everyone he can.",
            Q = "Getsuga Tensho", E = "Flash Step", R = "Hollow Mask", Ult = "Getsuga Tensho: Full Power",
            Health = 1.20f
        };
        public override HeroInfo Info => Data;
        public override string Cry => "ORYA";

        protected override void DefineKit()
        {
            Ability(0, 25f, 2.0f, d =>
            {
                Shout("GETSUGA TENSHO!");
                Lunge(d);
                Volley(ProjectileKind.Crescent, d);
                Impact(6f);
            });
            
            Ability(1, 15f, 1.2f, d =>
            {
                FlashStep(d, 9f, 16f);
            });
            
            Ability(2, 40f, 12f, d =>
            {
                HollowMask();
            });

            Ultimate(d =>
            {
                Shout("GETSUGA... TENSHO!!");
                Lunge(d);
                Impact(25f, Look.Glow, 0.3f, 0.88f);
                Volley(ProjectileKind.BigCrescent, d);
                // A second big volley goes out 0.15 s after the first and re-reads AimDir at that
                // moment.
                After(0.15f, () => Volley(ProjectileKind.BigCrescent, AimDir(), 20f, 2));
            });
        }

        protected void FlashStep(Vector2 dir, float distance, float damage)
        {
            // Resist is applied before the dash. Dash gets 0 for its damage-position argument, so
            // the damage parameter reaches foes only through the Mark placed on each foe Dash
            // returns.
            Resist(0f, 0.3f);
            foreach (Player foe in Dash(dir, distance, 0, 0.9f, 0f))
                Mark(foe.transform.position, 0.2f, 1.4f, damage);
        }

        protected void HollowMask()
        {
            Shout("HOLLOW MASK");
            Empower(1.40f, 8f);
            Resist(0.75f, 8f);
            SpeedUp(1.25f, 8f);
            Impact(18f, Cero, 0.35f, 0.9f);
            // Runs after the empower, resist and speed buffs, so all three are in place before the
            // channel starts.
            Channel(0.7f, 20f, 1f, 6f, 20f, Cero);
        }
    }

    public class BankaiIchigoHero : IchigoHero
    {
        private static readonly Color Black = new Color(0.15f, 0.05f, 0.10f);
        /// <summary>
        /// new hides IchigoHero.Data rather than replacing it. Code that reads IchigoHero.Data
        /// still gets the base values, and only the Info override below makes this hero report
        /// these. Rarity, Theme, Flavor and Passive aren't set here, so they keep HeroInfo's
        /// defaults.
        /// </summary>
        public new static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Bankai Ichigo",
            Anime = "Bleach",
            Class = HeroClass.Swordsman,
            Look = new HeroLook { Key = "bankai_ichigo", Style = HairStyle.Messy, Weapon = Weapon.Katana, Outfit = new Color(0.08f, 0.08f, 0.10f), Hair = new Color(1f, 0.50f, 0.12f), Skin = new Color(1f, 0.85f, 0.72f), Glow = new Color(0.9f, 0.2f, 0.25f), Eye = new Color(0.45f, 0.25f, 0.10f), Accent = new Color(0.8f, 0.15f, 0.2f) },
            Q = "Black Getsuga", E = "Flash Step strike", R = "Afterimage flurry", Ult = "Mugetsu",
            Health = 1.35f, Damage = 1.25f, Speed = 1.30f
        };
        public override HeroInfo Info => Data;

        protected override void DefineKit()
        {
            Ability(0, 30f, 2.0f, d =>
            {
                Shout("GETSUGA TENSHO!");
                Lunge(d);
                Volley(ProjectileKind.Crescent, d, 20f, 3, Black);
                After(0.15f, () => Volley(ProjectileKind.Crescent, AimDir(), 0, 1, Black));
            });
            
            Ability(1, 20f, 2.0f, d =>
            {
                // Looks within 20 units, the same radius as the EnemyWithin(20f) gate. The delayed
                // strike re-checks the target for null or death 0.06 s later.
                Player target = NearestEnemy(20f);
                Teleport(SpotBehind(target, 1.4f));
                After(0.06f, () =>
                {
                    if (target == null || target.data.dead) return;
                    Punch(Toward(target), 24f, 3.6f, 70f, 22f);
                    Mark(target.transform.position, 0.3f, 1.5f, 14f);
                });
            }, EnemyWithin(20f));
            
            Ability(2, 30f, 3.0f, d =>
            {
                Player target = NearestEnemy(12f);
                // n is captured by the repeated closure and shared across its six runs. The sides
                // therefore alternate left, right, left and so on, starting left.
                int n = 0;
                Repeat(6, 0.08f, () =>
                {
                    if (target == null || target.data.dead) return;
                    Vector2 mid = target.transform.position;
                    // Each run places the hero 2.5 units to one side of the target at a random
                    // height between -1 and 1.5. It draws a line through the target to the
                    // mirrored point and hits along -side, back toward the target.
                    Vector2 side = (n++ % 2 == 0 ? Vector2.left : Vector2.right) * 2.5f + Vector2.up * UnityEngine.Random.Range(-1f, 1.5f);
                    Teleport(mid + side);
                    HeroNet.SendLine(mid - side, mid + side, Look.Glow, 0.25f, 0.25f);
                    Hit(target, (-side), 7f);
                });
            }, EnemyWithin(12f));

            Ultimate(d =>
            {
                Shout("MUGETSU.");
                // The delay equals the overlay call's 0.9f argument, so the impact and channel
                // follow that call.
                SpectacleNet.SendOverlay(new Color(0f, 0f, 0f, 0.92f), 0.9f);
                After(0.9f, () =>
                {
                    Impact(40f, Look.Glow, 0.4f, 0.85f);
                    Channel(1.6f, 50f, 4f, 9f, 30f, Black);
                });
            });
        }
    }
}
