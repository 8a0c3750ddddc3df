/*
 * Defines TanjiroHero and its card. Static Data reuses the Water colour as the look's glow.
 * OnStringHit raises combo damage when a stunned foe is among those hit. DefineKit registers three
 * water abilities and a fire ultimate made of six retargeted burning dashes, followed by a delayed
 * burning blast. All burns scale by DamageStat.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class TanjiroCard : HeroCard<TanjiroHero>
    {
        protected override HeroInfo Info => TanjiroHero.Data;
    }

    public class TanjiroHero : Hero
    {
        private static readonly Color Fire = new Color(1f, 0.45f, 0.10f);
        private static readonly Color Water = new Color(0.35f, 0.65f, 1f);

        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Tanjiro",
            Anime = "Demon Slayer",
            Class = HeroClass.Swordsman,
            Look = new HeroLook { Key = "tanjiro", Style = HairStyle.Short, Weapon = Weapon.Katana, Outfit = new Color(0.15f, 0.45f, 0.32f), Hair = new Color(0.45f, 0.12f, 0.10f), Skin = new Color(1f, 0.85f, 0.72f), Glow = Water, Eye = new Color(0.6f, 0.15f, 0.1f), Accent = new Color(0.10f, 0.10f, 0.12f) },
            Rarity = CardInfo.Rarity.Uncommon, Theme = CardThemeColor.CardThemeColorType.ColdBlue,
            Flavor = "A kind-hearted Demon Slayer who smells the openings.",
            Q = "Water Surface Slash", E = "Water Wheel", R = "Constant Flux", Ult = "Hinokami Kagura: Sun Halo Dragon",
            Health = 1.15f, BlockCooldown = 0.9f,
            Passive = "Scent of an opening: hits on stunned enemies x1.5"
        };
        public override HeroInfo Info => Data;

        /// <summary>
        /// Multiplies damage by 1.5 once when any hit foe is stunned, turning 20 into 30. The early
        /// return keeps two stunned foes from compounding it to 2.25.
        /// </summary>
        protected override void OnStringHit(List<Player> hit, ref float damage){
            foreach (Player foe in hit)
            {
                if (foe.data.isStunned){
                    damage *= 1.5f;
                    return;
                }
            }
        }

        protected override void DefineKit()
        {
            Ability(0, 15f, 1.00f, d => {
                Shout("WATER SURFACE SLASH!");
                Punch(d, 26f, 4f, 60f, 20f);
                Volley(ProjectileKind.Water, d);
            });
            
            Ability(1, 20f, 2.00f, d =>
            {
                Shout("WATER WHEEL!");
                // from is saved before the dash. The four rings sit at Reach(2), Reach(4),
                // Reach(6) and Reach(8) along d from it, spanning the dash's 8 units.
                Vector2 from = Pos;
                foreach (Player foe in Dash(d, 8f, 22f, 1.2f, 0f))
                    HeroNet.SendPush(foe, Vector2.up * 28f + d * 8f, 0.2f);
                for (int i = 1; i <= 4; i++)
                    HeroNet.SendRing(from + d * Reach(i * 2f), WithAlpha(Water, 0.85f), 0.5f, 1.6f, 0.4f);
            });
            
            Ability(2, 35f, 4.00f, d =>
            {
                Shout("TENTH FORM: CONSTANT FLUX!");   //rapid water blades in one direction
                // Six volleys, each tilted by its own random angle within 10 degrees either way of
                // AimDir.
                Repeat(6, 0.12f, () => Volley(ProjectileKind.Water, Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-10f, 10f)) * AimDir()));
            });
            
            Ultimate(d =>
            {
                Empower(1.30f, 6f);
                Impact(15f, Fire, 0.35f, 0.9f);
                // n counts completed runs. When run n finds no target, it aims n × 60 degrees
                // around from AimDir, so the six fallback directions cover the circle in 60-degree
                // steps.
                int n = 0;
                Repeat(6, 0.25f, () =>
                {
                    Player target = NearestEnemy(14f);
                    Vector2 aim = target != null ? Toward(target) : (Vector2)(Quaternion.Euler(0f, 0f, n * 60f) * AimDir());
                    // from is read before each dash so the fire trail covers that dash's own path.
                    Vector2 from = Pos;
                    foreach (Player foe in Dash(aim, 8f, 22f, 1.2f, 18f))
                        Burn.Apply(player, foe, 7f * DamageStat, 3f);
                    Trail(from, from + aim * Reach(8f), 10f, 3f, Fire);
                    n++;
                });
                After(1.6f, () => {
                    Shout("SUN HALO DRAGON HEAD DANCE!");
                    // Every foe the blast returns is also burned for 10 × DamageStat.
                    foreach (Player foe in Blast(Pos, 6f, 35f, 30f, Fire))
                        Burn.Apply(player, foe, 10f * DamageStat, 4f);
                    Impact(25f, Fire, 0.4f);
                });
            });
        }
    }
}
